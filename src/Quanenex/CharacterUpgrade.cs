using UnityEngine;

namespace Quanenex
{
    /// <summary>
    /// Costume shown from levelToUnlock on.
    /// </summary>
    [System.Serializable]
    public class CharacterUpgrade
    {
        public int levelToUnlock;
        public SpriteRenderer[] CostumObject;
    }
}
