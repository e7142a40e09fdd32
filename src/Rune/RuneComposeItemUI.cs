/*
 * Shows one rune slot on the compose screen. A given rune appears in full colour with its check
 * mark; otherwise the placeholder stored by SetTempData appears in gray. With neither, the icon is
 * hidden and the star bar is empty.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Rune {
	/// <summary>
	/// Helper UI each rune
	/// </summary>
	public class RuneComposeItemUI : RuneItemUI {
		public Material grayMaterial;
		private Data.RuneItem data;
		public void SetTempData(Data.RuneItem data) {
			this.data = data;
		}

		internal override void SetData(Data.RuneItem runeItem, Action<Data.RuneItem, int> OnClick, int dataIndex) {
			base.SetData(runeItem, OnClick, dataIndex);
			img.gameObject.SetActive(true);
			if (runeItem != null) {
				if(checkGo){
					checkGo.SetActive(true);
				}
				img.material = imgStar.material = null;
				SetItemData(runeItem);
			} else {
				if(checkGo){
					checkGo.SetActive(false);
				}
				img.material = imgStar.material = grayMaterial;
				SetItemData(data);
			}
		}

		private void SetItemData(Data.RuneItem data) {
			if (data != null) {
				int id = data.Id;
				int star = data.Star;
				int maxStar = Singleton<Data.BaseData>.Instance.config.RuneMaxStar;
				// Example: star 2 with a maximum star of 5 gives 3/6 = 0.5 fill.
				float ratio = (float)(star + 1) / (float)(maxStar + 1);
				imgStar.fillAmount = ratio;
				img.sprite = Singleton<Data.BaseData>.Instance.GetImageFromResources(Constant.ImagePath.RuneIcon(id, star), true);
				enhanceLb.enabled = true;
				img.enabled = true;
			} else {
				enhanceLb.enabled = false;
				img.enabled = false;
				imgStar.fillAmount = 0;
			}

		}
	}
}
