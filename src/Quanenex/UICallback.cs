/*
 * Collects UI transition actions in three lists plus one replaceable function, and runs each list
 * in the order its actions were added. Both public InvokeMethode overloads forward to
 * UICallbackExtension.InvokeMethode, which receives this object, a method name and an optional
 * action; a missing action is passed on as null.
 */
using System;
using System.Collections.Generic;

namespace Quanenex
{
    /// <summary>
    /// Actions of one panel fade, called by name: UICallbackExtension adds them and
    /// UserInterface runs them.
    /// </summary>
    public class UICallback
    {
        List<Action> startActions = new List<Action>();
        List<Action> middleActions = new List<Action>();
        List<Action> completeActions = new List<Action>();
        /// <summary>
        /// DeclareFunction overwrites this single slot, and StartFunction does nothing while it is
        /// null.
        /// </summary>
        Action function;

        public void InvokeMethode(string methodName)
        {
            InvokeMethode(methodName, null);
        }

        public void InvokeMethode(string methodName, Action action)
        {
            UICallbackExtension.InvokeMethode(this, methodName, action);
        }

        void AddOnStartAction(Action action)
        {
            startActions.Add(action);
        }

        void AddOnMiddleAction(Action action)
        {
            middleActions.Add(action);
        }

        void AddOnCompleteAction(Action action)
        {
            completeActions.Add(action);
        }

        void DeclareFunction(Action action)
        {
            function = action;
        }

        void StartFunction()
        {
            if (function != null)
                function();
        }

        void onStart()
        {
            RunActions(startActions);
        }

        void onMiddle()
        {
            RunActions(middleActions);
        }

        void onComplete()
        {
            RunActions(completeActions);
        }

        void RunActions(List<Action> actions)
        {
            // Count is read on every pass, so an action appended to the same list while it runs is
            // run too; an action that throws stops the rest of the list.
            for (int i = 0; i < actions.Count; i++)
            {
                actions[i]();
            }
        }
    }
}
