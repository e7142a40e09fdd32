/*
 * An arrow that, on reaching its chosen target, deals ranged damage and then puts the target to
 * sleep for sleepTime through a stun effect. It may also show an impact effect.
 */
using Unit;
using UnityEngine;

namespace Bullet
{
public class SleepArrow : Arrow
	{
		public float sleepTime;
		
		void OnTriggerEnter2D( Collider2D other )
		{
			var body = other.GetComponent( typeof( UnitBody ) ) as UnitBody;
			// Bodies of other units are ignored, so the arrow flies on through them.
			if ( body.myUnit.GetInstanceID( ) == target.GetInstanceID( ) )
			{
				shooter.EventAttack(
					damage, BaseUnit.DAMAGE_TYPE.PHYSIC, BaseUnit.ATTACK_TYPE.RANGED, shooter, target );
				// apply stun
				if (!target.isDead)
				{
					// The stun is added only if the hit did not kill the target. The impact effect
					// sits inside the same check, so it is also skipped on a kill.
					var f = SingletonMonoBehaviour<EffectSpawner>.Instance.GetEffect( 38 ) as StunEffect;
					f.myTransform.position = target.myTransform.position;
					f.liveTime = sleepTime;
					f.target = target;
					f.Init();
					// effect
					if (impactEffect)
					{
						if (myEffectType == Arrow.EFFECT_TYPE.ON_IMPACT || 
						    myEffectType == Arrow.EFFECT_TYPE.BOTH)
						{
							var ef = SingletonMonoBehaviour<EffectSpawner>.Instance.GetEffect( impactEffect.id );
							ef.myTransform.position = target.myTransform.position + target.effectPoint;
							ef.Init( );
						}
					}
				}
	
				// Cancels every pending Invoke on this component before pooling, so a delayed call
				// cannot later run on the reused arrow.
				CancelInvoke();
				SingletonMonoBehaviour<BulletSpawner>.Instance.PushBullet(this);
			}
		}
	}
}
