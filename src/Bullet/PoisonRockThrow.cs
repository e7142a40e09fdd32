/*
 * A rock-throw variant that adds poison to each unit it hits and survives, and hides itself on
 * landing instead of pooling at once. Launch, landing and the arming of the damage area come from
 * RockThrow. This class changes the hit handling and StopMotion.
 */
using System;
using Unit;
using UnityEngine;

namespace Bullet
{
public class PoisonRockThrow : RockThrow
	{
		public PoisonEffect myPoisonEffect;
		public float poisonTime;
		public float poisonDamage;
		public SpriteRenderer myRenderer;
	
		public override void Init( float damage, float damageRange, float timeFly, BaseUnit shooter, BaseUnit target )
		{
			// The body is turned back on before base.Init, which launches the rock with an impulse
			// on this body. StopMotion turns it off.
			myRigidbody.simulated = true;
			base.Init( damage, damageRange, timeFly, shooter, target );
			myRenderer.enabled = true;
		}
	
		void OnTriggerEnter2D( Collider2D other )
		{
			var unit = other.GetComponent( typeof( BaseUnit ) ) as BaseUnit;
			// The chosen target takes full damage. Every other unit inside the landing circle
			// takes 60%, so 100 damage becomes 60.
			if ( unit.GetInstanceID( ) == target.GetInstanceID( ) )
			{
				unit.EventGetAttacked(damage, BaseUnit.DAMAGE_TYPE.PHYSIC, BaseUnit.ATTACK_TYPE.AOE, shooter, target );
			}
			else
			{
				unit.EventGetAttacked( damage * 0.6f, BaseUnit.DAMAGE_TYPE.PHYSIC, BaseUnit.ATTACK_TYPE.AOE, shooter, unit );
			}
	
			if ( !unit.isDead )
			{
				// Poison comes from the effect pool using the template's id, with this bullet's
				// duration and damage per second applied before Init.
				var poison = SingletonMonoBehaviour<EffectSpawner>.Instance.GetEffect(myPoisonEffect.id) as PoisonEffect;
				poison.target = unit;
				poison.liveTime = poisonTime;
				poison.damagePerSec = poisonDamage;
				poison.Init( );
			}
			else
			{
				// Non-boss units killed by the impact get the exploding death.
				if (!unit.myType.Contains(BaseUnit.UNIT_TYPE.BOSS))
				{
					SingletonMonoBehaviour<GlobalFunctionMonoBehaviour>.Instance.ExplodingDead(unit);
				}
			}
		}
		protected override void StopMotion()
		{
			var e = SingletonMonoBehaviour<EffectSpawner>.Instance.GetEffect(myEffect.id);
			var p = myTransform.position;
			// Ties the effect's depth to its height; for example, y = -3 gives z = -0.3.
			p.z = p.y / 10;
			e.myTransform.position = p;
			e.Init();
	
			// effect explode
			var txt = SingletonMonoBehaviour<EffectSpawner>.Instance.GetEffect(14) as TextEffect;
			txt.myTransform.position = myTransform.position + Vector3.up;
			SingletonMonoBehaviour<SoundManager>.Instance.PlayGolemImpact( );
			txt.Init( TextEffect.TEXT_TYPE.EXPLODE );
	
			// The rock is hidden and its physics stopped here, and it goes back to the bullet pool
			// 0.3 s later rather than at once.
			myRenderer.enabled = false;
			myRigidbody.simulated = false;
			Invoke( "PushBullet", 0.3f );
		}
	}
}
