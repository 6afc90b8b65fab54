/*
 * Runs a battle's spawning for both sides. Start clears state, loads the player's used cards and
 * the enemy cards (from PvP data or the current stage), starts the enemy AI, sets up one
 * SpawnerButton per team card, and spawns two miners. Each Update works through two FIFO queues:
 * the player queue fed by SpawnerButton, and the enemy queue of character IDs. Only the head of
 * each queue counts down its cooldown. When the countdown runs out, the character is created at a
 * random spawn point. heroCount, curMinerHero and progressTeams are shared with SpawnerButton.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Quanenex;

namespace Quanenex
{
	[Serializable]
	public class teamStack
	{
		public teamStack(SpawnerButton btn, string chr)
		{
			buttonData = btn;
			CharacterID = chr;
		}

		public SpawnerButton buttonData;

		public string CharacterID;
	}

	public class SpawnerManager : BaseClass
	{
		private void Start()
		{
			curMinerHero = 0;
			TeamSpawnStack.Clear();
			EnemySpawnStack.Clear();
			teamCard.Clear();

			// teamCard must be filled before the buttons are set up and before spawnAllTeamMiner
			// runs, since both read it.
			for (int u = 0; u < GM.Data.SaveData.usedCard.Count; u++)
				teamCard.Add(GM.Data.SaveData.usedCard[u]);
			
			enemyCard.Clear();
			if(GM.Stages.currentStage.pvp)
			{
				for (int u = 0; u < GM.Stages.pvpData.card.Count; u++)
				{
					enemyCard.Add(GM.Stages.pvpData.card[u].CharacterID);
				}
			}else
			{
				for (int u = 0; u < GM.Stages.currentStage.Card.Count; u++)
				{
					enemyCard.Add(GM.Stages.currentStage.Card[u].CharacterID);
				}
			}
			
			BM.EnemyAI.DoStart();

			//nonActive all card
			for (int i = 0; i < BUI.SpawnerUI.heroButon.Length; i++)
			{
				BUI.SpawnerUI.heroButon[i].gameObject.SetActive(false);
			}
			//active card on myCard on json saveData
			for (int editedIndexForBattle = 0; editedIndexForBattle < teamCard.Count; editedIndexForBattle++)
			{
				BUI.SpawnerUI.heroButon[editedIndexForBattle].gameObject.SetActive(true);
				BUI.SpawnerUI.heroButon[editedIndexForBattle].Initialize(teamCard[editedIndexForBattle]);
			}

			spawnAllTeamMiner();
		}

		public void spawnAllTeamMiner()
		{
			var minerID = string.Empty;
			// If several team cards are miners, the last one is used.
			for (int u = 0; u < teamCard.Count; u++)
			{
				if(GM.Resources.getCharacterJob(teamCard[u]) == CharacterType.Miner)
					minerID = teamCard[u];
			}
			

			// Two starting miners are spawned directly, without the queue or gold. Their
			// population is added, and curMinerHero is set to 2.
			for (int i = 0; i < 2; i++)
			{
				BM.Spawn.SpawnPasukan(minerID);
				BM.Spawn.heroCount += GM.Resources.getCharacterPopulationReq(minerID);
			}

			curMinerHero = 2;
		}

		public void Update()
		{
			TeamSpawnQueue();
			EnemySpawnQueue();
		}

		public void SpawnPasukan(string characterID)
		{
			// The integer Random.Range excludes its upper bound, so any index of spawnPos can be
			// picked.
			randomIndexHero = UnityEngine.Random.Range(0, spawnPos.Length);
			GameObject _Karakter = GM.Resources.GetCharacter(characterID);
			Instantiate(_Karakter, spawnPos[randomIndexHero].position, Quaternion.identity).GetComponent<CharacterBehavior>().isInitialized = true;
		}

		public void SpawnPasukanEnemy(string characterID)
		{
			randomIndexEnemy = UnityEngine.Random.RandomRange(0, spawnPosEnemy.Length);
			GameObject _Karakter;
			// In PvP the enemy prefab comes from GetCharacterPVP instead of GetCharacter.
			if(GM.Stages.currentStage.pvp)
			{
				 _Karakter = GM.Resources.GetCharacterPVP(characterID);
			}else
			{
				 _Karakter =GM.Resources.GetCharacter(characterID);
			}
			Instantiate(_Karakter, spawnPosEnemy[randomIndexEnemy].position, Quaternion.identity).GetComponent<CharacterBehavior>().isInitialized = true;
		}
		
		/// <summary>
		/// Only the head entry is processed. On its first frame the timer is loaded from that
		/// button's cooldown. The overlay fill is then remaining over total time: for a cooldown of
		/// 4, after 1 second the fill is 0.75. At zero the character spawns, and the button's stack
		/// drops. The head is removed, and the flag is cleared so the next entry starts on the
		/// following frame.
		/// </summary>
		public void TeamSpawnQueue()
        		{
        			if (TeamSpawnStack.Count > 0)
        			{
        				if(TeamSpawnStack!= null)
        				{
        					if(!progressTeams)
        					{
        						//new queue
        						progressTeams = true;
        						TeamSpawnStack[0].buttonData.Cooldown.gameObject.SetActive(true);
        						timeTeam = TeamSpawnStack[0].buttonData.cooldown;
        					}
        
        					timeTeam -= Time.deltaTime;
        					TeamSpawnStack[0].buttonData.Cooldown.fillAmount = timeTeam/TeamSpawnStack[0].buttonData.cooldown;
        					if (timeTeam <= 0f)
        					{
        						//spawnsequence
        						SpawnPasukan(TeamSpawnStack[0].CharacterID);
        						TeamSpawnStack[0].buttonData.Cooldown.gameObject.SetActive(false);
        						// The fill is reset to full so the overlay starts from 1 when this
        						// button's next entry begins.
        						TeamSpawnStack[0].buttonData.Cooldown.fillAmount = 1;
        						TeamSpawnStack[0].buttonData.stack --;
        						TeamSpawnStack[0].buttonData.checkStack();
        						TeamSpawnStack.RemoveAt(0);
        						
        						//can done queue
        						progressTeams = false;
        					}
        				}
        			}	
        		}
		
		
		/// <summary>
		/// Same head-only countdown as the team queue, but the time comes from
		/// GM.Resources.getCooldown, and no UI is updated.
		/// </summary>
		public void EnemySpawnQueue()
		{
			if (EnemySpawnStack.Count > 0 && EnemySpawnStack != null)
			{
				if (!progressEnemy)
				{
					//new queue
					progressEnemy = true;
					timeEnemy = GM.Resources.getCooldown(EnemySpawnStack[0]);
				}

				timeEnemy -= Time.deltaTime;
				if (timeEnemy <= 0f)
				{
					//spawnsequence
					SpawnPasukanEnemy(EnemySpawnStack[0]);
					EnemySpawnStack.RemoveAt(0);
			
					//can done queue
					progressEnemy = false;
				}
			}
		}

		public Transform[] spawnPos;
		public Transform[] spawnPosEnemy;
		public int MaxPeoplePerTeam;
		/// <summary>
		/// Population currently used or reserved by the team, raised on queue and lowered on
		/// cancel.
		/// </summary>
		public int heroCount;
		public int enemyCount;
		/// <summary>
		/// Live miner count, checked against maximumMinerHero before a miner can be queued.
		/// </summary>
		public int curMinerHero = 0;
		
		public List<string> teamCard = new List<string>();
		public List<string> enemyCard = new List<string>();

		private int randomIndexHero = 0;
		private int randomIndexEnemy = 0;

		public int maximumMinerHero = 6;

		/// <summary>
		/// Public so SpawnerButton.cancelStack can force the queue head's timer to restart.
		/// </summary>
		public bool progressTeams = false;
		private float timeTeam;

		public List<teamStack>  TeamSpawnStack = new List<teamStack>();

		private bool progressEnemy = false;
		private float timeEnemy;

		public List<string>  EnemySpawnStack = new List<string>();

	}
}
