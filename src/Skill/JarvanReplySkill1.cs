/*
 * A pooled splash sets its trigger radius to the region and shows itself in the enemy-only layer.
 * While shown, each entering non-flying enemy other than the hero's current target takes physical
 * damage-over-time damage equal to mySkill.value. After 0.1 s, DeadDamage places a 2-second effect
 * at this spot, scaled to the region. Hide follows 2 s after that and returns the splash to the
 * spawner.
 */
using UnityEngine;
using Unit;

namespace Skill
{
    public class JarvanReplySkill1 : BaseSkillHero
    {
        public CircleCollider2D myCollider;
        public Unit.BaseEffect effectPrefab;

        public override void Init()
        {
            base.Init();
            // The radius is set directly on the collider, not through the transform scale.
            myCollider.radius = mySkill.region;
            Show();
        }

        protected override void Show()
        {
            base.Show();

            gameObject.layer = ConstantLayer.enemy_only;
            gameObject.SetActive(true);

            Invoke("DeadDamage", 0.1f);
        }

        protected override void Hide()
        {
            base.Hide();

            SingletonMonoBehaviour<SkillHeroSpawner>.Instance.PushSkill(this);
        }

        public void DeadDamage()
        {
            BaseEffect effect = SingletonMonoBehaviour<EffectSpawner>.Instance.GetEffect(effectPrefab.id);
            if (effect != null)
            {
                effect.myTransform.position = transform.position;
                float region = mySkill.region;
                if (effect.transform.localScale.x != region)
                {
                    effect.transform.localScale = new Vector3(region, region, region);
                }
                effect.liveTime = 2f;
                effect.Init();
            }

            Invoke("Hide", 2);
        }

        void OnTriggerEnter2D(Collider2D other)
        {
            BaseEnemy e = (BaseEnemy)other.GetComponent(typeof(BaseEnemy));
            // Nothing is hit unless the hero has a target, and that target is excluded by instance
            // id.
            if ((e != null) && !e.myType.Contains(BaseUnit.UNIT_TYPE.FLY) && myHero.target && e.GetInstanceID() != myHero.target.GetInstanceID())
            {
                e.EventGetAttacked(mySkill.value, BaseUnit.DAMAGE_TYPE.PHYSIC, BaseUnit.ATTACK_TYPE.DAMAGE_OVER_TIME, myHero, e);
            }
        }
    }
}
