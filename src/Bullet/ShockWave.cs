/*
 * A short ground shockwave damages, through the shooter, every non-flying unit that enters its
 * range object, and returns to the bullet pool 0.5 s after Init.
 */
using MovementEffects;
using Unit;
using UnityEngine;

namespace Bullet
{
public class ShockWave : BaseBullet
	{
		public Animator myAnim;
		public GameObject myRange;
	
		public void Init( float damage, BaseUnit shooter )
		{
			this.damage = damage;
			this.shooter = shooter;
			// The trigger lives on the child myRange, so that object's layer, not this one,
			// decides what is detected.
			myRange.layer = ConstantLayer.enemy_only;
	
			myAnim.SetTrigger( ConstantAnim.IDLE );
			Invoke( "PushBullet", 0.5f );
		}
	
		void OnTriggerEnter2D( Collider2D other )
		{
			var unit = other.GetComponent( typeof( BaseUnit ) ) as BaseUnit;
			// Units of FLY type pass through unharmed.
			if ( !unit.myType.Contains( BaseUnit.UNIT_TYPE.FLY ) )
			{
				shooter.EventAttack( damage, Unit.BaseUnit.DAMAGE_TYPE.PHYSIC, Unit.BaseUnit.ATTACK_TYPE.DAMAGE_OVER_TIME, this.shooter, unit );
			}
		}
	
		private void PushBullet( )
		{
			SingletonMonoBehaviour<BulletSpawner>.Instance.PushBullet( this );
		}
	
		private void ChangeLayer( )
		{
			myRange.layer = ConstantLayer.nothing;
		}
	}
}
