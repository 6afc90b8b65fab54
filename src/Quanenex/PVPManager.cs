/*
 * Drives the PVP screen: it places the player's trophy count in one of eleven tiers, posts forms
 * to one PVP web service with a command field naming each action, and turns the replies into
 * labels, a leaderboard and an enemy setup for a fight. The player's identity, name and PVP card
 * live in the save data and are read and written through the three properties. RefreshTrophy
 * pushes the card, then a chain of coroutines reads back the trophy count and then the rank. The
 * rank request sends the tier bounds that getMyLeague stores, so getMyLeague must run before the
 * chain reaches that step. FightPVP fetches an opponent, copies it into the stage's PVP data and
 * opens the fight panel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Quanenex
{
    public class PVPManager : BaseClass 
    {
        /// <summary>
        /// Reads and writes go straight to the save data, so assigning this changes what is saved;
        /// nothing is cached in this class.
        /// </summary>
        public string myPVPUniqueID {
            get 
            {
                return GM.Data.SaveData.uniqueID;
            }
            set
            {
                GM.Data.SaveData.uniqueID = value;
            }
        }
        public string myPVPUserName {
            get{
                return GM.Data.SaveData.userID;
            }
            set{
                GM.Data.SaveData.userID = value;
            }
        }
        /// <summary>
        /// PVPData is modified in place elsewhere (PushPVPData sets its level), which only compiles
        /// for a class, so this getter hands out the save data's own object and edits to it change
        /// the saved card.
        /// </summary>
        public PVPData myPvpData{
            get{
                return GM.Data.SaveData.pvpData;
            }
            set{
                GM.Data.SaveData.pvpData = value;
            }
        }
        /// <summary>
        /// Tier display name, set by getMyLeague and appended to the rank label by
        /// GetMyCurrentRank.
        /// </summary>
        public string myRank;        
        [Header("testing value")]
        public int trohpyToPush;

        /// <summary>
        /// Lower trophy bound of each tier; a tier ends one below the next tier's bound, e.g.
        /// Rookie 2 covers 150 to 299.
        /// </summary>
        int rookie1 = 50, rookie2 = 150, rookie3 = 300;
        int advance1 = 600, advance2 = 1200, advance3 = 2100;
        int master1 = 3900, master2 = 7500, master3 = 12900;
        /// <summary>
        /// God Of War has no next tier, so the code uses 100000 as its upper bound.
        /// </summary>
        int godOfWar = 23700;

        public int minTrophy,maxTrophy;
        [Header("UI")]
        public Button btn_pvpFight;        
        public Button btn_newbie;
        public Button btn_rookie1, btn_rookie2, btn_rookie3;
        public Button btn_advance1, btn_advance2, btn_advance3;
        public Button btn_master1, btn_master2, btn_master3;
        public Button btn_godOfWar;
        public Text LabelCurrentRank,LabelRankPanel,LabelTrophyrank;
        public Text LabelTrophyDepan,LabelTrophyDalem;
        public Image IconRankDepan;
        /// <summary>
        /// Flag objects indexed by tier, 0 for Newbie up to 10 for God Of War, so each array needs
        /// at least eleven entries.
        /// </summary>
        public GameObject[] BenderaDepan;
        public GameObject[] BenderaDalem;
        /// <summary>
        /// Leaderboard rows filled by ShowPVPData; every row is reset to "-" before each fill.
        /// </summary>
        public Text[] usernameLabel,trophyLabel;

        [Header("icon Rank")]
        public Sprite img_newbie;
        public Sprite img_rookie1;
        public Sprite img_rookie2;
        public Sprite img_rookie3;
        public Sprite img_advance1;
        public Sprite img_advance2;
        public Sprite img_advance3;
        public Sprite img_master1;
        public Sprite img_master2;
        public Sprite img_master3;
        public Sprite img_godOfWar;
        /// <summary>
        /// Bounds of the player's own tier, written by getMyLeague and sent to the server by
        /// GetMyCurrentRank.
        /// </summary>
        int minTro,maxTro;


        /// <summary>
        /// Shared by every request coroutine; each one assigns a new WWWForm before adding its
        /// fields.
        /// </summary>
        WWWForm FORM;
        /// <summary>
        /// Every request posts here, and the "command" field selects what the server does.
        /// </summary>
        public const string SERVICE = "http://game1.pvp-server.example/LegendWar/pvp.php";

        public string namaMusuh;
        public PVPData enemyPvpData;
        public StageResourcesValue pvpStage;

        /// <summary>
        /// Scratch buffers for splitting server replies, overwritten by each parsing coroutine.
        /// </summary>
        string[] splitDataEnemy, splitData, splitNamaDanTrophy;



        public void Start()
        {
            // Each tier button passes its tier index and a range from its own bound to one below
            // the next bound, e.g. Rookie 1 asks for 50 to 149.
            btn_pvpFight.onClick.AddListener(FightPVP);
            btn_newbie.onClick.AddListener(delegate {
                getPVPData(0,0,rookie1-1);
            });
            btn_rookie1.onClick.AddListener(delegate {
                getPVPData(1,rookie1,rookie2-1);
            });
            btn_rookie2.onClick.AddListener(delegate {
                getPVPData(2,rookie2,rookie3-1);
            });
            btn_rookie3.onClick.AddListener(delegate {
                getPVPData(3,rookie3,advance1-1);
            });
            btn_advance1.onClick.AddListener(delegate {
                getPVPData(4,advance1,advance2-1);
            });
            btn_advance2.onClick.AddListener(delegate {
                getPVPData(5,advance2,advance3-1);
            });
            btn_advance3.onClick.AddListener(delegate {
                getPVPData(6,advance3,master1-1);
            });
            btn_master1.onClick.AddListener(delegate {
                getPVPData(7,master1,master2-1);
            });
            btn_master2.onClick.AddListener(delegate {
                getPVPData(8,master2,master3-1);
            });
            btn_master3.onClick.AddListener(delegate {
                getPVPData(9,master3,godOfWar-1);
            });
            btn_godOfWar.onClick.AddListener(delegate {
                // The top tier uses the same 100000 ceiling that getMyLeague uses.
                getPVPData(10,godOfWar,100000);
            });
        }

        public void FightPVP()
        {
            // Runs as a coroutine because getEnemy waits on a web request before setting up the
            // fight.
            StartCoroutine(getEnemy());
        }

        public void RefreshTrophy()
        {
            
            // This only starts the push; getMyLeague below runs at once, well before the request
            // chain reaches GetMyCurrentRank, so minTro and maxTro are already set when they are
            // sent.
            StartCoroutine(PushPVPData((int)myPvpData.trophy));
            getMyLeague();
        }

        public void getMyLeague()
        {
            
            // All flags are hidden first so that exactly one is active after the matching branch.
            for(int i=0;i<BenderaDepan.Length;i++){
                BenderaDepan[i].SetActive(false);
            }
            // Each range is lower bound inclusive and next bound exclusive; e.g. 700 trophies fall
            // in Advance 1, giving minTro 600 and maxTro 1199.
            if(myPvpData.trophy >= rookie1 && myPvpData.trophy < rookie2)
            {
                myRank = "Rookie 1";
                BenderaDepan[1].SetActive(true);
                IconRankDepan.sprite = img_rookie1;
                minTro = rookie1;
                maxTro = rookie2-1;
            }
            else if(myPvpData.trophy >= rookie2 && myPvpData.trophy < rookie3)
            {
                myRank = "Rookie 2";
                BenderaDepan[2].SetActive(true);
                IconRankDepan.sprite = img_rookie2;
                minTro = rookie2;
                maxTro = rookie3-1;
            }
            else if(myPvpData.trophy >= rookie3 && myPvpData.trophy < advance1)
            {
                myRank = "Rookie 3";
                BenderaDepan[3].SetActive(true);
                IconRankDepan.sprite = img_rookie3;
                minTro = rookie3;
                maxTro = advance1-1;
            }
            else if(myPvpData.trophy >= advance1 && myPvpData.trophy < advance2)
            {
                myRank = "Advance 1";
                BenderaDepan[4].SetActive(true);
                IconRankDepan.sprite = img_advance1;
                minTro = advance1;
                maxTro = advance2-1;
            }
            else if(myPvpData.trophy >= advance2 && myPvpData.trophy < advance3)
            {
                myRank = "Advance 2";
                BenderaDepan[5].SetActive(true);
                IconRankDepan.sprite = img_advance2;
                minTro = advance2;
                maxTro = advance3-1;
            }
            else if(myPvpData.trophy >= advance3 && myPvpData.trophy < master1)
            {
                myRank = "Advance 3";
                BenderaDepan[6].SetActive(true);
                IconRankDepan.sprite = img_advance3;
                minTro = advance3;
                maxTro = master1-1;
            }
            else if(myPvpData.trophy >= master1 && myPvpData.trophy < master2)
            {
                myRank = "Master 1";
                BenderaDepan[7].SetActive(true);
                IconRankDepan.sprite = img_master1;
                minTro = master1;
                maxTro = master2-1;
            }
            else if(myPvpData.trophy >= master2 && myPvpData.trophy < master3)
            {
                myRank = "Master 2";
                BenderaDepan[8].SetActive(true);
                IconRankDepan.sprite = img_master2;
                minTro = master2;
                maxTro = master3-1;
            }
            else if(myPvpData.trophy >= master3 && myPvpData.trophy < godOfWar)
            {
                myRank = "Master 3";
                BenderaDepan[9].SetActive(true);
                IconRankDepan.sprite = img_master3;
                minTro = master3;
                maxTro = godOfWar-1;
            }
            else if( myPvpData.trophy >= godOfWar)
            {   
                myRank = "God Of War";
                BenderaDepan[10].SetActive(true);
                IconRankDepan.sprite = img_godOfWar;
                minTro = godOfWar;
                maxTro = 100000;
            }
            else
            {
                // Reached by any count below 50, including negative values.
                myRank = "Newbie";
                BenderaDepan[0].SetActive(true);
                IconRankDepan.sprite = img_newbie;
                minTro = 0;
                maxTro = rookie1-1;
            }
            
        }

        public void getPVPData(int id,int minT,int maxT)
        {
            // The leaderboard request runs in the background while the panel labels below change
            // at once.
            StartCoroutine(ShowPVPData(minT,maxT));
            for(int i=0;i<BenderaDalem.Length;i++)
            {
                BenderaDalem [i].SetActive(false);
            }
            // id must be a valid BenderaDalem index; the button handlers pass 0 to 10.
            BenderaDalem[id].SetActive(true);
            if(id == 0)
            {
                // The trophy label shows the tier's lower bound, 0 for Newbie.
                LabelRankPanel.text = "Newbie";
                LabelTrophyrank.text = string.Empty+0;
            }
            else if (id == 1)
            {
                LabelRankPanel.text = "Rookie 1";
                LabelTrophyrank.text = string.Empty + rookie1;
            }
            else if (id == 2)
            {
                LabelRankPanel.text = "Rookie 2";
                LabelTrophyrank.text = string.Empty + rookie2;
            }
            else if (id == 3)
            {
                LabelRankPanel.text = "Rookie 3";
                LabelTrophyrank.text = string.Empty + rookie3;
            }
            else if (id == 4)
            {
                LabelRankPanel.text = "Advance 1";
                LabelTrophyrank.text = string.Empty + advance1;
            }
            else if (id == 5)
            {
                LabelRankPanel.text = "Advance 2";
                LabelTrophyrank.text = string.Empty + advance2;
            }
            else if (id == 6)
            {
                LabelRankPanel.text = "Advance 3";
                LabelTrophyrank.text = string.Empty + advance3;
            }
            else if (id == 7)
            {
                LabelRankPanel.text = "Master 1";
                LabelTrophyrank.text = string.Empty + master1;
            }
            else if (id == 8)
            {
                LabelRankPanel.text = "Master 2";
                LabelTrophyrank.text = string.Empty + master2;
            }
            else if (id == 9)
            {
                LabelRankPanel.text = "Master 3";
                LabelTrophyrank.text = string.Empty + master3;
            }
            else if (id == 10)
            {
                LabelRankPanel.text = "God Of War";
                LabelTrophyrank.text = string.Empty + godOfWar;
            }
        }

        IEnumerator PushPVPData(int trophyValue)
        {
            // Copies the current player level into the card first, so the serialized JSON carries
            // it.
            myPvpData.level = GM.Data.SaveData.Level;
            string userPVPCard = JsonUtility.ToJson(myPvpData);
            FORM = new WWWForm();
            FORM.AddField("command", "updatePvpData");
            FORM.AddField("uniqueid", myPVPUniqueID);
            FORM.AddField("username", myPVPUserName);
            // The trophy count is sent on its own as well as inside the card JSON.
            FORM.AddField("trophy", (int)myPvpData.trophy);
            FORM.AddField("pvpCard", userPVPCard);
            WWW REQUEST = new WWW(SERVICE, FORM);
            yield return REQUEST;
            // A failed push is only logged; the chain below still runs.
            Debug.Log(string.IsNullOrEmpty(REQUEST.error) ? "Berhasil Push Data" : "log : " + REQUEST.error);
            // Waits 1.5 seconds after the push before reading the trophy count back.
            yield return new WaitForSeconds(1.5f);
            StartCoroutine(GetMyTrophy());
        }
        IEnumerator GetMyTrophy()
        {
            UI.LoadingPanel.SetActive(true);
            FORM = new WWWForm();
            FORM.AddField("command", "getMyTrophy");
            FORM.AddField("uniqueid", myPVPUniqueID);
            WWW REQUEST = new WWW(SERVICE, FORM);
            yield return REQUEST;
            Debug.Log("log : " + REQUEST.text);
            // Both labels change only on success, but the rank request is started either way.
            if (string.IsNullOrEmpty(REQUEST.error))
            {
                LabelTrophyDepan.text = REQUEST.text.Trim();
                LabelTrophyDalem.text = REQUEST.text.Trim();
            }
            UI.LoadingPanel.SetActive(false);
            StartCoroutine(GetMyCurrentRank());
        }

        IEnumerator GetMyCurrentRank()
        {
            UI.LoadingPanel.SetActive(true);
            FORM = new WWWForm();
            FORM.AddField("command", "getMyRank");
            // Sends the bounds stored by getMyLeague along with the player's id.
            FORM.AddField("minTrophy", minTro);
            FORM.AddField("maxTrophy", maxTro);
            FORM.AddField("uniqueid", myPVPUniqueID);
            WWW REQUEST = new WWW(SERVICE, FORM);
            yield return REQUEST;
            Debug.Log("log : " + REQUEST.text);

            // The reply is used without an error check; e.g. a reply of "12" for an Advance 1
            // player gives "12. name - Advance 1".
            LabelCurrentRank.text = REQUEST.text.Trim()  + ". "+GM.Data.SaveData.userID+ " - "+myRank;
             UI.LoadingPanel.SetActive(false);
        }

        IEnumerator getEnemy(){
            UI.LoadingPanel.SetActive(true);
            FORM = new WWWForm();
            FORM.AddField("command", "getEnemy");
            FORM.AddField("trophy", (int)myPvpData.trophy);
            WWW REQUEST = new WWW(SERVICE, FORM);
            yield return REQUEST;
            string data = REQUEST.text.Trim();
            // The reply is expected as the enemy name and the enemy's card JSON separated by "|".
            splitData = data.Split(new string[] { "|" }, System.StringSplitOptions.None);
            // With fewer than two pieces there is no opponent, so loading is hidden and the stage
            // is left unchanged.
            if (splitData.Length < 2)
            {
                UI.LoadingPanel.SetActive(false);
                yield break;
            }
            Debug.Log("Enemy name : " + splitData[0]);
            Debug.Log("Enemy Card : " + splitData[1]);

            namaMusuh = splitData[0];
            enemyPvpData = JsonUtility.FromJson<PVPData>(splitData[1]);
            UI.LoadingPanel.SetActive(false);
            //Masukin Data Kedalam Game
            GM.Stages.pvpData.name = namaMusuh;
            GM.Stages.pvpData.level = (int)enemyPvpData.level;
            GM.Stages.pvpData.trophy = (int)enemyPvpData.trophy;
            // Clears the previous opponent's cards, then copies only character ID and level from
            // each card.
            GM.Stages.pvpData.card.Clear();
            for (int i = 0; i < enemyPvpData.pvpCard.Count; i++)
            {
                EnemyCardClass cardClass = new EnemyCardClass();
                cardClass.CharacterID = enemyPvpData.pvpCard[i].CharacterID;
                cardClass.level = enemyPvpData.pvpCard[i].level;
                GM.Stages.pvpData.card.Add(cardClass);
            }
            // All maxima are zeroed so that roles missing from this opponent stay at 0.
            GM.Stages.pvpData.EnemyMaxMiner = 0;
            GM.Stages.pvpData.EnemyMaxFighter = 0;
            GM.Stages.pvpData.EnemyMaxRanger = 0;
            GM.Stages.pvpData.EnemyMaxGiant = 0;
            GM.Stages.pvpData.EnemyMaxArmored = 0;
            //Fill bool item with false value
            bool[] roleExist = new bool[5];
            for (int i = 0; i < roleExist.Length; i++)
            {
                roleExist[i] = false;
            }
            // Looks up the job of each card in turn and marks its role in roleExist.
            for (int i = 0; i < enemyPvpData.pvpCard.Count; i++)
            {
                if(GM.Resources.getCharacterJob(enemyPvpData.pvpCard[i].CharacterID) == CharacterType.Miner)
                {
                    roleExist[0] = false;
                }else if(GM.Resources.getCharacterJob(enemyPvpData.pvpCard[i].CharacterID) == CharacterType.Fighter){
                    roleExist[1] = true;
                }else if(GM.Resources.getCharacterJob(enemyPvpData.pvpCard[i].CharacterID) == CharacterType.Ranger){
                    roleExist[2] = true;
                }else if(GM.Resources.getCharacterJob(enemyPvpData.pvpCard[i].CharacterID) == CharacterType.Giant){
                    roleExist[3] = true;
                }else if(GM.Resources.getCharacterJob(enemyPvpData.pvpCard[i].CharacterID) == CharacterType.Armored){
                    roleExist[4] = true;
                }
            }

        // Counts the roles marked present, which sets how many ways the share is split.
        float banyakPembagian = 0;
            for (int i = 0; i < roleExist.Length; i++)
            {
                if(roleExist[i])
                {
                    banyakPembagian +=1;
                }
            }
            // The remaining 0.8 is shared equally among present roles; with Fighter, Ranger and
            // Giant present each gets about 0.267. If none is present the division gives infinity,
            // but none of the assignments below then run.
            float finalPopulation = 0.8f / banyakPembagian;

            
            // Miners get 0.2 whatever the cards are.
            GM.Stages.pvpData.EnemyMaxMiner = 0.2f;
            if(roleExist[1])
            {
                GM.Stages.pvpData.EnemyMaxFighter = finalPopulation;
            }
            if(roleExist[2])
            {
                GM.Stages.pvpData.EnemyMaxRanger = finalPopulation;
            }
            if(roleExist[3])
            {
                GM.Stages.pvpData.EnemyMaxGiant = finalPopulation;
            }
            if(roleExist[4])
            {
                GM.Stages.pvpData.EnemyMaxArmored = finalPopulation;
            }
            // The stage is set only after the enemy data is filled in, and the fight panel opens
            // last.
            GM.Stages.setCurrentStage(pvpStage);
            UI.Fight.OpenFightPanel();
        }

        IEnumerator ShowPVPData(int minTrophy, int maxTrophy)
        {
            UI.LoadingPanel.SetActive(true);
            FORM = new WWWForm();
            FORM.AddField("command", "showPvpData");
            FORM.AddField("minTrophy", minTrophy);
            FORM.AddField("maxTrophy", maxTrophy);
            WWW REQUEST = new WWW(SERVICE, FORM);
            yield return REQUEST;
            UI.LoadingPanel.SetActive(false);
            // The reply is expected as "name-trophy" entries separated by "|"; both loops stop
            // before the last piece.
            string data = REQUEST.text.Trim();
            splitData = data.Split(new string[] { "|" }, System.StringSplitOptions.None);
            // Holds a name and a trophy count for each entry.
            string[,] rawData = new string[splitData.Length, 2];

            for (int i = 0; i < splitData.Length-1; i++)
            {
                // Only the first two pieces on each side of "-" are kept as name and trophy.
                splitNamaDanTrophy = splitData[i].Split(new string[] { "-" }, System.StringSplitOptions.None);
                rawData[i, 0] = splitNamaDanTrophy[0];
                rawData[i, 1] = splitNamaDanTrophy[1];
                Debug.Log(splitData[i]);
            }

            // Rows are cleared first so that rows left over from a longer earlier list show "-".
            for (int i = 0; i < usernameLabel.Length; i++)
            {
                usernameLabel[i].text = "-";
            }

            for (int i = 0; i < trophyLabel.Length; i++)
            {
                trophyLabel[i].text = "-";
            }

            for (int i = 0; i < splitData.Length-1; i++)
            {
                // Ranks are numbered from 1 in the order the server sent them.
                usernameLabel[i].text = (i+1) + ". " + rawData[i, 0];
                trophyLabel[i].text = rawData[i, 1];
            }
        }
    }
}
