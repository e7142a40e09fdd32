/*
 * A pooled area is scaled to the skill region, switched on in the enemy-only layer, and starts a
 * coroutine. Enemies that trigger it during the first 0.1 s take physical melee damage, and any
 * that survive get a stun lasting the skill time. The coroutine then moves the area to the nothing
 * layer and waits out the skill time plus one frame. Hide then returns the area to the skill
 * spawner.
 */
using UnityEngine;
using System.Collections;
using MovementEffects;
using System.Collections.Generic;
using Unit;

namespace Skill
{

    public class GalioReadySkill0 : BaseSkillHero
    {
        public Animator myAnim0;
        public CircleCollider2D myCollider;
        public Unit.BaseEffect effect;

        public override void Init()
        {
            base.Init();
            float region = mySkill.region;
            if (transform.localScale.x != region)
            {
                // The uniform scale equals the region, so the collider and the art grow together.
                transform.localScale = new Vector3(region, region, region);
            }

            gameObject.layer = ConstantLayer.enemy_only;
            gameObject.SetActive(true);
            myAnim0.SetTrigger(ConstantAnim.IDLE);

            Timing.RunCoroutine(TakeDamage());
        }

        protected override void Hide()
        {
            base.Hide();

            SingletonMonoBehaviour<SkillHeroSpawner>.Instance.PushSkill(this);
        }

        private IEnumerator<float> TakeDamage()
        {
            yield return Timing.WaitForSeconds(0.1f);
            gameObject.layer = ConstantLayer.nothing;

            // The extra frame's delta makes the area outlast the stun it applied by a frame.
            yield return Timing.WaitForSeconds(mySkill.time + Time.deltaTime);
            Hide();
        }

        void OnTriggerEnter2D(Collider2D other)
        {
            BaseEnemy e = (BaseEnemy)other.GetComponent(typeof(BaseEnemy));

            e.EventGetAttacked(mySkill.value, BaseUnit.DAMAGE_TYPE.PHYSIC, BaseUnit.ATTACK_TYPE.MELEE,
                                   myHero, e);
            if (!e.isDead)
            {
                // The stun is taken from the effect pool by the prefab's id and lives as long as
                // the skill time.
                StunEffect stun = (StunEffect)SingletonMonoBehaviour<EffectSpawner>.Instance.GetEffect(effect.id);
                stun.target = e;
                stun.liveTime = mySkill.time;
                stun.Init();
            }
        }
    }
}
