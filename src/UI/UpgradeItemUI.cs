/*
 * One toggle cell in the upgrade grid, for upgrade row index and level slot indexItem. SetData
 * shows the cell as bought, next and affordable, or greyed out. When the toggle turns on, it plays
 * its animation and reports row, slot and sprite to the callback. Select forces the toggle on
 * while animation and sound are suppressed.
 */
using UnityEngine;
using Data;
using UnityEngine.UI;
using System;
namespace UI{
	public class UpgradeItemUI : BaseToggleUI {
		public Image starGo;
		public Image imgStar;
		public Text lbStar;
		public Image img;
		public new Animation animation;
		public GameObject unlockGo;
		public Material matGray;

		private Action<int,int,Sprite> callback;
		private int indexItem;
		private int index;

		public void SetData(int index,int indexItem,int level, LocalData.UpgradeItemData.UpgradeData data, Action<int,int,Sprite> callback,ToggleGroup group){
			this.callback = callback;
			this.index = index;
			this.indexItem = indexItem;
			toggle.group = group;
			lbStar.text = data.Star.ToString();
			int starUpgrade = Data.BaseUser.Instance.MoneyData.StarUpgrade;
			// With level 2, slots 0 and 1 show as bought. Slot 2 is in full color only if its star
			// cost is at most StarUpgrade, and slot 3 and above are grey.
			if(indexItem < level){
				starGo.gameObject.SetActive(false);
				unlockGo.SetActive(true);
				this.img.material = null;
			}else{
				starGo.gameObject.SetActive(true);
				unlockGo.SetActive(false);
				if(data.Star <= starUpgrade && indexItem == level){
					starGo.material = this.imgStar.material = lbStar.material = this.img.material = null;
				}else{
					// In the grey branch lbStar keeps whatever material it already had.
					starGo.material = this.imgStar.material = this.img.material = matGray;
				}
			}
		}

		public override void OnValueChanged (bool isOn)
		{
			base.OnValueChanged (isOn);
			if(isOn){
				animation.Play();
				// callback comes from SetData, so SetData must run before the toggle can be
				// switched on.
				callback(index,indexItem,img.sprite);
			}
		}

		public override void Select ()
		{
			bool isAnimation = IsAnimation;
			bool isSound = IsSound;
			IsAnimation = false;
			IsSound = false;
			// Turning the toggle off first makes the following isOn = true a real change, so
			// OnValueChanged fires even if the cell was already selected. The saved flags are
			// restored afterwards.
			if(toggle.isOn)
				toggle.isOn = false;
			toggle.isOn = true;
			IsAnimation = isAnimation;
			IsSound = isSound;
		}
	}
}
