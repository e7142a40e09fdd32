/*
 * Star-spending upgrade screen. The cells found under contentUpgrade are treated as a grid of
 * MaxNumberUpgrade rows by MaxLevelUpgrade columns. SetData fills every cell and selects cell 0.
 * Picking a cell fills the detail panel and enables Upgrade only for the row's next level when it
 * is affordable. Upgrade spends stars, raises the level, refreshes the cells and saves; Reset sets
 * every level to 0. On disable, the hero cache is updated and upgrades are applied.
 */
using UnityEngine;
using System.Collections.Generic;
using Data;
using UnityEngine.UI;

namespace UI{
	public class UpgradeScene : SSController {
		public GameObject contentUpgrade;
		public GameObject contentInfo;
		public ToggleGroup toggleGroup;
		public Image img;
		public Image imgCheck;
		public Text lbStar;
		public Text lbName;
		public Text lbDetails;
		public Text lbNumberStar;
		public Button btnUpgrade;
		public Button btnReset;
		public Material matGray;

		List<UpgradeItemUI> listUpgrade;
		List<UpgradeInfoItemUI> listUpgradeInfo;
		int index;
		int countClick;
		bool isRefreshData;
		/// <summary>
		/// -1 means no star count has been recorded yet. The first OnEnable only records it; later
		/// enables rebuild when StarUpgrade changed, for example from 5 to 7.
		/// </summary>
		int star = -1;
		void OnDestroy(){
			EventManager.OnRestoreData -= HandleOnRestoreData;
		}

		void HandleOnRestoreData ()
		{
			isRefreshData = true;
		}

		public override void Start ()
		{
			base.Start ();
			// Removing before adding keeps a single subscription when OnEnable calls Start again
			// after a data restore.
			EventManager.OnRestoreData -= HandleOnRestoreData;
			EventManager.OnRestoreData += HandleOnRestoreData;
			GlobalFunction.SetStateButton(btnReset,true);
		}

		public override void OnShow ()
		{
			base.OnShow ();
			SetData ();
		}

		public override void OnEnable ()
		{
			base.OnEnable ();
			// Set by the restore event, so the next enable reruns Start.
			if(isRefreshData){
				isRefreshData = false;
				Start();
			}
			countClick = 0;
			int currentStar = BaseUser.Instance.MoneyData.StarUpgrade;
			if(star != currentStar){
				if(star >= 0)
					SetData();
				star = currentStar;
			}
		}

		public override void OnDisable ()
		{
			base.OnDisable ();
			BaseData.Instance.UpdateCacheHero(-1);
			UpgradeManager.Instance.CanReadTowerData = true;
			UpgradeManager.Instance.ApplyUpgrade();
		}
		#region events
		public void OnCLickBtnUpgrade(){
			// Uses the row stored by OnClickUpgradeItem. The cost is the star price at the current
			// level: at Level 2, GetStarFromIndex(2) is subtracted and Level becomes 3.
			Upgrade upgrade = BaseUser.Instance.InfoData.Upgrades[index];
			LocalData.UpgradeItemData data = BaseData.Instance.GetLocalData<LocalData.UpgradeItemData>(LocalDataType.UpgradeStar,index);
			BaseUser.Instance.MoneyData.StarUpgrade -= data.GetStarFromIndex(upgrade.Level);
			upgrade.Level ++;
			UpdateData();
			BaseUser.Instance.InfoData.SaveData();
			BaseUser.Instance.MoneyData.SaveData();
			countClick ++;
		}

		public void OnClickBtnReset(){
			List<Upgrade> list = BaseUser.Instance.InfoData.Upgrades;
			for (int i = 0; i < list.Count; i++) {
				list[i].Level = 0;
			}
			BaseUser.Instance.MoneyData.RefreshData();
			BaseUser.Instance.InfoData.SaveData();
			BaseUser.Instance.MoneyData.SaveData();
			GlobalFunction.SetStateButton(btnReset,false);
			SetData();
			countClick ++;
		}
		#endregion

