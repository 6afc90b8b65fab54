/*
 * Each battle card button spends gold to queue its character in BM.Spawn.TeamSpawnStack and can
 * cancel a queued entry for a refund. Initialize binds the button to a character ID and reads its
 * stats, cooldown and saved level. addSpawnStack and cancelStack change gold, heroCount,
 * curMinerHero and the shared queue in matching pairs. SpawnerManager's queue later lowers stack
 * and calls checkStack when the character appears. stack counts this button's entries still
 * waiting.
 */
using Quanenex;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Quanenex
{
	public class SpawnerButton : BaseClass
	{
		public void Initialize(string id)
		{
			CharacterToSpawn = id;
			canSpawn = true;
			cooldown = GM.Resources.getCooldown(CharacterToSpawn);
			spawn = GetComponent<Button>();
			icon = GetComponent<Image>();
			stats =  GM.Resources.GetCharacterStats(id);
			icon.sprite = stats.Icon;
			labelGold.text = stats.CoinUsage.ToString();
			// The level label falls back to 1 when no saved card has this ID; if several match,
			// the last one wins.
			int fromMyCardData = 1;
			
			for (int u = 0; u < GM.Data.SaveData.myCard.Count; u++)
			{
				if(GM.Data.SaveData.myCard[u].characterID == CharacterToSpawn)
				 	fromMyCardData = GM.Data.SaveData.myCard[u].level;
			}
			 
			labelLevel.text = "L" + fromMyCardData;
			// Listeners are cleared before adding, so calling Initialize again does not make one
			// click queue twice.
			spawn.onClick.RemoveAllListeners();
			spawn.onClick.AddListener(addSpawnStack);
			Cancel.onClick.RemoveAllListeners();
			Cancel.onClick.AddListener(cancelStack);
			checkStack();
		}

		public void addSpawnStack()
		{
			// Checks run in order: population cap, then gold, then miner cap. Example: heroCount
			// 8, requirement 3, cap 10 gives 11 > 10, so MaxTCap is shown.
			if (BM.Spawn.heroCount + GM.Resources.getCharacterPopulationReq(CharacterToSpawn) <= BM.Spawn.MaxPeoplePerTeam)
			{
				if(BM.BattleInven.gold >=  stats.CoinUsage)
				{
					if (GM.Resources.getCharacterJob(CharacterToSpawn) == CharacterType.Miner)
					{
						if (BM.Spawn.curMinerHero >= BM.Spawn.maximumMinerHero)
						{
							GM.Notif.ShowNotification(GM.Language.GetLocalizedText("MaxMiner"),2f);
							return;
						}
						// The miner count goes up at queue time and comes back down in
						// cancelStack.
						BM.Spawn.curMinerHero++;
					}
					Cooldown.gameObject.SetActive(true);
					BM.BattleInven.DecreaseGold(stats.CoinUsage);
					var newStack = new teamStack(this, CharacterToSpawn);
					BM.Spawn.TeamSpawnStack.Add(newStack);
					// Population is reserved when the entry is queued, not when the character
					// spawns, so waiting entries count toward the cap.
					BM.Spawn.heroCount+=GM.Resources.getCharacterPopulationReq(CharacterToSpawn);
					stack++;
					GM.Sound.m_SFX.PlayOneShot(GM.Sound.m_Spawn);
					checkStack();
				}else
				{
					GM.Notif.ShowNotification(GM.Language.GetLocalizedText("NotEGold"),2f);
				}
			}else
			{
				GM.Notif.ShowNotification(GM.Language.GetLocalizedText("MaxTCap"),2f);
				
			}
		}

		public void cancelStack()
		{
			stack--;
			BM.BattleInven.AddGold(stats.CoinUsage);
			
			// The loop keeps the last match, so the most recently queued entry with this ID is the
			// one removed.
			for (int i = 0; i < BM.Spawn.TeamSpawnStack.Count; i++)
			{
				if(BM.Spawn.TeamSpawnStack[i].CharacterID == CharacterToSpawn)
					selectedIndex = i;
			}

			BM.Spawn.TeamSpawnStack.RemoveAt(selectedIndex);
			BM.Spawn.heroCount -= GM.Resources.getCharacterPopulationReq(CharacterToSpawn);
			// Clearing this flag makes TeamSpawnQueue restart the cooldown timer for whichever
			// entry is now first.
			BM.Spawn.progressTeams = false;

			if (GM.Resources.getCharacterJob(CharacterToSpawn) == CharacterType.Miner)
			{
				BM.Spawn.curMinerHero--;
			}
			checkStack();
		}

		/// <summary>
		/// Shows the cancel button, count label and cooldown overlay only while this button has
		/// queued entries.
		/// </summary>
		public void checkStack()
		{
			if (stack > 0)
			{
				Cancel.gameObject.SetActive(true);
				labelStack.text = stack.ToString();
				Cooldown.gameObject.SetActive(true);
			}else
			{
				Cancel.gameObject.SetActive(false);
				labelStack.text = string.Empty;		
				Cooldown.gameObject.SetActive(false);
			}
		}
		
		public string CharacterToSpawn;
		public Button spawn;
		public Image icon;
		public Image Cooldown;
		/// <summary>
		/// Cooldown time in seconds. SpawnerManager counts it down for each queued entry.
		/// </summary>
		public float cooldown;
		public bool canSpawn;
		public int stack;
		public Text labelStack;
		public Text labelGold;
		public Text labelLevel;

		public Button Cancel;

		private CharacterStatsValue stats;
		private int selectedIndex;
	}
}
