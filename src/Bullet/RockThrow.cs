/*
 * A thrown rock follows a ballistic arc to where the target will be after timeFly. Its damage
 * circle is armed just before landing, and on landing it plays an impact, a text and a sound, then
 * returns to the pool. Init schedules both ChangeLayer and StopMotion, so the trigger is live only
 * for the last 0.05 s of flight.
 */
using Unit;
using UnityEngine;

namespace Bullet
{
public class RockThrow : BaseBullet
	{
		public Rigidbody2D myRigidbody;
		public CircleCollider2D myRange;
		public BaseEffect myEffect;
	
		public virtual void Init( float damage, float damageRange, float timeFly, BaseUnit shooter, BaseUnit target )
		{
			this.damage = damage;
			this.shooter = shooter;
			this.target = target;
			// The nothing layer keeps the rock from touching anything in flight.
			gameObject.layer = ConstantLayer.nothing;
			// The trigger radius is the splash area.
			myRange.radius = damageRange;
			// The target must be a BaseEnemy, because its predicted position is the aim point.
			OnMove( myTransform.position, ( target as BaseEnemy ).GetFuturePosition( timeFly ), timeFly );
			Invoke( "StopMotion", timeFly );
			Invoke( "ChangeLayer", timeFly - 0.05f );
		}
	
		protected virtual void StopMotion( )
		{
			var e = SingletonMonoBehaviour<EffectSpawner>.Instance.GetEffect( myEffect.id );
			var p = myTransform.position;
			p.z = p.y / 10;
			e.myTransform.position = p;
			e.Init( );
	
			// effect explode
			var txt = SingletonMonoBehaviour<EffectSpawner>.Instance.GetEffect( 14 ) as TextEffect;
			txt.myTransform.position = myTransform.position + Vector3.up;
			SingletonMonoBehaviour<SoundManager>.Instance.PlayGolemImpact( );
			txt.Init( TextEffect.TEXT_TYPE.EXPLODE );
	
			PushBullet( );
		}
	
		protected void ChangeLayer( )
		{
			// Arming the enemy-only layer here lets every enemy inside myRange register in the
			// window before StopMotion pools the rock.
			gameObject.layer = ConstantLayer.enemy_only;
		}
	
		protected void PushBullet( )
		{
			SingletonMonoBehaviour<BulletSpawner>.Instance.PushBullet( this );
		}
	
		void OnTriggerEnter2D( Collider2D other )
		{
			var unit = other.GetComponent( typeof( BaseUnit ) ) as BaseUnit;
			// The chosen target is hit through the shooter's attack event at full damage. Other
			// units take 60% directly.
			if ( unit.GetInstanceID( ) == target.GetInstanceID( ) )
			{
				shooter.EventAttack( damage, BaseUnit.DAMAGE_TYPE.PHYSIC, BaseUnit.ATTACK_TYPE.AOE, shooter, target );
			}
			else
			{
				unit.EventGetAttacked( damage * 0.6f, BaseUnit.DAMAGE_TYPE.PHYSIC, BaseUnit.ATTACK_TYPE.AOE, shooter, unit );
			}
	
			// Non-boss units that die get the exploding death.
			if ( unit.isDead && !unit.myType.Contains( BaseUnit.UNIT_TYPE.BOSS ) )
			{
				SingletonMonoBehaviour<GlobalFunctionMonoBehaviour>.Instance.ExplodingDead( unit );
			}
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
			// The launch is solved so gravity brings the body to endPos after t. The horizontal
			// speed is d.x/t, the vertical speed is (d.y − ½g·t²)/t, a is their ratio, and
			// velocity is the horizontal speed divided by cos(angle). For example, d = (4,0), t =
			// 1 and g = −9.81 give an angle of about 50.8° and a velocity of about 6.33.
			float a = ( d.y - 0.5f * Physics2D.gravity.y * myRigidbody.gravityScale * t * t ) / d.x;
			angle = Mathf.Atan( a );
			velocity = d.x / Mathf.Cos( angle ) / t;
			angle *= Mathf.Rad2Deg;
			Vector2 direction = Quaternion.Euler( 0, 0, angle ) * Vector2.right;
			// An impulse changes velocity by impulse divided by mass. The computed velocity is
			// reached exactly only for a body of mass 1.
			myRigidbody.AddForce( direction * velocity, ForceMode2D.Impulse );
		}
	}
}
