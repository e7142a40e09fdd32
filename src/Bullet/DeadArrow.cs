/*
 * Arrow variant that is fatal for non-boss units when it hits its own target. A boss takes the
 * normal physical ranged damage. Any other unit gets 999999 direct damage through the shooter and
 * a HEADSHOT text at its head point. Afterwards the arrow shows the optional impact effect and
 * returns to BulletSpawner's pool.
 */
using UnityEngine;
using Unit;

namespace Bullet
{
    public class DeadArrow : Arrow
    {
        private void OnTriggerEnter2D(Collider2D other)
        {
            UnitBody ub = other.GetComponent(typeof(UnitBody)) as UnitBody;
            // Colliders of other units, or a target already dead, are ignored, so the arrow flies
            // on.
            if(ub.myUnit.GetInstanceID() == target.GetInstanceID() && !target.isDead)
            {
                if(target.myType.Contains(BaseUnit.UNIT_TYPE.BOSS))
                {
                    shooter.EventAttack(damage, BaseUnit.DAMAGE_TYPE.PHYSIC, BaseUnit.ATTACK_TYPE.RANGED, shooter, target);
                }
                else
                {
                    shooter.EventAttack(999999f, BaseUnit.DAMAGE_TYPE.DIRECT, BaseUnit.ATTACK_TYPE.DAMAGE_OVER_TIME, shooter, target);
                    TextEffect te = EffectSpawner.Instance.GetEffect(14) as TextEffect;
                    te.myTransform.position = target.myTransform.position + target.effectHeadPoint;
                    te.Init(TextEffect.TEXT_TYPE.HEADSHOT);
                }

                if (impactEffect)
                {
                    if(myEffectType == EFFECT_TYPE.ON_IMPACT || myEffectType == EFFECT_TYPE.BOTH)
                    {
                        BaseEffect be = EffectSpawner.Instance.GetEffect(impactEffect.id);
                        be.myTransform.position = target.myTransform.position + target.effectPoint;
                        be.Init();
                    }
                }

                // Drops any still-pending invokes before the arrow goes back to the pool.
                CancelInvoke();
                BulletSpawner.Instance.PushBullet(this);
            }
        }
    }
}
