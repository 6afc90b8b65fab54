/*
 * Adds chainable setup calls to UICallback that reach its members by name through reflection. Each
 * setup call returns the same object, so calls can be chained before Start.
 */
using UnityEngine;
using System;
using System.Reflection;

namespace Quanenex
{
public static class UICallbackExtension  {
    static Action onCompleteAction;

    public static UICallback OnComplete(this UICallback u,Action action){
        InvokeMethode(u, "AddOnCompleteAction", action);

        return u;
    }

    public static UICallback OnStart(this UICallback u, Action action)
    {
        InvokeMethode(u, "AddOnStartAction", action);

        return u;
    }

    public static UICallback OnMiddle(this UICallback u, Action action)
    {
        InvokeMethode(u, "AddOnMiddleAction", action);

        return u;
    }

    public static void Start(this UICallback u)
    {
        InvokeMethode(u, "StartFunction", null);
    }

    /// <summary>
    /// GetType uses the runtime type, and the named method, public or not, must exist there. A
    /// non-null action is passed as the only argument; a null one means a parameterless call.
    /// </summary>
    public static void InvokeMethode<T>(T obj, string methodName, Action action)
    {
        var methodType = obj.GetType();

        MethodInfo methodInfo = methodType.GetMethod(methodName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
        if (action != null)
        {
            methodInfo.Invoke(obj, new object[] { action });
        }
        else
        {
            methodInfo.Invoke(obj, null);
        }
    }
}
}
