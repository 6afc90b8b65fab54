/*
 * Holds the battle UI panels as a singleton; a duplicate destroys itself so Instance keeps the
 * first one.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

namespace Quanenex
{
    public class BattleUI : BaseClass
    {
        public static BattleUI Instance;
        public CommanderUI commanderUI;
        public SpawnerUI SpawnerUI;
        public TopPanelUI TopPanelUI;

        public virtual void Awake()
        {
            if (Instance != null)
            {
                DestroyImmediate(this.gameObject);
                return;
            }
            Instance = this;
        }
    }

}
