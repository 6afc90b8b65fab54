/*
 * Pairs a string id with an AudioClip, serializable by Unity.
 */
using UnityEngine;

namespace Quanenex
{
    [System.Serializable]
    public class PlayerSound
    {
        public string id;
        public AudioClip sound;
    }
}
