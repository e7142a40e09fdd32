/*
 * A portal opens for a set duration. While its layer is set by a caller, it catches ground enemies
 * that are not bosses and, after a delay, sends each one back to the start of its path. The hole
 * then plays its close animation and returns to the bullet pool.
 */
using System.Collections;
using System.Collections.Generic;
using MovementEffects;
using Unit;
using UnityEngine;

namespace Bullet
{
public class SpaceHole : BaseBullet
	{
	    public BaseEffect disappearEffect;
		public Animator myAnim;
		
		public void Init( float duration )
		{
			// Init leaves the hole undetectable; nothing is caught until SetLayer gives it a
			// layer.
			gameObject.layer = ConstantLayer.nothing;
			myAnim.SetTrigger( Animator.StringToHash( "open" ) );
			// Closing is scheduled at duration + 0.33 s, and pooling comes 1 s after that.
			Invoke( "CloseHole", duration + 0.33f );
		}
	
		public void SetLayer( int layer )
		{
			gameObject.layer = layer;
		}
	
		private void CloseHole( )
		{
			myAnim.SetTrigger( Animator.StringToHash( "close" ) );
			Invoke( "PushBullet", 1 );
		}
	
		private void PushBullet( )
		{
			SingletonMonoBehaviour<BulletSpawner>.Instance.PushBullet( this );
		}
	
		void OnTriggerEnter2D( Collider2D other )
		{
			var enemy = other.GetComponent( typeof( BaseEnemy ) ) as BaseEnemy;
			if ( !enemy.myType.Contains( BaseUnit.UNIT_TYPE.BOSS ) && !enemy.myType.Contains( BaseUnit.UNIT_TYPE.FLY ) )
			{
				// Each teleport runs as its own coroutine under the tag "teleport", so OnDestroy
				// can stop them all together.
				Timing.RunCoroutine( TeleportEnemy( enemy ), Segment.Update, "teleport" );
			}
		}
	
		IEnumerator<float> TeleportEnemy( 
			BaseEnemy e )
		{
			// The enemy is moved to the nothing layer during the 0.8 s wait.
			e.gameObject.layer = ConstantLayer.nothing;
			yield return Timing.WaitForSeconds( 0.8f );
			// An enemy that died during the wait is left where it is.
			if ( !e.isDead )
			{
				e.gameObject.layer = ConstantLayer.enemy;
				var p = SingletonMonoBehaviour<EffectSpawner>.Instance.GetEffect( disappearEffect.id );
				p.myTransform.position = e.myTransform.position + e.effectPoint;
				p.Init( );
				// The path must have at least two points, because both point 0 and point 1 are
				// read. The indices, direction and AI state are reset so movement resumes from the
				// start.
				e.myTransform.position = e.path.points[0];
	
				e.currentPoint = 0;
				e.nextPoint = 1;
				e.direction = (e.path.points[1] - e.path.points[0]).normalized;
				e.AIState = BaseEnemy.AI_STATE.MOVE;
	
				// The enemy's current opponent leaves combat, since the enemy has moved away.
				if ( e.target )
				    e.target.OnCancelCombat( );
			}
		}
	
		void OnDestroy( )
		{
			Timing.KillCoroutines( "teleport" );
		}
	}
}
