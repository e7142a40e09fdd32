/*
 * A ground spike arms itself on the enemy-only layer. It damages, through the shooter, every unit
 * that enters its trigger, and it returns to the bullet pool 1.5 s after Init.
 */
using MovementEffects;
using UnityEngine;
using Unit;

namespace Bullet
{
public class RockSpike : BaseBullet
	{
		public Animator myAnim;
		public void Init( float damage, BaseUnit shooter, BaseUnit target )
		{
			this.damage = damage;
			this.shooter = shooter;
			this.target = target;
			// Switching to enemy_only is what lets the trigger report enemies.
			gameObject.layer = ConstantLayer.enemy_only;
	
			myAnim.SetTrigger( ConstantAnim.IDLE );
			Invoke( "PushBullet", 1.5f );
		}
	
		void OnTriggerEnter2D( Collider2D other )
		{
			var unit = other.GetComponent( typeof( BaseUnit ) ) as BaseUnit;
			// Each entry is a separate hit, so a unit that leaves and re-enters within 1.5 s is
			// hit again.
			shooter.EventAttack( damage, Unit.BaseUnit.DAMAGE_TYPE.PHYSIC, Unit.BaseUnit.ATTACK_TYPE.DAMAGE_OVER_TIME, this.shooter, unit );
		}
	
		private void ChangeLayer( )
		{
			gameObject.layer = ConstantLayer.nothing;
		}
	
		private void PushBullet( )
		{
			SingletonMonoBehaviour<BulletSpawner>.Instance.PushBullet( this );
		}
	}
}
