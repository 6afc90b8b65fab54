/*
 * Serializable per-level player tables. Each PlayerLevelResourceItem pairs the EXP required with
 * reward bonuses (skill points, battle points, gems) and stat upgrades (health, damage, gold per
 * second). PlayerResourceList keeps the levels in list order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Quanenex
{

	[Serializable]
	public class Experience
	{
		public int EXP;
	}

	[Serializable]
	public class Reward
	{
		public int SkillPointBonus;

		public int BattlePointBonus;

		public int Gems;
	}

	[Serializable]
	public class Upgrade
	{
		public int Health;

		public int Damage;

		public float GoldPerSecondBonus;
	}

	[Serializable]
	public class PlayerLevelResourceItem
	{
		public Experience EXPRequired;

		public Reward RewardBonus;

		public Upgrade UpgradeBonus;
	}

	public class PlayerResourceList : BaseClass
	{
		public List<PlayerLevelResourceItem> PlayerLevels = new List<PlayerLevelResourceItem>();
	}
}
