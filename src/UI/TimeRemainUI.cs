/*
 * Countdown label that ticks once per second and shows the remaining seconds, never below zero,
 * through TimeManager's HH:MM:SS format.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
	public class TimeRemainUI : MonoBehaviour
	{
		public Text TimeLb;

		long timeRemain;

		public void SetTimeRemain(long timeRemain)
		{
			// The extra second offsets the immediate first tick, so the first display shows the
			// value passed in.
			this.timeRemain = timeRemain + 1;

			// Cancelling first stops an earlier countdown from ticking alongside the new one.
			CancelInvoke("IUpdateTimeRemainUI");
			InvokeRepeating("IUpdateTimeRemainUI", 0f, 1f);
		}

		void IUpdateTimeRemainUI()
		{
			timeRemain--;

			TimeManager timeManager = Singleton<TimeManager>.Instance;

			TimeLb.text = timeManager.GetTimeFormatToHHMMSS((long)Mathf.Max(0f, (float)timeRemain));
		}
	}
}
