/*
 * A serializable entry pairing a character ID with a cooldown and job type.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Quanenex
{
    [System.Serializable]
    public class EnemyCardSets
    {
        public string CharacterID;
        public float Cooldown;
        public CharacterType job;
    }
}
