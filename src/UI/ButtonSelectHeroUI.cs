/*
 * A selection slot that mirrors a chosen ButtonHeroUI's sprite and level and links both ways with
 * it through btnSelected; clicking the slot deselects it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
	public class ButtonSelectHeroUI : BaseButtonUI
	{
		public Image img;

		public Text lbLevel;

		public GameObject border;

		[HideInInspector]
		public ButtonHeroUI btnHero;

		public override void OnClickBtn()
		{
			base.OnClickBtn();
			this.Deselect();
		}

		public void Select(ButtonHeroUI btnHero)
		{
			this.btnHero = btnHero;
			this.img.sprite = btnHero.img.sprite;
			this.lbLevel.text = btnHero.lbLevel.text;
			base.gameObject.SetActive(true);
			btnHero.checkGo.SetActive(true);
			btnHero.btnSelected = this;
			this.border.SetActive(true);
		}

		/// <summary>
		/// Needs a hero set by Select, since btnHero is used without a null check; it clears both
		/// links and hides the slot.
		/// </summary>
		public void Deselect()
		{
			this.btnHero.checkGo.SetActive(false);
			this.btnHero.btnSelected = null;
			this.btnHero = null;
			base.gameObject.SetActive(false);
			this.border.SetActive(false);
		}
	}
}
