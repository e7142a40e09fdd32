/*
 * A hero summoned to a chosen point for a limited time. Selecting it puts the UI into target mode
 * and listens for a target; a successful pick goes to HandleOnSelectPosition. Show runs the IShow
 * coroutine, which hides the hero, then plays its arrival, skill and camera shake before enabling
 * detection. After cooldown seconds Hide deals lethal damage to the hero itself. Dead then sets
 * the death trigger and deactivates the object one second later.
 */
using UnityEngine;
using System.Collections;
using Gameplay;
using DG.Tweening;

namespace Unit
{
	public class Galio : BaseHero
	{	
		[HideInInspector]
		public float cooldown = 60;
		private float timeAnim = 0.5f;
		private bool isFirstSetData = true;

		public override void Start ()
		{
			base.Start ();
			HeroSelected += Galio_HeroSelected;
		}

		void Galio_HeroSelected ()
		{
			// The UI state is set before the handlers are attached, so this change itself does not
			// reach EventManager_UIStateChanged and unsubscribe them.
			SingletonMonoBehaviour<UIManager>.Instance.myUIState = UIManager.UI_STATE.TARGET;
			EventManager.TargetDone += EventManager_TargetDone;
			EventManager.UIStateChanged += EventManager_UIStateChanged;
		}

		void EventManager_UIStateChanged ()
		{
			EventManager.TargetDone -= EventManager_TargetDone;
			EventManager.UIStateChanged -= EventManager_UIStateChanged;
		}
		
		void EventManager_TargetDone (Vector3 position, bool isSuccess)
		{
			if(isSuccess)
			{					
				// z is derived from height, so y = 3 gives z = 0.3.
				position.z = position.y / 10;	
				HandleOnSelectPosition(position);
			}
			EventManager.OnDeselectUnit(this);
		}

		public override void Dead ()
		{
			OnCancelCombat ();

			isDead = true;
			SetDetectRange(false);
			SetLayerHero(false);
			agent.Stop ();
			
			myAnim.SetTrigger (ConstantAnim.DIE0);
			Invoke ("Inactive", 1);
			CancelInvoke("Hide");
		}

		public override void PlayDieSound ()
		{
			if (DieSound.Audios.Length > 0) 
			{
				// Index 1 holds the death clip; index 0 is played as the recall sound in
				// PlaySoundRecall.
				SoundManager.Instance.PlaySound (DieSound.Audios [1]);
			}
		}

		public override void OnDisable ()
		{
			base.OnDisable ();			

			CancelInvoke("Hide");
		}

		public void Show (Vector3 position)
		{
			direction = Vector3.right;
			myState = StateUnit.NONE;
			InitHero(isFirstSetData);
			isFirstSetData = false;
			nextPoint = position;
			StartCoroutine("IShow");
		}

		IEnumerator IShow()
		{
			PlaySoundRecall();
			SetDetectRange(false);
			SetLayerHero(false);
			myRenderer.enabled = false;

			yield return new WaitForSeconds(0.5f);
			// This is scheduled at the 0.5 s point, so Hide fires cooldown + 0.5 s after Show,
			// which is 60.5 s with the default. Dead and OnDisable cancel it.
			Invoke("Hide", cooldown);
			myRenderer.enabled = true;
			SetFlip (direction.x >= 0);
			myTransform.position = nextPoint;
			myAnim.Play("skill0_left");

			yield return new WaitForSeconds(0.2f);
			PlaySkillActive(myTransform.position, null);
			
			CameraController.Instance.Shake(0.7f, new Vector3(0, 0.3f, 0), 10, 0, Ease.InElastic);

			yield return new WaitForSeconds(0.7f);
			
			if(gameObject.activeInHierarchy)
			{
				SetDetectRange(true);
				SetLayerHero(true);
			}
			myState = StateUnit.IDLE;
		}

		void Hide()
		{
			EventGetAttacked(9999, DAMAGE_TYPE.DIRECT, ATTACK_TYPE.DAMAGE_OVER_TIME, null, this);
		}

		void Inactive()
		{
			gameObject.SetActive(false);
		}

		private void PlaySoundRecall ()
		{
			//recall sound
			if (DieSound.Audios.Length > 0) {
				SoundManager.Instance.PlaySound (DieSound.Audios [0]);
			}
		}
	}
}
