using System.Collections.Generic;

namespace Quanenex
{
    /// <summary>
    /// The opponent that PVPManager.getEnemy fills: its deck and the population share of each role.
    /// </summary>
    [System.Serializable]
    public class PVPEnemyData
    {
        public string name;
        public int level;
        public int trophy;
        public List<EnemyCardClass> card = new List<EnemyCardClass>();
        public float EnemyMaxMiner;
        public float EnemyMaxFighter;
        public float EnemyMaxRanger;
        public float EnemyMaxGiant;
        public float EnemyMaxArmored;
    }
}
