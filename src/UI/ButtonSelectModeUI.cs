/*
 * A mode button with selected, outline and lock overlays; TournamentLock is Lock plus disabling
 * clicks while locked.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
	public class ButtonSelectModeUI : BaseButtonUI
	{
		public GameObject selectGo;

		public GameObject outlineGo;

		public GameObject lockGo;

		public Text lbText;

		public void Select(bool isSelect)
		{
			this.selectGo.SetActive(isSelect);
			this.outlineGo.SetActive(isSelect);
			if (isSelect)
			{
				this.lockGo.SetActive(false);
			}
		}

		/// <summary>
		/// Clears the selection, greys the label when locked, and re-enables btn if it is set, so
		/// only TournamentLock leaves the button non-interactable.
		/// </summary>
		public void Lock(bool isLock)
		{
			this.selectGo.SetActive(false);
			this.outlineGo.SetActive(false);
			this.lockGo.SetActive(isLock);
			if (this.btn != null)
			{
				this.btn.interactable = true;
			}
			this.lbText.color = ((!isLock) ? Color.white : Color.gray);
		}

		public void TournamentLock(bool isLock)
		{
			this.Lock(isLock);
			if (isLock)
			{
				if (this.btn == null)
				{
					// btn is looked up lazily from this object's Button when unset.
					this.btn = base.gameObject.GetComponent<Button>();
				}
				if (this.btn != null)
				{
					this.btn.interactable = false;
				}
			}
			else
			{
				if (this.btn == null)
				{
					this.btn = base.gameObject.GetComponent<Button>();
				}
				if (this.btn != null)
				{
					this.btn.interactable = true;
				}
			}
		}
	}
}
