/*
 * A pooled landing area is scaled to the region and enabled in the enemy-only layer. While active,
 * it collects every enemy that enters. The public DealDamage hits each collected non-flying enemy
 * with physical melee damage, stuns survivors at the head for the skill time, and schedules Hide
 * after that same time. Hide clears the list and returns the area to the spawner.
 */
using UnityEngine;
using Unit;
using System.Collections.Generic;

namespace Skill
{
    public class JarvanReplySkill0 : BaseSkillHero
    {
        public Animator myAnim;
        public CircleCollider2D myCollider;
        public Unit.BaseEffect effect;
        /// <summary>
        /// This holds the enemies collected since the last Hide; an enemy that enters twice is
        /// listed, and hit, twice.
        /// </summary>
        List<BaseEnemy> list = new List<BaseEnemy>();

        public override void Init()
        {
            base.Init();
            float region = mySkill.region;
            if (transform.localScale.x != region)
            {
                transform.localScale = new Vector3(region, region, region);
            }

            gameObject.layer = ConstantLayer.enemy_only;
            gameObject.SetActive(true);
            myAnim.SetTrigger(ConstantAnim.IDLE);
        }

        protected override void Hide()
        {
            base.Hide();
            list.Clear();
            SingletonMonoBehaviour<SkillHeroSpawner>.Instance.PushSkill(this);
        }

        public void DealDamage()
        {
            foreach (BaseEnemy e in list)
            {
                // Flying enemies stay in the list but take neither damage nor stun.
                if (!e.myType.Contains(BaseUnit.UNIT_TYPE.FLY))
                {
                    e.EventGetAttacked(mySkill.value, BaseUnit.DAMAGE_TYPE.PHYSIC, BaseUnit.ATTACK_TYPE.MELEE,
                                          myHero, e);
                    if (!e.isDead)
                    {
                        StunEffect stun = (StunEffect)SingletonMonoBehaviour<EffectSpawner>.Instance.GetEffect(effect.id);
                        stun.target = e;
                        stun.liveTime = mySkill.time;
                        stun.typePoint = DynamicEffect.EFFECT_POINT.HEAD;
                        stun.Init();
                    }
                }
            }
            // Hide is invoked by name after mySkill.time seconds, the same length as the stuns.
            Invoke("Hide", mySkill.time);
        }

        void OnTriggerEnter2D(Collider2D other)
        {
            BaseEnemy e = other.GetComponent<BaseEnemy>();
            if (e != null)
            {
                list.Add(e);
            }
        }
    }
}
