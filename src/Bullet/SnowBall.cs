/*
 * A snowball is thrown on a gravity arc at the target's predicted hit point. On touching that
 * target it deals ranged damage and either freezes the target or plays a random impact sound. It
 * keeps flying after the hit until StopMotion at timeFly spawns the landing effect and pools it.
 */
using Unit;
using UnityEngine;

namespace Bullet
{
public class SnowBall : BaseBullet
	{
		public Rigidbody2D myRigidbody;
		public AudioClip[] impactSound;
		public AudioClip freezeSound;
		private float freezeTime;
		private bool isFreeze;
	
		public virtual void Init( float damage, bool isFreeze, float freezeTime, float timeFly, BaseUnit shooter, BaseUnit target )
		{
			this.damage = damage;
			this.shooter = shooter;
			this.target = target;
			this.isFreeze = isFreeze;
			this.freezeTime = freezeTime;
			// Adding effectPoint aims at the target's effect point rather than at its base
			// position.
			OnMove( myTransform.position, target.GetFuturePosition( timeFly ) + target.effectPoint, timeFly );
			Invoke( "StopMotion", timeFly );
		}
	
		void OnTriggerEnter2D( Collider2D other )
		{
			var body = other.GetComponent( typeof( UnitBody ) ) as UnitBody;
			if ( body.myUnit.GetInstanceID( ) == target.GetInstanceID( ) )
			{
				shooter.EventAttack( damage, BaseUnit.DAMAGE_TYPE.PHYSIC, BaseUnit.ATTACK_TYPE.RANGED, shooter, target );
				// Freezing needs both the isFreeze flag and a surviving target. Otherwise,
				// including on a kill, an impact sound plays instead.
				if ( isFreeze && !target.isDead )
				{
					var f = SingletonMonoBehaviour<EffectSpawner>.Instance.GetEffect( 4 ) as FrozenEffect;
					f.target = target;
					f.liveTime = freezeTime;
					f.Init( );
					SingletonMonoBehaviour<SoundManager>.Instance.PlaySoundFX( freezeSound );
				}
				else
				{
					// With int arguments Random.Range excludes the upper bound, so any index from
					// 0 to Length − 1 can be picked.
					SingletonMonoBehaviour<SoundManager>.Instance.PlaySoundFX( impactSound[Random.Range( 0, impactSound.Length )] );
				}
			}
		}
	
		protected void StopMotion( )
		{
			// The landing effect is spawned at the spot where the flight time ran out, whether or
			// not the target was hit.
			var e = SingletonMonoBehaviour<EffectSpawner>.Instance.GetEffect( 62 );
			e.myTransform.position = myTransform.position;
			e.Init( );
			PushBullet( );
		}
	
		protected void PushBullet( )
		{
			SingletonMonoBehaviour<BulletSpawner>.Instance.PushBullet( this );
		}
	
		protected void OnMove( Vector3 startPos, Vector3 endPos, float t )
		{
			Vector3 d = endPos - startPos;
			float velocity = 0;
			float angle = 0;
			if ( d.x == 0 )
			{
				d.x = 0.01f;
			}
			// Uses the same launch solution as RockThrow. A zero horizontal distance becomes 0.01
			// so the division and the angle stay finite.
			float a = ( d.y - 0.5f * Physics2D.gravity.y * myRigidbody.gravityScale * t * t ) / d.x;
			angle = Mathf.Atan( a );
			velocity = d.x / Mathf.Cos( angle ) / t;
			angle *= Mathf.Rad2Deg;
			Vector2 direction = Quaternion.Euler( 0, 0, angle ) * Vector2.right;
			myRigidbody.AddForce( direction * velocity, ForceMode2D.Impulse );
		}
	}
}
