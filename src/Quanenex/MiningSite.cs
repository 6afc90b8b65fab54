using UnityEngine;
using UnityEngine.UI;

namespace Quanenex
{
    /// <summary>
    /// One mining site: its miner, where the miner stands, what it faces, its particles and its gold label.
    /// </summary>
    [System.Serializable]
    public class MiningSite
    {
        public CharacterBehavior miner;
        public Transform pos;
        public Transform miningPosition;
        public ParticleSystem particle;
        public Text goldLabel;
    }
}
