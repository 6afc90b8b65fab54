/*
 * Runs one battle unit, either a hero or an enemy, each frame. Start scales the base stats by
 * level, claims an idle or mining slot and picks a costume. Update then reads the commander's
 * current state and, for that state, walks the unit to its slot, chases targets, attacks or
 * retreats. Other units and bases enter Targets and BaseTarget through the DoTrigger methods, and
 * Targets is re-sorted nearest first every frame, so index 0 is always the closest. Attacks only
 * fire the "attack" trigger; GiveDamage or the ranged coroutine applies the hit, with _isFountain
 * deciding whether it lands on a character or on a base.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Quanenex;
using UnityChan;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.UI;

namespace Quanenex
{
	public class CharacterBehavior : BaseClass
	{
		/// <summary>
		/// Index into the slot list for this unit's side and job: HeroPos or EnemyPos for combat
		/// jobs, teamMiningPos or enemyMiningPos for miners.
		/// </summary>
		[HideInInspector]
		public int idlePosID;

		[HideInInspector]
		public bool isDead;
		[HideInInspector]
		public CharacterBehavior someoneWhoAttackMe;

		[Header("Stats")]
		[SerializeField] private CharacterStatsValue Stats;
		public CharacterType job;
		public float health;
		/// <summary>
		/// Set once in Start to the level-scaled health and used only as the denominator for the
		/// health bar fill.
		/// </summary>
		private float maxHealth;
		public float damage;
		public float reduceDamage;
		public float spawnTimer;
		public float atkSpeed;
		public float moveSpeed;
		public float stopDistance;
		public int Level;
		/// <summary>
		/// Countdown in seconds to the next attack or mining tick, reset to atkSpeed. It starts at
		/// 0, so the first attack fires as soon as the unit is in range.
		/// </summary>
		private float attackDelay;

		//========== Layering Variables
		private SortingGroup layering;



		/// <summary>
		/// Stays true only until the unit first reaches or passes its slot on x. While it is true,
		/// a defending unit attacks any target even when far from its slot.
		/// </summary>
		private bool freshSpawn;

		/// <summary>
		/// Copied each frame from the commander in StateChecker, so every unit on one side follows
		/// the same command.
		/// </summary>
		private CommandStateCondition myState;
		/// <summary>
		/// Read by opposing units, which drop a retreating character from their targets and refuse
		/// to add it.
		/// </summary>
		private bool isRetreat;

		[HideInInspector]
		public bool isInitialized;
		//========== Moving and Attacking Behavior
		[HideInInspector]
		public bool isAttack;
		[HideInInspector]
		public bool isIdleOnState;
		[HideInInspector]
		public bool isIdleHero;

		public SpringManager Spring;


		[Header("Reference Variable")]
		public Transform Body;
		[SerializeField]
		public List<CharacterBehavior> Targets;
		public FountainBehavior BaseTarget;
		[HideInInspector]
		public int TargetIndex;
		public Transform moveTrans;

		public Animator Anim;
		public bool isHero;

		public List<PlayerSound> playerSound;
		public List<CharacterUpgrade> UpgradeCostum;

		public Transform tulangDada;
		public AudioSource CharaAudio;
		public GameObject Bullet;
		public float height;
		public float BulletSpeed = 10;
		public bool arahPeluruSesuaiTarget;

		[HideInInspector]
		private bool ableToAttack = true;
		/// <summary>
		/// Tells GiveDamage and the bullet coroutine to hit BaseTarget instead of Targets[0]. It is
		/// set just before the attack trigger fires.
		/// </summary>
		public bool _isFountain;
		int minedGold;

		[Header("User Interface")]
		public Image HealthBar;
		public GameObject[] HitBar;
		bool gotHit;
		/// <summary>
		/// Seconds left before the health bar hides again; setHealth sets it to 3 on every hit.
		/// </summary>
		float hitCounter;

		public CharacterStatsValue GetStats()
		{
			return Stats;
		}

		void Start()
		{
			// Both target references start empty; only the trigger callbacks fill them.
			Targets = new List<CharacterBehavior>();
			BaseTarget = null;

			if (isHero)
				Level = GM.Resources.getCharacterInventoryLevel(Stats.ID);
			else
			{
				for (int i = 0; i < GM.Stages.currentStage.Card.Count; i++)
				{
					if (GM.Stages.currentStage.Card[i].CharacterID == Stats.ID)
					{
						Level = GM.Stages.currentStage.Card[i].level;
					}
				}
			}


			// Each stat compounds once per level above 1: Health 100, HealthMultiplier 0.1, Level
			// 3 gives 100, then 110, then 121, that is base × (1 + m)^(Level − 1).
			health = Stats.Health;
			if (Level > 1)
				for (int i = 1; i < Level; i++)
				{
					float add = health * Stats.HealthMultiplier;
					health += add;
				}

			maxHealth = health;

			damage = Stats.ActionValue;
			if (Level > 1)
				for (int i = 1; i < Level; i++)
				{
					float add = damage * Stats.ActionValueMultiplier;
					damage += add;
				}

			reduceDamage = Stats.ReduceDamage;
			if (Level > 1)
				for (int i = 1; i < Level; i++)
				{
					float add = reduceDamage * Stats.ReduceDamageMultiplier;
					reduceDamage += add;
				}

			job = Stats.Type;
			spawnTimer = Stats.Cooldowns;
			atkSpeed = Stats.ActionSpeed;
			moveSpeed = Stats.MoveSpeed;
			stopDistance = Stats.StopDistance;


			layering = GetComponent<SortingGroup>();

			// Claiming a slot here depends on job, so it has to come after job is read from Stats
			// above.
			FindIdlePosition();

			freshSpawn = true;

			if (job == CharacterType.Miner)
				Anim.SetBool("Miner", true);
			else
				Anim.SetBool("Miner", false);

			HealthBar.fillAmount = health / maxHealth;
			HealthBar.transform.parent.gameObject.SetActive(false);
			gotHit = false;
			hitCounter = 0;

			if (!isHero)
			{
				// Enemy population is added here at spawn and subtracted again in setDead.
				BM.Spawn.enemyCount += GM.Resources.getCharacterPopulationReq(Stats.ID);
			}

			if (job == CharacterType.Ranger)
			{
				// A ranger with no bullet returns early and so skips getAppereance.
				if (Bullet == null) return;
				Bullet.SetActive(false);
			}
			getAppereance();
		}

		/// <summary>
		/// Shows at most one costume set: all are switched off, then each entry whose levelToUnlock
		/// is at or below Level switches all off again and turns its own objects on. The last
		/// qualifying entry in list order wins. With unlocks at 1, 5 and 10 and Level 7, the second
		/// entry is shown.
		/// </summary>
		public void getAppereance()
		{

			if (UpgradeCostum.Count > 0)
			{
				for (int a = 0; a < UpgradeCostum.Count; a++)
				{
					for (int b = 0; b < UpgradeCostum[a].CostumObject.Length; b++)
					{
						UpgradeCostum[a].CostumObject[b].enabled = false;
					}

				}
				for (int j = 0; j < UpgradeCostum.Count; j++)
				{

					if (UpgradeCostum[j].levelToUnlock <= Level)
					{
						for (int a = 0; a < UpgradeCostum.Count; a++)
						{
							for (int b = 0; b < UpgradeCostum[a].CostumObject.Length; b++)
							{
								UpgradeCostum[a].CostumObject[b].enabled = false;
							}

						}
						for (int i = 0; i < UpgradeCostum[j].CostumObject.Length; i++)
						{
							UpgradeCostum[j].CostumObject[i].enabled = true;
						}
					}
				}


			}
		}



		/// <summary>
		/// Dead units do nothing at all. The state is read before AttackMoveChecker so that
		/// movement uses this frame's command.
		/// </summary>
		void Update()
		{
			if (!isDead)
			{
				StateChecker();
				HealthChecker();
				AttackMoveChecker();
				SortingLayerUpdate();
				SortingTargetsUpdate();
			}
		}

		//===================== TEAM HERO
		public void FindTeamIdlePosHero()
		{
			// Takes the first slot whose idle is null and marks it with this unit. If every slot
			// is taken, nothing is claimed and idlePosID keeps its old value.
			for (int i = 0; i < BM.IdlePos.HeroPos.Count; i++)
			{
				if (BM.IdlePos.HeroPos[i].idle == null)
				{
					idlePosID = i;
					BM.IdlePos.HeroPos[i].idle = this;
					break;
				}
			}
		}

		//===================== ENEMY HERO
		public void FindEnemyIdlePosHero()
		{
			for (int i = 0; i < BM.IdlePos.EnemyPos.Count; i++)
			{
				if (BM.IdlePos.EnemyPos[i].idle == null)
				{
					idlePosID = i;
					BM.IdlePos.EnemyPos[i].idle = this;
					break;
				}
			}
		}
		//=======================
		//===================== TEAM MINER
		public void FindTeamIdlePosMiner()
		{
			for (int i = 0; i < BM.BattleMining.teamMiningPos.Count; i++)
			{
				if (BM.BattleMining.teamMiningPos[i].miner == null)
				{
					idlePosID = i;
					BM.BattleMining.teamMiningPos[i].miner = this;
					break;
				}
			}
		}

		//===================== ENEMY Miner
		public void FindEnemyIdlePosMiner()
		{
			for (int i = 0; i < BM.BattleMining.enemyMiningPos.Count; i++)
			{
				if (BM.BattleMining.enemyMiningPos[i].miner == null)
				{
					idlePosID = i;
					BM.BattleMining.enemyMiningPos[i].miner = this;
					break;
				}
			}
		}
		//=======================
		// kita cek punya siapa
		public void FindIdlePosition()
		{
			if (job == CharacterType.Fighter ||
			    job == CharacterType.Armored ||
			    job == CharacterType.Ranger ||
			    job == CharacterType.Giant)
			{
				if (isHero)
					FindTeamIdlePosHero();
				else
					FindEnemyIdlePosHero();
			}


			else if (job == CharacterType.Miner)
			{
				if (isHero)
					FindTeamIdlePosMiner();
				else
					FindEnemyIdlePosMiner();
			}
		}

		/// <summary>
		/// Sets three flags from the distance to the hero slot: isIdleOnState within 6 units, which
		/// is the zone where defenders may fight, and isIdleHero within 1 unit, which counts as
		/// arrived. freshSpawn turns false for good once x reaches the slot's x.
		/// </summary>
		public void idlePosCheckerTeam()
		{
			if (Vector2.Distance(transform.position, BM.IdlePos.HeroPos[idlePosID].pos.position) > 6)
				isIdleOnState = false;
			else
				isIdleOnState = true;

			if (freshSpawn)
			{
				if (transform.position.x < BM.IdlePos.HeroPos[idlePosID].pos.position.x)
					freshSpawn = true;
				else
					freshSpawn = false;
			}

			if (Vector2.Distance(transform.position, BM.IdlePos.HeroPos[idlePosID].pos.position) > 1)
				isIdleHero = false;
			else
				isIdleHero = true;
		}

		/// <summary>
		/// Mirror of idlePosCheckerTeam for enemies: freshSpawn lasts while the unit is still to
		/// the right of its slot.
		/// </summary>
		public void idlePosCheckerEnemy()
		{
			if (Vector2.Distance(transform.position, BM.IdlePos.EnemyPos[idlePosID].pos.position) > 6)
				isIdleOnState = false;
			else
				isIdleOnState = true;

			if (freshSpawn)
			{
				if (transform.position.x > BM.IdlePos.EnemyPos[idlePosID].pos.position.x)
					freshSpawn = true;
				else
					freshSpawn = false;
			}

			if (Vector2.Distance(transform.position, BM.IdlePos.EnemyPos[idlePosID].pos.position) > 1)
				isIdleHero = false;
			else
				isIdleHero = true;
		}

		public void idlePosCheckerTeamMiner()
		{
			// Miners must be within 0.1 units to count as at their spot, and the move animation is
			// stopped on arrival.
			if (Vector2.Distance(transform.position, BM.BattleMining.teamMiningPos[idlePosID].pos.position) > .1f)
				isIdleOnState = false;
			else
			{
				Anim.SetBool("move", false);
				isIdleOnState = true;
			}
		}

		public void idlePosCheckerEnemyMiner()
		{
			if (Vector2.Distance(transform.position, BM.BattleMining.enemyMiningPos[idlePosID].pos.position) > .1f)
				isIdleOnState = false;
			else
			{
				Anim.SetBool("move", false);
				isIdleOnState = true;
			}
		}


		public void idlePosChecker()
		{
			if (isHero)
			{
				if (job == CharacterType.Fighter ||
				    job == CharacterType.Armored ||
				    job == CharacterType.Ranger ||
				    job == CharacterType.Giant)
					idlePosCheckerTeam();
				else if (job == CharacterType.Miner)
					idlePosCheckerTeamMiner();
			}

			else if (job == CharacterType.Fighter ||
			         job == CharacterType.Armored ||
			         job == CharacterType.Ranger ||
			         job == CharacterType.Giant)
				idlePosCheckerEnemy();
			else if (job == CharacterType.Miner)
				idlePosCheckerEnemyMiner();
		}


		public void SortingLayerUpdate()
		{
			// A lower y gives a higher order, so units nearer the bottom draw in front. For
			// example, y = 1.234 gives round(123.4) = 123, so the order is -123.
			layering.sortingOrder = (Mathf.RoundToInt(transform.position.y * 100) * -1);
		}


		public void StateChecker()
		{
			if (isHero)
				myState = BM.Commander.teamState;
			else
				myState = BM.Commander.enemyState;
		}

		/// <summary>
		/// Counts hitCounter down by frame time and hides the bar once it runs out. Health at or
		/// below 0 calls setDead, and because isDead then stops Update, this runs only once.
		/// </summary>
		public void HealthChecker()
		{
			if (hitCounter > 0)
			{
				hitCounter -= Time.deltaTime;
				if (hitCounter <= 0)
				{
					if (gotHit == true)
					{
						gotHit = false;
						hitCounter = 0;
						HealthBar.transform.parent.gameObject.SetActive(false);
					}
				}
			}

			if (health <= 0)
			{
				setDead();
			}
		}

		/// <summary>
		/// val is signed: callers pass negative amounts for damage. Each call shows the bar and
		/// restarts its 3-second hide timer.
		/// </summary>
		public void setHealth(float val)
		{
			if (!HealthBar.transform.parent.gameObject.activeInHierarchy)
				HealthBar.transform.parent.gameObject.SetActive(true);
			hitCounter = 3;
			gotHit = true;
			health += val;
			HealthBar.fillAmount = health / maxHealth;
			//Update Getting Hit Value
			showHitBar(val);
		}

		public void showHitBar(float val)
		{
			// Uses the first HitBar whose Text is disabled. If all of them are enabled, this hit's
			// number is not shown.
			val = Mathf.Round(val);

			for (int i = 0; i < HitBar.Length; i++)
			{
				if (!HitBar[i].GetComponent<Text>().enabled)
				{
					HitBar[i].GetComponent<Text>().text = val.ToString();
					HitBar[i].GetComponent<Animator>().SetTrigger("show");
					break;
				}
			}
		}

		/// <summary>
		/// True once a hero is more than 6 units right of its slot, or an enemy more than 6 units
		/// left of its slot. Defenders will not start a fight past that line.
		/// </summary>
		public bool inEnemyZoneChecker()
		{
			if (isHero)
				return transform.position.x > BM.IdlePos.HeroPos[idlePosID].pos.position.x + 6f;
			else
				return transform.position.x < BM.IdlePos.EnemyPos[idlePosID].pos.position.x - 6f;
		}

		public void AttackMoveChecker()
		{
			//Defends Mode
			if (myState == CommandStateCondition.Defend)
			{
				isRetreat = false;
				if ((job == CharacterType.Fighter || job == CharacterType.Armored || job == CharacterType.Ranger ||
				     job == CharacterType.Giant))
				{
					//check apa ada di idle posnya perlu di kasih ini karena apa?
					//karena ini posisi di siapin saat start nah ini di perlukan untuk pengejaran
					idlePosChecker();
					// A defender fights if it has targets, stays within 6 units of its slot, is
					// not past the enemy-zone line and has been allowed back in. A freshly spawned
					// unit fights any target regardless of position.
					if ((Targets != null && Targets.Count > 0 && isIdleOnState && !inEnemyZoneChecker() && ableToAttack) ||
					    (freshSpawn && Targets != null && Targets.Count > 0))
						Attack();
					else
					{
						// Dropping targets here makes the unit ignore nearby enemies while it
						// walks home. Trigger stay callbacks can add them back later.
						Targets.Clear();
						if (!isIdleHero)
						{
							MoveDefense();
							ableToAttack = false;						}
						else
						{
							flipArt(moveTrans);
							Anim.SetBool("move", false);
							ableToAttack = true;						}
					}
				}

				else if (job == CharacterType.Miner)
				{
					idlePosChecker();
					if (isIdleOnState)
						Mining();
					else
						MoveDefense();
				}
			}

			//Attack Mode
			else if (myState == CommandStateCondition.Attack)
			{
				isRetreat = false;
				if ((job == CharacterType.Fighter || job == CharacterType.Armored || job == CharacterType.Ranger ||
				     job == CharacterType.Giant))
				{
					// In attack mode, any character target or a known base is enough to fight;
					// otherwise the unit advances toward moveTrans.
					if ((Targets != null && Targets.Count > 0) || BaseTarget != null)
						Attack();
					else
						MoveAttack();
				}

				else if (job == CharacterType.Miner)
				{
					// Miners behave the same in attack and defend modes: they walk to their spot
					// and mine.
					idlePosChecker();
					if (isIdleOnState)
						Mining();
					else
						MoveDefense();
				}
			}

			//Retreat Mode
			else if (myState == CommandStateCondition.Retreat)
			{
				//Update Is Retreat Value
				isRetreat = true;
				// Targets are cleared every frame while retreating, so the unit never fights on
				// the way back.
				Targets.Clear();
				MoveRetreat();
			}
		}

		public void MoveDefense()
		{
			Anim.SetBool("move", true);
			if (isHero)
			{
				if (job == CharacterType.Fighter ||
				    job == CharacterType.Armored ||
				    job == CharacterType.Ranger ||
				    job == CharacterType.Giant)
				{
					flipArt(BM.IdlePos.HeroPos[idlePosID].pos);
					transform.position = Vector2.MoveTowards(transform.position,
						BM.IdlePos.HeroPos[idlePosID].pos.position, moveSpeed * Time.deltaTime);
				}
				else if (job == CharacterType.Miner)
				{
					flipArt(BM.BattleMining.teamMiningPos[idlePosID].pos);
					transform.position = Vector2.MoveTowards(transform.position,
						BM.BattleMining.teamMiningPos[idlePosID].pos.position, moveSpeed * Time.deltaTime);
				}
			}
			else
			{
				if (job == CharacterType.Fighter ||
				    job == CharacterType.Armored ||
				    job == CharacterType.Ranger ||
				    job == CharacterType.Giant)
				{
					flipArt(BM.IdlePos.EnemyPos[idlePosID].pos);
					transform.position = Vector2.MoveTowards(transform.position,
						BM.IdlePos.EnemyPos[idlePosID].pos.position, moveSpeed * Time.deltaTime);
				}
				else if (job == CharacterType.Miner)
				{
					flipArt(BM.BattleMining.enemyMiningPos[idlePosID].pos);
					transform.position = Vector2.MoveTowards(transform.position,
						BM.BattleMining.enemyMiningPos[idlePosID].pos.position, moveSpeed * Time.deltaTime);
				}
			}
		}

		public void MoveAttack()
		{
			Anim.SetBool("move", true);
			// Keeps moveTrans at its own x but snaps its y to the HeroPos slot at idlePosID, on
			// both sides, before walking toward it.
			moveTrans.position = new Vector2(moveTrans.position.x, BM.IdlePos.HeroPos[idlePosID].pos.position.y);
			flipArt(moveTrans);
			transform.position = Vector2.MoveTowards(transform.position, moveTrans.position, moveSpeed * Time.deltaTime);
		}

		public void MoveRetreat()
		{
			Anim.SetBool("move", true);
			if (isHero)
			{
				flipArt(BM.IdlePos.HeroRetreatPos);
				transform.position = Vector2.MoveTowards(transform.position, BM.IdlePos.HeroRetreatPos.position,
					moveSpeed * Time.deltaTime);
			}
			else
			{
				flipArt(BM.IdlePos.EnemyRetreatPos);
				transform.position = Vector2.MoveTowards(transform.position, BM.IdlePos.EnemyRetreatPos.position,
					moveSpeed * Time.deltaTime);
			}
		}

		public void playSound(string name)
		{
			// Matches by substring, so every entry whose id contains name plays, and one call can
			// play several clips.
			for (int i = 0; i < playerSound.Count; i++)
			{
				if (playerSound[i].id.Contains(name))
				{
					if (playerSound[i] != null)
					{
						if (CharaAudio != null)
							CharaAudio.PlayOneShot(playerSound[i].sound);
					}
				}
			}
		}

		public void BulletMelesat()
		{
			if (Bullet == null) return;
			StartCoroutine(IEBulletMelesat());
		}

		/// <summary>
		/// Flies the ranger's single Bullet from height above the unit toward the target's chest or
		/// the base until it is within 1 unit or the target is gone. Damage is applied only then,
		/// to whatever is Targets[0] at that moment.
		/// </summary>
		public IEnumerator IEBulletMelesat()
		{
			Vector2 startPos = new Vector2(transform.position.x, transform.position.y + height);
			Bullet.transform.position = startPos;
			Bullet.SetActive(true);
			if (!_isFountain)
			{
				while (Targets.Count > 0 && Targets[0] != null &&
				       Vector2.Distance(Bullet.transform.position, Targets[0].tulangDada.position) > 1.0f)
				{
					if (arahPeluruSesuaiTarget)
						Bullet.transform.right = Targets[0].tulangDada.position - Bullet.transform.position;
					Bullet.transform.position = Vector2.MoveTowards(Bullet.transform.position, Targets[0].tulangDada.position, BulletSpeed * Time.deltaTime);
					yield return null;

				}
			}
			else
			{
				while (BaseTarget != null && Vector2.Distance(Bullet.transform.position, BaseTarget.transform.position) > 1.0f)
				{
					if (arahPeluruSesuaiTarget)
						Bullet.transform.right = BaseTarget.transform.position - Bullet.transform.position;
					Bullet.transform.position = Vector2.MoveTowards(Bullet.transform.position, BaseTarget.transform.position, BulletSpeed * Time.deltaTime);
					yield return null;
				}
			}


			Bullet.SetActive(false);
			if (!_isFountain)
			{
				if (Targets.Count > 0 && Targets[0] != null)
				{
					// reduceDamage acts as a fraction: damage 50 and reduceDamage 0.2 give
					// (int)40, negated to -40.
					Targets[0].setHealth((int)(damage - damage * Targets[0].reduceDamage) * -1);
					BM.Effect.ShowHitNormal(Targets[0].tulangDada.position);
				}
			}
			else
			{
				if (BaseTarget != null)
				{
					// Bases take the full damage, with no reduction.
					BaseTarget.setHealth((int)-damage);
					BM.Effect.ShowHitNormal(BaseTarget.transform.position);
				}
			}
			// Reset so the next hit goes to a character unless ActionAttackFountain sets it again.
			_isFountain = false;
		}


		public void ActionAttackUpdate()
		{
			// Removes at most one retreating or dead target per frame and returns, so the next
			// frame re-checks with the new Targets[0].
			if ((Targets.Count > 0 && Targets[0] != null && Targets[0].isRetreat)
			    || (Targets.Count > 0 && Targets[0] != null && Targets[0].isDead))
			{
				TargetRemove(Targets[0]);
				return;
			}
			else if (Targets.Count > 0 && Targets[0] != null && !Targets[0].isDead)
			{
				if (Targets.Count > 0 && Targets[0] != null && Vector2.Distance(transform.position, Targets[0].transform.position) > stopDistance)
				{
					Anim.SetBool("move", true);
					flipArt(Targets[0].gameObject.transform);
					transform.position = Vector2.MoveTowards(transform.position, Targets[0].gameObject.transform.position, moveSpeed * Time.deltaTime);
				}
				else
				{
					Anim.SetBool("move", false);
					flipArt(Targets[0].gameObject.transform);
					// When in range, the unit stops and counts down. With atkSpeed 1.5 the trigger
					// fires, then again 1.5 seconds later while the unit stays in range.
					attackDelay -= Time.deltaTime;
					if (attackDelay <= 0)
					{
						_isFountain = false;
						Anim.SetTrigger("attack");
						attackDelay = atkSpeed;
					}
				}
			}
		}

		public void ActionAttackFountain()
		{
			// Attacks the base only when there is no character target. Attack calls this right
			// after ActionAttackUpdate, so removing the last target lets the base be engaged in
			// the same frame.
			if (Targets.Count == 0 || Targets[0] == null)
			{
				if (BaseTarget != null && BaseTarget.health >= 0)
				{
                    if (Vector2.Distance(transform.position, BaseTarget.transform.position) > stopDistance)
                    {
                        Anim.SetBool("move", true);
                        flipArt(BaseTarget.transform);
						transform.position = Vector2.MoveTowards(transform.position, BaseTarget.transform.position, moveSpeed * Time.deltaTime);
					}
					else
					{
						Anim.SetBool("move", false);
						flipArt(BaseTarget.transform);
						attackDelay -= Time.deltaTime;
						if (attackDelay <= 0)
						{
							_isFountain = true;
							Anim.SetTrigger("attack");
							attackDelay = atkSpeed;
						}
					}
				}
			}
		}



		/// <summary>
		/// Applies the effect of an attack that has already been triggered. Miners show a particle,
		/// rangers launch the bullet, fighters and armored units hit Targets[0] at once, and giants
		/// hit every target within stopDistance.
		/// </summary>
		public void GiveDamage()
		{
			if (job == CharacterType.Miner)
			{
				//SET TAMBANG
				BM.BattleMining.showMiningParticle(idlePosID,isHero);
			}
			else if (job == CharacterType.Ranger)
			{
				BulletMelesat();
			}
			else if (job != CharacterType.Giant && job != CharacterType.Ranger)
			{
				if (!_isFountain)
				{
					if (Targets.Count > 0 && Targets[0] != null)
					{
						Targets[0].setHealth((int)(damage - damage * Targets[0].reduceDamage) * -1);
						BM.Effect.ShowHitNormal(Targets[0].tulangDada.position);
					}
				}
				else
				{
					if (BaseTarget != null)
					{
						BaseTarget.setHealth((int)-(damage));
						BM.Effect.ShowHitNormal(BaseTarget.transform.position);
					}
				}
			}
			else if (job == CharacterType.Giant)
			{
				if (!_isFountain)
				{
					if (Targets.Count > 0)
					{
						for (int i = 0; i < Targets.Count; i++)
						{
							if (Targets[i] != null && Vector2.Distance(transform.position, Targets[i].transform.position) <= stopDistance)
							{
								Targets[i].setHealth((int)(damage - damage * Targets[i].reduceDamage) * -1);
								BM.Effect.ShowHitGiant(Targets[i].tulangDada.position);
								// Every unit struck by a giant is also pushed 3 units; KnockBack
								// itself exempts other giants.
								KnockBack(3, 5, Targets[i].transform, Targets[i].job);
							}
						}
					}
				}
				else
				{
					if (BaseTarget != null)
					{
						BaseTarget.setHealth((int)-(damage));
						BM.Effect.ShowHitNormal(BaseTarget.transform.position);
					}
				}
			}
		}

		/// <summary>
		/// Shifts a non-giant target knockPower units along x, to the left when the attacker is an
		/// enemy and to the right when it is a hero.
		/// </summary>
		public void KnockBack(int knockPower, float knockSpeed, Transform target, CharacterType targetJob)
		{
			if (targetJob != CharacterType.Giant)
			{
				if (!isHero)
				{
					Transform temp = target.transform;
					temp.position = new Vector2(temp.position.x - knockPower, temp.position.y);
					target.position = Vector2.MoveTowards(target.position, temp.transform.position,
						knockSpeed * Time.deltaTime);
				}
				else
				{
					Transform temp = target.transform;
					temp.position = new Vector2(temp.position.x + knockPower, temp.position.y);
					target.position = Vector2.MoveTowards(target.position, temp.transform.position,
						knockSpeed * Time.deltaTime);
				}
			}
		}

		public void Mining()
		{
			// Fires the attack trigger every frame. Each time attackDelay runs out, it yields
			// (int)damage gold: heroes add it to BattleInven and show the gold popup, enemies add
			// it to EnemyAI.gold.
			attackDelay -= Time.deltaTime;
			Anim.SetTrigger("attack");
			if (attackDelay <= 0)
			{
				minedGold = (int)damage;
				if (isHero)
				{
					flipArt(BM.BattleMining.teamMiningPos[idlePosID].miningPosition);
					BM.BattleInven.AddGold(minedGold);
					BM.BattleMining.showGoldMiner(idlePosID, true, minedGold);
				}
				else
				{
					flipArt(BM.BattleMining.enemyMiningPos[idlePosID].miningPosition);
					BM.EnemyAI.gold += minedGold;
				}
				attackDelay = atkSpeed;
			}
		}


		public void Attack()
		{
				ActionAttackUpdate();
				ActionAttackFountain();
		}


		public void clearAttackState()
		{
			// Non-miners claim a free idle slot again through FindIdlePosition and clear isAttack.
			if (job != CharacterType.Miner)
			{
				FindIdlePosition();
				isAttack = false;
			}
		}

		/// <summary>
		/// Hero art uses scale x 1 when the target is at or right of the unit, and -1 otherwise.
		/// </summary>
		public void flipArtTeam(Transform target)
		{
			if (target.position.x >= this.transform.position.x)
			{
				Body.transform.localScale = new Vector2(1f, 1f);
				
			}
			else
			{
				Body.transform.localScale = new Vector2(-1f, 1f);
				
			}
		}

		/// <summary>
		/// Enemy art uses the opposite sign for the same direction and also flips the spring
		/// stiffness sign, when a spring is set.
		/// </summary>
		public void flipArtEnemy(Transform target)
		{
			if (target.position.x > this.transform.position.x)
			{
				Body.transform.localScale = new Vector2(-1, 1);
				if (Spring != null)
				{
					Spring.stiffnessForce = .3f;
				}
			}
			else
			{
				Body.transform.localScale = new Vector2(1, 1);
				if (Spring != null)
				{
					Spring.stiffnessForce = -.3f;
				}
			}
		}

		public void flipArt(Transform target)
		{
			if (isHero)
				flipArtTeam(target);
			else
				flipArtEnemy(target);
		}

		/// <summary>
		/// Gives back this unit's population cost to the side's counter. Hero miners lower
		/// curMinerHero by exactly 1, while enemy per-job counters drop by the population
		/// requirement. The "dead" trigger plays afterwards; DestroyThis removes the object.
		/// </summary>
		public void setDead()
		{
			isDead = true;
			if (isHero)
			{
				BM.Spawn.heroCount -= GM.Resources.getCharacterPopulationReq(Stats.ID);
				if (job == CharacterType.Miner)
					BM.Spawn.curMinerHero--;
			}
			else
			{
				BM.Spawn.enemyCount -= GM.Resources.getCharacterPopulationReq(Stats.ID);
				if (job == CharacterType.Miner)
					BM.EnemyAI.spawnedMiner -= GM.Resources.getCharacterPopulationReq(Stats.ID);
				if (job == CharacterType.Fighter)
					BM.EnemyAI.spawnedFighter -= GM.Resources.getCharacterPopulationReq(Stats.ID);
				if (job == CharacterType.Ranger)
					BM.EnemyAI.spawnedRanger -= GM.Resources.getCharacterPopulationReq(Stats.ID);

				if (job == CharacterType.Giant)
					BM.EnemyAI.spawnedGiant -= GM.Resources.getCharacterPopulationReq(Stats.ID);

				if (job == CharacterType.Armored)
					BM.EnemyAI.spawnedArmored -= GM.Resources.getCharacterPopulationReq(Stats.ID);
			}
			Anim.SetTrigger("dead");
		}

		public void DestroyThis()
		{
			Destroy(this.gameObject);
		}

		//Untuk Fighter dan Armored dan Giant dan Ranger
		public void TargetSpawnedCharacter(CharacterBehavior col)
		{
			if (job == CharacterType.Fighter ||
			    job == CharacterType.Armored ||
			    job == CharacterType.Ranger ||
			    job == CharacterType.Giant)
			{
				// Only combat jobs keep targets. Duplicates, retreating units and dead units are
				// never added.
				if (!Targets.Contains(col))
				{
					if (!col.isRetreat)
					{
						if (!col.isDead)
						{
							Targets.Add(col);
						}
					}
				}
			}
		}

		public void TargetRemove(CharacterBehavior col)
		{
			if (job == CharacterType.Fighter ||
			    job == CharacterType.Armored ||
			    job == CharacterType.Ranger ||
			    job == CharacterType.Giant)
			{
				if (Targets.Contains(col))
				{
					Targets.Remove(col);
				}
			}
		}


		/// <summary>
		/// Ignored before isInitialized is set and after death. Heroes react to "Enemy" and
		/// "EnemyBase" tags; enemies react to "Hero" and "HeroBase".
		/// </summary>
		public void DoTriggerEnter(Collider2D col)
		{
			if (!isInitialized)
				return;

			if (isDead)
				return;

			if (isHero)
			{
				if (col.gameObject.tag == "Enemy")
				{
					TargetSpawnedCharacter(col.GetComponent<CharacterBehavior>());
				}

				if (col.gameObject.tag == "EnemyBase")
				{
					// Enter always replaces BaseTarget, while Stay below only fills it when empty.
					BaseTarget = col.GetComponent<FountainBehavior>();
				}
			}
			else
			{
				if (col.gameObject.tag == "Hero")
				{
					TargetSpawnedCharacter(col.GetComponent<CharacterBehavior>());
				}

				if (col.gameObject.tag == "HeroBase")
				{
					BaseTarget = col.GetComponent<FountainBehavior>();
				}
			}
		}

		public void DoTriggerStay(Collider2D col)
		{
			if (!isInitialized)
				return;

			if (isDead)
				return;

			if (isHero)
			{
				if (col.gameObject.tag == "Enemy")
				{
					TargetSpawnedCharacter(col.GetComponent<CharacterBehavior>());
				}

				if (col.gameObject.tag == "EnemyBase" && BaseTarget == null)
				{
					BaseTarget = col.GetComponent<FountainBehavior>();
				}
			}
			else
			{
				if (col.gameObject.tag == "Hero")
				{
					TargetSpawnedCharacter(col.GetComponent<CharacterBehavior>());
				}

				if (col.gameObject.tag == "HeroBase" && BaseTarget == null)
				{
					BaseTarget = col.GetComponent<FountainBehavior>();
				}
			}
		}

		public void DoTriggerExit(Collider2D col)
		{
			if (!isInitialized)
				return;

			if (isDead)
				return;

			if (isHero)
			{
				if (col.gameObject.tag == "Enemy")
				{
					TargetRemove(col.GetComponent<CharacterBehavior>());
				}

				if (col.gameObject.tag == "EnemyBase")
				{
					// Leaving the base's collider drops it as a target, so attack mode falls back
					// to MoveAttack.
					BaseTarget = null;
				}
			}
			else
			{
				if (col.gameObject.tag == "Hero")
				{
					TargetRemove(col.GetComponent<CharacterBehavior>());
				}

				if (col.gameObject.tag == "HeroBase")
				{
					BaseTarget = null;
				}
			}
		}


		public void SortingTargetsUpdate()
		{
			// Rebuilds the list every frame, nearest first, so the code that uses Targets[0]
			// always works on the closest unit.
			Targets = Targets.OrderBy(x => Vector2.Distance(transform.position, x.transform.position)).ToList();
		}
	}
}
