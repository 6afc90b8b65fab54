/*
 * A ScriptableObject asset holding one character's base stats, keyed by ID, side, type and rank.
 * SpawnerButton reads its Icon for the button image and its CoinUsage as the gold price of a
 * spawn.
 */
using System;
using UnityEngine;

namespace Quanenex
{

	public class CharacterStatsValue : ScriptableObject
	{
		[Header("Value")]
		public string ID;

		public CharacterSide Side;

		public CharacterType Type;

		public CharacterRank Rank;

		public int Health;

		public float HealthMultiplier;

		public int ActionValue;

		public float ActionValueMultiplier;

		public float ActionSpeed;

		public float MoveSpeed;

		public float ReduceDamage;

		public float ReduceDamageMultiplier;

		public int CoinUsage;

		public float Cooldowns;

		public int Population;

		public Sprite Icon;

		public float StopDistance;
	}
}
