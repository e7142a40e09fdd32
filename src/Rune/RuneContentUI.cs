/*
 * Base for the rune panels. It stores the callback that panels report actions through, plus the
 * rune or the hero being shown; the two SetData overloads store one or the other.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Rune {
	public class RuneContentUI : MonoBehaviour {
		protected Action<RuneCallbackType, Data.RuneItem> callback;
		protected Data.RuneItem data;
		protected int heroId;

		//------------------------- Update Animation on Compose----------------//
		protected bool isUpdateAnimation;
		//------------------------- End Update Animation on Compose----------------//

		public virtual void SetData(Data.RuneItem data, Action<RuneCallbackType, Data.RuneItem> callback) {
			this.callback = callback;
			this.data = data;
		}

		public virtual void SetData(int heroId, Action<RuneCallbackType, Data.RuneItem> callback) {
			this.heroId = heroId;
			this.callback = callback;
		}

		/// <summary>
		/// The compose panel reads this to queue its idle animation behind a running compose
		/// instead of restarting the track.
		/// </summary>
		public void SetUpdateAnimation(bool isUpdate) {
			this.isUpdateAnimation = isUpdate;
		}
	}
}
