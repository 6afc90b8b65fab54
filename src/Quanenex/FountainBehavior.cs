/*
 * Runs a fountain base that takes its stats from the saved player level or the stage's enemy
 * level. It shoots pooled bullets at the first character in its trigger range and pays gold to its
 * side every ten seconds. At zero health it shows a broken sprite and reports a win or loss after
 * two seconds. TriggerRecieverFountain feeds the Targets list, and Update drives attack, the death
 * check and gold each frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Ara;

namespace Quanenex
{
    public class FountainBehavior : BaseClass
    {
        public float health;
        private float maxHealth;
        public float damage;
        public float atkSpeed;
        public bool isHero;
        public bool isBroken;
        public int Level;
        public float goldPS;

        public bool canAttack;
        public Sprite DefaultSkin, BrokenSkin;
        public SpriteRenderer FountainObject;

        public Transform bulletSpawner;
        public float bulletSpeed;
        public float hitDistance;
        public GameObject[] Bullet;

        public GameObject DestroyedParticle;

        [Header("User Interface")]
        public Image HealthBar;
        public GameObject[] HitBar;
        public List<CharacterBehavior> Targets;

        private float attackDelay;
        private float goldDelay;

        public Transform cameras;
        private IEnumerator single;

        private void Start()
        {
            goldDelay = 0;
            Targets = new List<CharacterBehavior>();
            HealthBar.fillAmount = health / maxHealth;
            // Starting at atkSpeed fires the first shot on the first frame a live target is
            // present, then every atkSpeed seconds after.
            attackDelay = atkSpeed;
            FountainObject.sprite = DefaultSkin;
            if (isHero) { Level = (int)GM.Data.SaveData.Level; }
            else { Level = GM.Stages.currentStage.EnemyLevel; }

            health = GM.Resources.GetPlayerHealth(Level);
            // maxHealth keeps the starting value, so the bar fill is health divided by it.
            maxHealth = health;
            damage = GM.Resources.GetPlayerDamage(Level);
            goldPS = GM.Resources.GetPlayerGoldPerSecond(Level);
            // Gold is paid once every ten seconds, so the per-second rate is scaled by ten: 3 per
            // second gives 30 per payout.
            goldPS *= 10;
		
            DestroyedParticle.SetActive(false);
        }

        private void Update()
        {
            Attack();
            healthCheck();
            GetGoldPS();
        }

        /// <summary>
        /// Takes a signed change, so damage arrives negative, as Shoot passes -damage, and the hit
        /// text shows that value.
        /// </summary>
        public void setHealth(float val)
        {
            health += val;
            HealthBar.fillAmount = health / maxHealth;
            showHitBar(val);
        }

        public void showHitBar(float val)
        {
            // Uses the first hit text whose Text is disabled; if every one is enabled, this hit
            // shows no number.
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

        private void healthCheck()
        {
            // isBroken makes this run once; winStatus is true only when this object is tagged
            // EnemyBase.
            if (!isBroken && health <= 0)
            {
                isBroken = true;
				DestroyedParticle.SetActive(true);
                FountainObject.sprite = BrokenSkin;
                cameras = FindObjectOfType<Camera>().transform;
                if (this.gameObject.tag == "EnemyBase")
                {
                    single = jedaMunculWinLosePanel(2, true);
                    StartCoroutine(single);
                }
                else
                {
                    single = jedaMunculWinLosePanel(2, false);
                    StartCoroutine(single);
                }
            }
        }

        private IEnumerator jedaMunculWinLosePanel(float timer, bool winStatus)
        {
            // Waits the given seconds before BM shows the end-of-battle panel.
            yield return new WaitForSeconds(timer);

            BM.showBattleEnd(winStatus);

            StopCoroutine(single);
            StopAllCoroutines();
        }

        public void Attack()
        {
            // Only the first target is attacked, and the delay advances only while it exists and
            // is not dead.
            if (isBroken) { return; }

            //Attack & Refresh Delay
            if (Targets.Count > 0 && Targets[0] != null && !Targets[0].isDead)
            {
                attackDelay += Time.deltaTime;

                if (attackDelay >= atkSpeed)
                {
                    StartCoroutine(Shoot());
                    attackDelay = 0;
                }
            }
        }

        public void GetGoldPS()
        {
            goldDelay += Time.deltaTime;
            // The int cast drops any fraction of goldPS.
            if (goldDelay >= 10)
            {
                if (isHero)
                {
                    BM.BattleInven.AddGold((int) goldPS);
                }
                else
                {
                    BM.EnemyAI.gold += (int) goldPS;
                }
                goldDelay = 0;
            }
        }

        public void TargetSpawnedCharacter(CharacterBehavior col)
        {
            // The Contains check keeps each character in the list once, even on repeated trigger
            // events.
            if (!Targets.Contains(col)) { Targets.Add(col); }
        }
        public void TargetRemove(CharacterBehavior col)
        {
            if (Targets.Contains(col)) { Targets.Remove(col); }
        }

        //ATTACK
        private IEnumerator Shoot()
        {
            for (int i = 0; i < Bullet.Length; i++)
            {
                // Active bullets are still flying for an earlier Shoot, so each coroutine takes a
                // free one; with none free, nothing is fired.
                if (!Bullet[i].gameObject.activeInHierarchy)
                {
                    Bullet[i].transform.position = bulletSpawner.transform.position;
                    Bullet[i].SetActive(true);

                    var theTarget = new Vector2();

                    // Re-reads the first target's tulangDada each frame so the bullet follows it,
                    // until within hitDistance or the list is empty or starts with null.
                    while (Targets.Count > 0 && Targets[0] != null &&
                           Vector2.Distance(Bullet[i].transform.position,
                               Targets[0].tulangDada.position) > hitDistance)
                    {
                        theTarget = Targets[0].tulangDada.position;
                        Bullet[i].transform.position =
                            Vector2.MoveTowards(Bullet[i].transform.position, theTarget, bulletSpeed * Time.deltaTime);
                        yield return null;
                    }
                    Bullet[i].SetActive(false);

                    // Damage goes to whichever character is first when the bullet arrives, which
                    // may not be the one it was fired at.
                    if (Targets.Count > 0 && Targets[0] != null)
                    {
                        Vector2 otherPos = Targets[0].tulangDada.position;
                        BM.Effect.ShowHitNormal(otherPos);
                        Targets[0].setHealth(-damage);
                    }
                    break;
                }
            }
        }

        public void DoTriggerEnter(Collider2D col)
        {
            // Hero fountains track Enemy-tagged colliders, and enemy fountains track Hero-tagged
            // ones.
            if (health <= 0) { return; }

            if (isHero)
            {
                if (col.gameObject.tag == "Enemy")
                {
                    TargetSpawnedCharacter(col.GetComponent<CharacterBehavior>());
                }
            }
            else if (col.gameObject.tag == "Hero")
            {
                TargetSpawnedCharacter(col.GetComponent<CharacterBehavior>());
            }
        }

        public void DoTriggerExit(Collider2D col)
        {
            if (health <= 0) { return; }

            if (isHero)
            {
                if (col.gameObject.tag == "Enemy")
                {
                    TargetRemove(col.GetComponent<CharacterBehavior>());
                }
            }
            else if (col.gameObject.tag == "Hero")
            {
                TargetRemove(col.GetComponent<CharacterBehavior>());
            }
        }
    }
}
