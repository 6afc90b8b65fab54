/*
 * Runs the battle scene as a singleton that holds references to its sub-managers. On start it
 * hides the end-of-battle panels and shows only the map background matching the current stage.
 * showBattleEnd records the result through GM.Stages and GM.Resources, shows the win or lose panel
 * and plays a sound. It then starts a coroutine that waits 6 seconds, requests an interstitial and
 * loads the MENU scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;


namespace Quanenex
{
    [System.Serializable]
    public class MapData
    {
        public MapType MapID;
        public GameObject MapObject;
    }

    public class BattleManager : BaseClass
    {
        public static BattleManager Instance;

        //---------------------------------------------------------------------
        //                      VARIABLES
        //---------------------------------------------------------------------
        #region  VARIABLES

        //BM VARIABLES REFERENCE
        public CommanderManager Commander;
        public BattleIdlePosManager IdlePos;
        public SpawnerManager Spawn;
        public EnemyAI EnemyAI;
        public TopPanelManager TopPanel;
        public BattleMiningSiteManager BattleMining;
        public BattleInventory BattleInven;
        public EffectManager Effect;

        [Header ("Panel End Battle")]
        public GameObject endBattlePanel;
        public GameObject winPanel;
        public GameObject losePane;

        //MAP
        [Header ("Map")]
        public List<MapData> Map;

        public bool isPause;

        #endregion

        //---------------------------------------------------------------------
        //                  ENGINE METHODE
        //---------------------------------------------------------------------
        public virtual void Awake()
        {
            // A second copy destroys itself and leaves Instance on the first. A destroyed earlier
            // instance compares equal to null through Unity's overloaded ==, so a newly loaded
            // battle scene can register.
            if (Instance != null)
            {
                DestroyImmediate(this.gameObject);
                return;
            }
            Instance = this;
        }
        private void Start()
        {
            endBattlePanel.SetActive(false);
            winPanel.SetActive(false);
            losePane.SetActive(false);

            // Called after the panels are hidden, so end-of-battle UI never shows while the map is
            // set up.
            MapInitialize();
        }
        public void MapInitialize()
        {
            //MATIKAN SEMUA BACKGROUND MAP
            for (int i = 0; i < Map.Count; i++)
            {
                // Hides every background first, so at most one stays visible.
                Map[i].MapObject.SetActive(false);

            }

            //HIDUPKAN BACGROUND BERDASARKAN MAP
            for (int i = 0; i < Map.Count; i++)
            {
                // Only the first entry matching the stage's Background is shown; if none matches,
                // all backgrounds stay hidden.
                if (Map[i].MapID == GM.Stages.currentStage.Background)
                {
                    Map[i].MapObject.SetActive(true);
                    return;
                }
            }
        }
        public void RestartGame()
        {           
            // Loads the scene at build index 0.
            SceneManager.LoadScene(0); 
        }

        public void showBattleEnd(bool win)
        {
            if (win)
            {
                // Chapter rewards apply only on a chapter's last stage, and only if the next
                // chapter is still new. That check runs before unlockChapter.
                if (GM.Stages.currentStage.isLastStage == true)
                {
                    if (GM.Resources.checkIsChapterNew(GM.Stages.currentStage.NextChapterID) == true)
                    {
                        GM.Resources.addChapterRewardStack(GM.Stages.currentStage.ChapterID);
                        GM.Stages.unlockChapter();
                    }
                }
                GM.Stages.unlockStage();
                winPanel.SetActive(true);
                GM.Stages.GenerateReward(true);
                GM.Stages.winBattle = true;
                GM.Sound.m_SFX.PlayOneShot(GM.Sound.m_Victory);
            }
            else
            {
                losePane.SetActive(true);
                GM.Stages.winBattle = false;
                GM.Stages.GenerateReward(false);
                GM.Sound.m_SFX.PlayOneShot(GM.Sound.m_Lose);
            }
            endBattlePanel.SetActive(true);
            // The menu load is delayed so the result panel stays on screen.
            StartCoroutine(loadMenu());
        }

        IEnumerator loadMenu()
        {
            yield return new WaitForSeconds(6f);
            // If the ad cooldown is still running, this does nothing and the scene changes at
            // once.
            AdsInterstitial.Instance.ShowADS();
            GM.Loading.loadScene("MENU");
        }
    }


}
