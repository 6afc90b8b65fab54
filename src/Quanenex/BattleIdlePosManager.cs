using System.Collections.Generic;
using UnityEngine;

namespace Quanenex
{
    /// <summary>
    /// The posts that each side's fighters defend, and where they retreat to.
    /// </summary>
    public class BattleIdlePosManager : BaseClass
    {
        public List<DefendPosition> HeroPos = new List<DefendPosition>();
        public List<DefendPosition> EnemyPos = new List<DefendPosition>();
        public Transform HeroRetreatPos;
        public Transform EnemyRetreatPos;
    }
}
