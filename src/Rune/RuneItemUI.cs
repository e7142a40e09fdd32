/*
 * A rune slot button. It shows the rune icon, a star fill bar, a "+level" badge and a check mark,
 * and reports clicks to the stored callback with the rune and slot index. A null rune draws an
 * empty slot, and ReloadData redraws the same rune, callback and index.
 */
using Data;
using LocalData;
using UnityEngine;
using UnityEngine.UI;

namespace Rune
{
	public class RuneItemUI : BaseButtonUI
	{
		public Image	   img;
		public Image	   imgStar;
		public Text		   enhanceLb;
		public GameObject  checkGo;

		protected int	   dataIndex;
		private RuneItem   data;
		System.Action<RuneItem, int> OnClick;

		internal virtual void SetData(RuneItem runeItem, System.Action<RuneItem, int> OnClick, int dataIndex)
		{
			this.data		= runeItem;
			this.dataIndex	= dataIndex;
			this.OnClick	= OnClick;
			if (runeItem == null)
			{
				img.gameObject.SetActive(false);
				imgStar.fillAmount = 0;
				if (enhanceLb != null)
				{
					enhanceLb.text = "";
					// The badge's parent object is hidden along with the label.
					enhanceLb.transform.parent.gameObject.SetActive(false);
				}
			}
			else
			{
				int   id                   = runeItem.Id;
				int   star                 = runeItem.Star;
				int   maxStar              = BaseData.Instance.config.RuneMaxStar;
				// For example, star 2 with a max of 4 gives 3/5 = 0.6; star equal to max gives a
				// full bar.
				float ratio                = (float)(star + 1) / (float)(maxStar + 1);

				img.gameObject.SetActive(true);
				img.sprite = BaseData.Instance.GetImageFromResources(Constant.ImagePath.RuneIcon(id, star), true);
				imgStar.fillAmount = ratio;

				if (enhanceLb != null)
				{
					enhanceLb.text				= "+" + this.data.Level;
					// The badge shows only for level 1 and up.
					enhanceLb.transform.parent.gameObject.SetActive(data.Level > 0);
				}
			}
		}

		public RuneItem GetData()
        {
			return data;
        }

		public void SetActiveCheck(bool isActive)
		{
			if (checkGo == null)
				return;

			checkGo.SetActive(isActive);
		}

		#region button
		public override void OnClickBtn()
		{
			base.OnClickBtn();

			// The check mark is turned on locally; other slots are cleared only if a listener such
			// as RuneHeroContent resets them.
			if (checkGo)
				checkGo.SetActive(true);

			if (this.OnClick != null)
			{
				// For an empty slot, data is null.
				this.OnClick(this.data, this.dataIndex);
			}
		}
		#endregion

        internal void ReloadData()
		{
			SetData(data, OnClick, dataIndex);
        }
    }
}
