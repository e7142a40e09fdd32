/*
 * Scripts a tutorial map's boss sequence. Init subscribes to wave starts and adds one to the
 * active enemy count. Wave 0 initializes the waiting boss, and the final wave sets a flag after 3
 * seconds and schedules a 120-second fallback. Once enough enemies are gone, or the fallback
 * fires, _BossAppear runs: it freezes time, shows a dialog, replaces the boss object with a
 * spawned enemy and sends it along the path. When that enemy is killed, _BossVanish plays the exit
 * cutscene. Both coroutines are tagged with this object's instance ID so OnDestroy can kill them.
 */
using Map;
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;
using MovementEffects;
using Environments;
using Gameplay;
using Unit;
namespace Tutorial{
	public class MapEvent9 : MapEvent {
		public Environments.BossNotaria boss;
		public  MapController myMap;
		public 	Color textColor;
		/// <summary>
		/// Set 3 seconds into the final wave. Whichever path starts _BossAppear clears it first, so
		/// Update cannot start the coroutine a second time.
		/// </summary>
		bool isLastWave;
		public override void Init()
		{
			base.Init();
			EventManager.NewWaveStarted+=EventManager_NewWaveStarted;
			// Adds one to the enemy count for the waiting boss, so the count reads 1 when only
			// that reservation is left, which is what Update checks for.
			SingletonMonoBehaviour<GameController>.Instance.activeEnemy++;
		}
		void EventManager_NewWaveStarted (int wave)
		{
			if(wave == 0){
				boss.Init();
			}else if(wave == Gameplay.GameData.Instance.TotalWave - 1){
				Invoke("LastWave",3f);
				Invoke("ForceAppear",120f);
				EventManager.NewWaveStarted-=EventManager_NewWaveStarted;
			}
		}
		void LastWave(){
			isLastWave = true;
		}
		void ForceAppear(){
			isLastWave = false;
			Timing.RunCoroutine(_BossAppear(),Segment.SlowUpdate,GetInstanceID().ToString());
		}
		void Update(){
			if(isLastWave && SingletonMonoBehaviour<GameController>.Instance.activeEnemy == 1){
				// Also waits for the boss animator's layer 0 to be in an idle-tagged state. If it
				// is not, the whole check simply repeats on the next frame.
				if(boss.myAnim.GetCurrentAnimatorStateInfo(0).IsTag("idle")){
					isLastWave = false;
					// Stops any pending Invoke calls on the boss component and the 120-second
					// fallback, so the appearance cannot be started twice.
					boss.CancelInvoke();
					CancelInvoke("ForceAppear");
					Timing.RunCoroutine(_BossAppear(),Segment.SlowUpdate,GetInstanceID().ToString());
				}
			}
		}
		IEnumerator<float> _BossAppear(){
			yield return Timing.WaitForSeconds(3f);
			UIManager.Instance.CloseCurrentUI(true);
			CameraController.Instance.cameraState = CameraController.CAMERA_STATE.LOCK;
			UIManager.Instance.mainGraphicRaycaster.gameObject.SetActive(false);
			// SetUpdate(true) makes these tweens use unscaled time, because timeScale is set to 0
			// two lines below; the boss animator is switched to unscaled time for the same reason.
			CameraController.Instance.myCamera.transform.DOMove(new Vector3(-3.1f,0f,-10f),1f).SetEase(Ease.Linear).SetUpdate(true);
			CameraController.Instance.myCamera.DOOrthoSize(4,1f).SetEase(Ease.Linear).SetUpdate(true);
			Time.timeScale = 0f;
			boss.myAnim.updateMode = AnimatorUpdateMode.UnscaledTime;
			// The dialog effect is taken from the spawner's pool and handed back with PushEffect
			// once the 2-second line is over.
			Unit.DialogEffect e = (Unit.DialogEffect)EffectSpawner.Instance.GetEffect((int)Unit.UnitManager.Effects.DialogEffect);
			e.myTransform.position = boss.transform.position;
			e.liveTime = 0f;
			e.Init("I will kill you all myself!",textColor,textColor,Unit.DialogEffect.DIALOG_POSITION.BOTTOM_RIGHT);
			yield return Timing.WaitForSeconds(2f);
			EffectSpawner.Instance.PushEffect(e);
			boss.StartJumpDown();
			yield return Timing.WaitForSeconds(1f);
			Destroy(boss.gameObject);
			// The replacement enemy is announced to listeners and its kill event is hooked, so its
			// death starts _BossVanish.
			Notaria n = (Notaria)EnemySpawner.Instance.GetEnemy((int)UnitManager.Enemies.MU_TRUONG);
			EventManager.OnNewEnemySpawned(n);
			SingletonMonoBehaviour<GameController>.Instance.activeEnemy = 255;
			n.OnGetKilled += N_OnGetKilled;
			n.myTransform.position = new Vector3(-8.353f,-0.14f,-0.014f);
			n.myRenderer.flipX = true;
			n.myAnim.updateMode = AnimatorUpdateMode.UnscaledTime;
			yield return Timing.WaitForSeconds(1f);
			// The camera eases back to (0,0,-10) at size 5.76, still in unscaled time. Only after
			// that are input, camera control and normal time scale restored.
			CameraController.Instance.myCamera.transform.DOMove(new Vector3(0,0,-10f),1f).SetEase(Ease.Linear).SetUpdate(true);
			CameraController.Instance.myCamera.DOOrthoSize(5.76f,1f).SetEase(Ease.Linear).SetUpdate(true);
			yield return Timing.WaitForSeconds(1f);
			UIManager.Instance.mainGraphicRaycaster.gameObject.SetActive(true);
			CameraController.Instance.cameraState = CameraController.CAMERA_STATE.FREE;
			GameController.Instance.SetTimeScale(1f);
			n.myAnim.updateMode = AnimatorUpdateMode.Normal;
			n.gate = 2;
			// Init starts the enemy at waypoint (2,0). The assignments after it put the enemy on
			// path point 2 heading for point 3, with direction as the unit vector between those
			// two points.
			n.Init(myMap.GetWayPoint(2,0));
			n.currentPoint = 2;
			n.nextPoint = 3;
			n.myTransform.position = n.path.points[2];
			n.direction = (n.path.points[3] - n.path.points[2]).normalized;
		}
		/// <summary>
		/// Plays the killed enemy's exit: it resets the enemy count to 1, reports the kill with no
		/// killer unit, then locks the camera and UI input while the die, dialog and vanish
		/// animations run.
		/// </summary>
		IEnumerator<float> _BossVanish(Unit.BaseUnit target){
			GameController.Instance.activeEnemy = 1;
			EventManager.OnUnitKillAnEnemy((Unit.BaseEnemy)target,null);
			UIManager.Instance.CloseCurrentUI(true);
			CameraController.Instance.cameraState = CameraController.CAMERA_STATE.LOCK;
			UIManager.Instance.mainGraphicRaycaster.gameObject.SetActive(false);
			float[] pos = CameraController.Instance.GetBound(4);
			Vector3 camPos;
			// Clamps the camera target into the bounds from GetBound(4): x between pos[0] and
			// pos[1], y between pos[3] and pos[2]. For example, an enemy at x 7 with x bounds -2
			// to 2 puts the camera at x 2.
			camPos.x = Mathf.Clamp(target.myTransform.position.x,pos[0],pos[1]);
			camPos.y = Mathf.Clamp(target.myTransform.position.y,pos[3],pos[2]);
			camPos.z = -10f;
			CameraController.Instance.myCamera.transform.DOMove(camPos,1f).SetEase(Ease.Linear).SetUpdate(true);
			CameraController.Instance.myCamera.DOOrthoSize(4,1f).SetEase(Ease.Linear).SetUpdate(true);
			target.myAnim.updateMode = AnimatorUpdateMode.UnscaledTime;
			target.myAnim.Play("die_left");
			yield return Timing.WaitForSeconds(2f);
			// The die animation gets 2 seconds in unscaled time before time is frozen for the
			// dialog.
			Time.timeScale = 0f;
			Unit.DialogEffect e = (Unit.DialogEffect)EffectSpawner.Instance.GetEffect((int)Unit.UnitManager.Effects.DialogEffect);
			e.myTransform.position = target.transform.position + target.effectPoint;
			e.liveTime = 0f;
			e.Init("Fools... This is not the end.",textColor,textColor,Unit.DialogEffect.DIALOG_POSITION.UP_LEFT);
			yield return Timing.WaitForSeconds(2f);
			// The same dialog effect is reused, and its text is swapped every 2 seconds.
			e.myText.text = "We will be back and destroy you all!";
			yield return Timing.WaitForSeconds(2f);
			e.myText.text = "MWAHAHAHAHAHA!";
			yield return Timing.WaitForSeconds(2f);
			EffectSpawner.Instance.PushEffect(e);
			target.myAnim.Play("vanish");
			yield return Timing.WaitForSeconds(1.5f);
			CameraController.Instance.myCamera.transform.DOMove(new Vector3(0,0,-10f),0.5f).SetEase(Ease.Linear).SetUpdate(true);
			CameraController.Instance.myCamera.DOOrthoSize(5.76f,0.5f).SetEase(Ease.Linear).SetUpdate(true);
			yield return Timing.WaitForSeconds(1f);
			UIManager.Instance.mainGraphicRaycaster.gameObject.SetActive(true);
			CameraController.Instance.cameraState = CameraController.CAMERA_STATE.FREE;
			GameController.Instance.SetTimeScale(1f);
		}
		void OnDestroy(){
			// Kills only the coroutines tagged with this instance's ID and unsubscribes, which
			// matters if the object is destroyed before the final wave.
			Timing.KillCoroutines(GetInstanceID().ToString());
			EventManager.NewWaveStarted-=EventManager_NewWaveStarted;
		}
		/// <summary>
		/// Handler hooked onto the spawned enemy in _BossAppear. target is the killed unit and is
		/// passed on to _BossVanish.
		/// </summary>
		void N_OnGetKilled (float damage, Unit.BaseUnit.DAMAGE_TYPE damageType, Unit.BaseUnit.ATTACK_TYPE attackType, Unit.BaseUnit attacker, Unit.BaseUnit target)
		{
			Timing.RunCoroutine(_BossVanish(target),Segment.SlowUpdate,GetInstanceID().ToString());
		}
	}
}
