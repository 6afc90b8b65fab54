/*
 * Lets animation events call a method on another object by index into a configurable list of
 * receiver and method-name pairs; DontRequireReceiver means a missing method is ignored.
 */
using System.Collections.Generic;
using UnityEngine;
using Ara;

namespace Quanenex
{
    [System.Serializable]
    public class AnimationEventReceiver
    {
        public GameObject Receiver;
        public string MethodName;
    }

    public class AnimationListener : BaseClass
    {
        public List<AnimationEventReceiver> AnimListener;

        public void SendEvent(int _index)
        {
            AnimListener[_index].Receiver.SendMessage(AnimListener[_index].MethodName, SendMessageOptions.DontRequireReceiver);
        }

        public void PlaySoundByName(string _name)
        {
            // Always uses the first entry's receiver.
            AnimListener[0].Receiver.SendMessage("playSound", _name ,SendMessageOptions.DontRequireReceiver);
        }
    }
}
