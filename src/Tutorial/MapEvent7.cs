/*
 * At the first wave start with gate 2 in use, enables the animator and stops listening to waves.
 * Eight seconds later it destroys the animated object and this component.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

namespace Tutorial
{
	public class MapEvent7 : MapEvent
	{
		public Animator myAnim;

		public override void Init ()
		{
			base.Init ();
			EventManager.NewWaveStarted += EventManager_NewWaveStarted;
		}

		void EventManager_NewWaveStarted (int wave)
		{
			if (Singleton<Gameplay.GameData>.Instance.usedGate.Contains(2))
			{
				if (myAnim)
				{
					myAnim.enabled = true;
					// Invoke finds StopAnim by its name string, so renaming that method breaks
					// this call.
					Invoke("StopAnim", 8f);
				}
				EventManager.NewWaveStarted -= EventManager_NewWaveStarted;
			}
		}

		void StopAnim()
		{
			Destroy(myAnim.gameObject);
			Destroy(this);
		}
	}
}
