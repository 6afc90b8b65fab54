/*
 * Keeps the current command for the player team and for the enemy. On every change, it frees that
 * side's defend positions and clears the attack state of each of that side's characters. Ids 1, 2
 * and 3 mean attack, defend and retreat, and only player commands play a sound.
 */
using UnityEngine;

namespace Quanenex {
    public class CommanderManager : BaseClass {
        public CommandStateCondition teamState;
        public CommandStateCondition enemyState;

        public void setCommandTeam (int id) {
            // Any other id leaves the state unchanged but still clears positions and attack state
            // below.
            if (id == 1) {
                teamState = CommandStateCondition.Attack;
                GM.Sound.PlayAttackSound ();
            } else if (id == 2) {
                teamState = CommandStateCondition.Defend;
                GM.Sound.PlayDefendSound ();
            } else if (id == 3) {
                teamState = CommandStateCondition.Retreat;
                GM.Sound.PlayRetreatSound ();
            }
            ClearIdlePosAndAttackState (1);
        }

        public void setCommandEnemy (int id) {
            if (id == 1) {
                enemyState = CommandStateCondition.Attack;
            } else if (id == 2) {
                enemyState = CommandStateCondition.Defend;
            } else if (id == 3) {
                enemyState = CommandStateCondition.Retreat;
            }
            ClearIdlePosAndAttackState (2);
        }

        /// <summary>
        /// Id 1 means the hero side, and any other value is treated as the enemy side.
        /// </summary>
        public void ClearIdlePosAndAttackState (int id) {
            if (id == 1) {
                foreach (DefendPosition pos in BM.IdlePos.HeroPos) {
                    pos.idle = null;
                }
                // Searches the whole scene for CharacterBehavior objects on every call and filters
                // them by isHero.
                CharacterBehavior[] GO = GameObject.FindObjectsOfType<CharacterBehavior> ();
                foreach (CharacterBehavior go in GO) {
                    if (go.isHero) {
                        go.clearAttackState ();
                    }
                }
            } else {
                foreach (DefendPosition pos in BM.IdlePos.EnemyPos) {
                    pos.idle = null;
                }
                CharacterBehavior[] GO = GameObject.FindObjectsOfType<CharacterBehavior> ();
                foreach (CharacterBehavior go in GO) {
                    if (!go.isHero) {
                        go.clearAttackState ();
                    }
                }
            }
        }
    }
}
