/*
 * A life-steal projectile flies along a curved path over a fixed number of frames to a
 * destination, then sends its damage back to its own shooter. It may spawn an explosion, and then
 * it returns to the bullet pool.
 */
using UnityEngine;

namespace Bullet
{
public class RangedLifeSteal : BaseBullet
	{
		public TrailRenderer trail;
		public SpriteRenderer myRenderer;
	
		private float timeFly;
		private int numOfStep;
		private int count;
		public int side;
		public float curveMagnitude;
		public float speed;
		public float minDistance;
		private Vector3 originPosition;
		private Vector3 tempPoint;
		private Vector3 des;
		public Unit.BaseEffect explodeEffect;
	
		void Start( )
		{
			// Puts the trail on the "bullet" sorting layer once, when the object first starts.
			trail.sortingLayerID = SortingLayer.NameToID( "bullet" );
		}
	
		public void Init( float damage, int side, Unit.BaseUnit shooter, Vector3 des )
		{
			// Clearing the trail stops a reused pooled bullet from drawing a streak from where it
			// last ended.
			trail.Clear( );
			this.damage = damage;
			this.shooter = shooter;
			this.side = side;
			myRenderer.enabled = true;
			originPosition = myTransform.position;
	
			timeFly = 0.5f;
			this.des = des;
			var vt = des - originPosition;
			// The control point is the midpoint pushed sideways by vt rotated 90·side degrees. For
			// example, vt = (4,0), side 1 and curveMagnitude 0.5 give midpoint + (0,2). The sign
			// of side picks which way the curve bends.
			tempPoint = originPosition + vt * 0.5f + Quaternion.Euler( 0, 0, 90 * side ) * vt * curveMagnitude;
			// Steps are counted in frames from the current frame time. At 0.0167 s this gives
			// 0.5/0.0167 = 29.9, so 29 + 1 = 30 steps, and the flight length follows the frame
			// rate.
			numOfStep = ( int )( timeFly / Time.deltaTime ) + 1;
			count = 0;
		}
	
		void Update( )
		{
			// The curve starts from the current position each frame. When count equals numOfStep,
			// t is 1 and the bullet sits exactly on des.
			myTransform.position = Bezier.GetPoint( myTransform.position, tempPoint, des, ( float )count / ( float )numOfStep );
			if ( count == numOfStep )
			{
				OnFinishMoving( );
				return;
			}
			count++;
		}
	
		private void OnFinishMoving( )
		{
			// The damage goes to the shooter as a negative value of DIRECT type, with no attacker.
			shooter.EventGetAttacked(-damage, Unit.BaseUnit.DAMAGE_TYPE.DIRECT, Unit.BaseUnit.ATTACK_TYPE.RANGED, null, shooter );
			if ( side > 0 )
			{
				// The explosion appears only for a positive side, mirrored to the shooter's
				// facing.
				var ef = SingletonMonoBehaviour<Unit.EffectSpawner>.Instance.GetEffect(  explodeEffect.id );
				ef.myTransform.position = myTransform.position;
				ef.myRenderer.flipX = shooter.myRenderer.flipX;
				ef.Init( );
			}
			PushBullet();
		}
	
		private void PushBullet( )
		{
			SingletonMonoBehaviour<BulletSpawner>.Instance.PushBullet( this );
		}
	}
}
