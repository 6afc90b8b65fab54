/*
 * Serializable tables of upgrade costs: for each character rank, a list of level entries, each
 * giving a battle point cost and a frame cost. CharacterUpgradeList holds all ranks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Quanenex
{

	[Serializable]
	public class CharacterUpgradeResourceItem
	{
		public int BattlePoinCost;

		public int FrameCost;
	}

	[Serializable]
	public class CharacterUpgradeResource
	{
		public CharacterRank Rank;

		public List<CharacterUpgradeResourceItem> Level = new List<CharacterUpgradeResourceItem>();
	}

	public class CharacterUpgradeList : BaseClass
	{
		public List<CharacterUpgradeResource> CharacterUpgradeResources = new List<CharacterUpgradeResource>();
	}
}
