using UnityEngine;

namespace Quanenex
{
    /// <summary>
    /// Pools of hit effects. An effect is free while inactive; CFX_AutoDestructShuriken
    /// (OnlyDeactivate) hands it back when its particles end.
    /// </summary>
    public class EffectManager : BaseClass
    {
        public GameObject[] HitNormal;
        public GameObject[] HitGiant;

        public void ShowHitNormal(Vector2 position)
        {
            ShowEffect(HitNormal, position);
        }

        public void ShowHitGiant(Vector2 position)
        {
            ShowEffect(HitGiant, position);
        }

        void ShowEffect(GameObject[] pool, Vector2 position)
        {
            for (int i = 0; i < pool.Length; i++)
            {
                if (!pool[i].activeSelf)
                {
                    pool[i].transform.position = position;
                    pool[i].SetActive(true);
                    return;
                }
            }
        }
    }
}
