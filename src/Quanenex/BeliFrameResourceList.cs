/*
 * Serializable tables that hold, for each character rank and currency, a list of purchase entries
 * with an integer Cost each. BeliFrameResourceList keeps every rank's entry in one list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Quanenex
{

	[Serializable]
	public class BeliFrameResourceListItem
	{
		public int Cost;
	}

	[Serializable]
	public class BeliFrameResource
	{
		public CharacterRank Rank;

		public JenisMataUang MataUang;

		public List<BeliFrameResourceListItem> PembelianKe = new List<BeliFrameResourceListItem>();
	}

	public class BeliFrameResourceList : BaseClass
	{
		public List<BeliFrameResource> CharacterUpgradeResources = new List<BeliFrameResource>();
	}
}