		public void Select(int index){
			listUpgrade[index].Select();
		}
		void SetData(){
			UpdateShowStar();
			GlobalFunction.SetStateButton(btnUpgrade,false);
			// The cell lists are built once, on the first SetData, in child order. The upgrade
			// cells are not bounds-checked, so contentUpgrade needs at least maxItem*maxLevel of
			// them.
			if(listUpgrade == null || listUpgradeInfo == null){
				listUpgrade = new List<UpgradeItemUI>();
				listUpgradeInfo = new List<UpgradeInfoItemUI>();
				contentUpgrade.GetComponentsInChildren<UpgradeItemUI>(listUpgrade);
				contentInfo.GetComponentsInChildren<UpgradeInfoItemUI>(listUpgradeInfo);
			}
			int maxLevel = Data.BaseData.Instance.configUpgrade.MaxLevelUpgrade;
			int maxItem = Data.BaseData.Instance.configUpgrade.MaxNumberUpgrade;
			for (int i = 0; i < maxItem; i++) {
				LocalData.UpgradeItemData data = BaseData.Instance.GetLocalData<LocalData.UpgradeItemData>(LocalDataType.UpgradeStar,i);
				if(data != null){
					if(i < listUpgradeInfo.Count){
						listUpgradeInfo[i].SetData(data);
					}
					for (int j = 0; j < maxLevel; j++) {
						int level = Data.BaseUser.Instance.InfoData.Upgrades[i].Level;
						// Cell index is i*maxLevel + j, so each row's cell block is as wide as
						// maxLevel. Example: with maxLevel 4, row 1 level 2 is cell 6.
						listUpgrade[i*maxLevel + j].SetData(i,j,level,data.GetDataFromIndex(j),OnClickUpgradeItem,toggleGroup);
					}
				}
			}
			// Switching cell 0 on fires its callback, which fills the detail panel.
			Select(0);
		}

		/// <summary>
		/// Refreshes only slots 0 through the row's current level, because an upgrade changes just
		/// the bought slot and the new next one. Shows the check mark, disables Upgrade and enables
		/// Reset.
		/// </summary>
		void UpdateData(){
			UpdateShowStar();
			//select
			imgCheck.gameObject.SetActive(true);

			GlobalFunction.SetStateButton(btnUpgrade,false);
			GlobalFunction.SetStateButton(btnReset,true);

			int maxLevel = Data.BaseData.Instance.configUpgrade.MaxLevelUpgrade;
			int maxItem = Data.BaseData.Instance.configUpgrade.MaxNumberUpgrade;
			for (int i = 0; i < maxItem; i++) {
				LocalData.UpgradeItemData data = BaseData.Instance.GetLocalData<LocalData.UpgradeItemData>(LocalDataType.UpgradeStar,i);
				if(data !=null){
					int level = Data.BaseUser.Instance.InfoData.Upgrades[i].Level;
					for (int j = 0; j < maxLevel; j++) {
						if(j <= level)
							listUpgrade[i*maxLevel+j].SetData(i,j,level,data.GetDataFromIndex(j),OnClickUpgradeItem,toggleGroup);
					}
				}
			}
		}

		void UpdateShowStar(){
			// Shown as "StarUpgrade / Star".
			lbNumberStar.text = BaseUser.Instance.MoneyData.StarUpgrade.ToString()+" / "+BaseUser.Instance.MoneyData.Star.ToString();
		}
		void OnClickUpgradeItem(int index, int indexItem, Sprite sprite){
			int maxItem = Data.BaseData.Instance.configUpgrade.MaxNumberUpgrade;
			this.index = index;
			Data.Upgrade upgrade = BaseUser.Instance.InfoData.Upgrades[index];
			LocalData.UpgradeItemData data = Data.BaseData.Instance.GetLocalData<LocalData.UpgradeItemData>(LocalDataType.UpgradeStar,index);
			LocalData.UpgradeItemData.UpgradeData dataChosed = null;
			if(data != null){
				dataChosed = data.GetDataFromIndex(indexItem);
				img.sprite = sprite;
				lbStar.text = dataChosed.Star.ToString();
			}
			// Localization keys are built from row and slot, for example
			// "gameplay/upgrade_name_1_2".
			lbName.text = GlobalFunction.GetText("gameplay/upgrade_name_"+index.ToString()+"_"+indexItem.ToString());
			lbDetails.text = GlobalFunction.GetText("gameplay/upgrade_description_"+index.ToString()+"_"+indexItem.ToString());
			// Three cases: a bought slot shows the check mark; the next slot, if affordable,
			// enables Upgrade; any other slot is greyed and Upgrade stays off. Greying also
			// happens when the row has no local data.
			if(indexItem < upgrade.Level){
				img.material = null;
				imgCheck.gameObject.SetActive(true);
				GlobalFunction.SetStateButton(btnUpgrade,false);
			}else{
				imgCheck.gameObject.SetActive(false);
				if(dataChosed != null && dataChosed.Star <= BaseUser.Instance.MoneyData.StarUpgrade && indexItem == upgrade.Level){
					img.material = null;
					GlobalFunction.SetStateButton(btnUpgrade,true);
				}else{
					img.material = matGray;
					GlobalFunction.SetStateButton(btnUpgrade,false);
				}
			}
		}
	}
}
