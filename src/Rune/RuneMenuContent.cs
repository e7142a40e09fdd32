/*
 * Shows one selected rune in a detail panel and runs the actions on it. SetData fills the name,
 * stat and set-bonus text from the rune's local config, then enables or hides each action button
 * by the rune's state; a HeroId below zero means the rune is in the bag, zero or more means a hero
 * wears it. Button presses arrive as RuneCallbackType indexes: compose, enhance and exit just pass
 * the rune to the callback, while sell, equip and unequip first confirm through popups, change and
 * save the user's rune data, and then report through the callback.
 */
using Data;
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Rune
{
	public class RuneMenuContent : RuneContentUI
	{
		public Text nameRuneLb;
		public Text valueLb;
		public Text requireBonusLb;
		public RuneItemUI itemUI;
		/// <summary>
		/// Indexed by RuneCallbackType values, so the array order must match the enum.
		/// </summary>
		public Button[] buttons;
		public GameObject equipSlotGo;
		#region CONDITION
		/// <summary>
		/// The hero that equip and unequip act on; set it before those actions are used.
		/// </summary>
		public void SetHeroId(int heroId)
		{
			this.heroId = heroId;
		}
		#endregion //CONDITION
		
		#region METHOD
		/// <summary>
		/// Show info
		/// </summary>
		public override void SetData(RuneItem data, Action<RuneCallbackType, RuneItem> callback)
		{
			// Hides the slot picker in case it was open for an earlier rune; with null data the
			// labels keep their previous text.
			base.SetData(data, callback);
			equipSlotGo.SetActive(false);
			if (data == null)
				return;
			var dataConfig = BaseData.Instance.GetLocalData<LocalData.RuneItemData>(LocalDataType.RuneItem, data.Id);
			if (dataConfig != null)
			{
				var value = dataConfig.GetValue(data.Star, data.Level);
				var chance = dataConfig.BonusChance;
				nameRuneLb.text = "<color=lime>+" + data.Level + "</color> " + dataConfig.MyName;
				valueLb.text = RuneScene.GetDetails(dataConfig.RuneType, dataConfig.IsRatio, value);
				requireBonusLb.text = GlobalFunction.GetTextFormat("gameplay/setof_name", dataConfig.NumberBonus);
				requireBonusLb.text += ": " + RuneScene.GetDetailsSet(dataConfig.RuneType, chance);
				var count = BaseUser.Instance.AssetsoryData.RuneData.GetNumberOfSet(data);
				var color = requireBonusLb.color;
				// Set text is fully opaque once GetNumberOfSet reaches NumberBonus, half
				// otherwise: with NumberBonus 2 and a count of 1 it shows at 0.5.
				color.a = count >= dataConfig.NumberBonus ? 1 : 0.5f;
				requireBonusLb.color = color;
			}
			// The preview slot gets no click handler.
			itemUI.SetData(data, null, -1);
			SetStateBtn(data);
		}
		/// <summary>
		///type = btn index (RuneCallbackType)
		/// </summary>
		public void OnClickBtn(int type)
		{
			// Values outside the listed types do nothing.
			var callbackType = (RuneCallbackType)type;
			if (callbackType == RuneCallbackType.Compose)
				OnClickCompose();
			else if (callbackType == RuneCallbackType.Enhance)
				OnClickEnhance();
			else if (callbackType == RuneCallbackType.Sell)
				OnClickSell();
			else if (callbackType == RuneCallbackType.Equip)
				OnClickEquip();
			else if (callbackType == RuneCallbackType.UnEquip)
				OnClickUnEquip();
			else if (callbackType == RuneCallbackType.Exit)
				OnClickExit();
		}
		/// <summary>
		/// Close Scene
		/// </summary>
		void OnClickExit()
		{
			callback?.Invoke(RuneCallbackType.Exit, data);
		}
		/// <summary>
		/// Hợp thành
		/// </summary>
		void OnClickCompose()
		{
			callback?.Invoke(RuneCallbackType.Compose, data);
		}
		/// <summary>
		/// Cường hóa
		/// </summary>
		void OnClickEnhance()
		{
			callback?.Invoke(RuneCallbackType.Enhance, data);
		}
		/// <summary>
		/// Bán
		/// </summary>
		void OnClickSell()
		{
			if (CheckCanSellItem(data))
			{
				SellItem(data);
			}
		}
		/// <summary>
		/// Tháo trang bị
		/// </summary>
		void OnClickUnEquip()
		{
			// Only worn runes reach UnEquipItem.
			if (CheckCanUnEquip(data))
			{
				UnEquipItem(data);
			}
		}
		/// <summary>
		/// Trang bị
		/// </summary>
		void OnClickEquip()
		{
			// Equipping takes two steps: this opens the slot picker, and the chosen slot arrives
			// through OnClickSlotEquip.
			if (CheckCanEquip(data))
			{
				ShowSelectSlotEquip();
			}
		}
		/// <summary>
		/// Set trạng thái btn
		/// </summary>
		/// <param name="data"></param>
		void SetStateBtn(RuneItem data)
		{
			if (data == null)
			{
				for (int i = 0; i < buttons.Length; i++)
				{
					GlobalFunction.SetStateButton(buttons[i], false);
				}
			}
			
			// Compose, enhance and sell change button state; equip and unequip are shown or hidden
			// instead.
			var index = (int)RuneCallbackType.Compose;
			GlobalFunction.SetStateButton(buttons[index], CheckCanCompose(data));
			
			index = (int)RuneCallbackType.Enhance;
			GlobalFunction.SetStateButton(buttons[index], CheckCanEnhance(data));
			
			index = (int)RuneCallbackType.Sell;
			GlobalFunction.SetStateButton(buttons[index], CheckCanSellItem(data));
			
			index = (int)RuneCallbackType.Equip;
			// For a non-null rune exactly one of equip and unequip is visible, because their
			// HeroId checks are complements.
			buttons[index].gameObject.SetActive(CheckCanEquip(data));
			
			index = (int)RuneCallbackType.UnEquip;
			buttons[index].gameObject.SetActive(CheckCanUnEquip(data));
		}


		#region SELL ITEM
		/// <summary>
		/// Bán vật phẩm
		/// </summary>
		/// <param name="data"></param>
		void SellItem(RuneItem data)
		{
			if (data == null)
				return;
			var config = BaseData.Instance.GetLocalData<LocalData.RuneItemData>(LocalDataType.RuneItem, data.Id);
			// The popup shows the reward for the rune's star and level; it is granted only when
			// the player confirms.
			var gifts = config.GetSellReward(data.Star, data.Level);
			GlobalFunction.ShowRequireBuyItemPopup(GlobalFunction.GetText("worldmap/sell_details"), gifts,
			result =>
			{
				// Data first, then the callback, so listeners that reload see the rune removed and
				// the reward added.
				UpdateSellData(result, data, gifts);
				UpdateSellUI(result, data, gifts);
			});
		}
		/// <summary>
		/// Kiểm tra điều kiện bán
		/// </summary>
		/// <param name="data"></param>
		/// <returns></returns>
		bool CheckCanSellItem(RuneItem data)
		{
			if (data == null)
				return false;
			// Only runes in the bag can be sold.
			if (data.HeroId < 0)
				return true;
			return false;
		}
		/// <summary>
		/// Update UI
		/// </summary>
		void UpdateSellUI(bool result, RuneItem data, RewardItemData gifts)
		{
			if (result)
				callback?.Invoke(RuneCallbackType.Sell, data);
		}
		/// <summary>
		/// Update dữ liệu
		/// </summary>
		void UpdateSellData(bool result, RuneItem data, RewardItemData gifts)
		{
			if (result)
			{
				BaseUser.Instance.InfoData.AddData(gifts, true);
				var runeData = BaseUser.Instance.AssetsoryData.RuneData;
				runeData.RemoveRune(data);
				BaseUser.Instance.AssetsoryData.SaveData();
			}
		}
		#endregion SELL ITEM
		
		#region EQUIP ITEM
		/// <summary>
		/// Negative indexes just close the picker. An occupied slot needs a confirmation before the
		/// new rune goes in, and the picker is closed before that popup shows.
		/// </summary>
		public void OnClickSlotEquip(int slotIndex)
		{
			if (slotIndex >= 0)
			{
				equipSlotGo.SetActive(false);
				bool isExistsRuneEquip = CheckExistsRuneEquip(heroId, slotIndex);
				if (!isExistsRuneEquip)
				{
					EquipItem(data, slotIndex);
				}
				else
				{
					GlobalFunction.ShowRequirePopup(GlobalFunction.GetText("worldmap/rune_slot_insert"), result =>
					{
						if (result)
						{
							EquipItem(data, slotIndex);
						}
					});
				}
			}
			equipSlotGo.SetActive(false);
		}
		/// <summary>
		/// Asks the rune data whether this hero already has a rune in slotIndex.
		/// </summary>
		bool CheckExistsRuneEquip(int heroId, int slotIndex)
		{
			var runeData = BaseUser.Instance.AssetsoryData.RuneData;
			return runeData.CheckExistsRuneEquip(heroId, slotIndex);
		}
		void ShowSelectSlotEquip()
		{
			equipSlotGo.SetActive(true);
		}
		/// <summary>
		/// Trang bị
		/// </summary>
		void EquipItem(RuneItem data, int slotIndex)
		{
			// Saves first so the callback's listeners read the new state.
			UpdateEquipData(data, slotIndex);
			UpdateEquipUI(data, slotIndex);
		}
		/// <summary>
		/// Update Dữ liệu
		/// </summary>
		void UpdateEquipData(RuneItem data, int slotIndex)
		{
			var runeData = BaseUser.Instance.AssetsoryData.RuneData;
			runeData.EquipRune(data, heroId, slotIndex);
			BaseUser.Instance.AssetsoryData.SaveData();
		}
		
		/// <summary>
		/// Update UI
		/// </summary>
		void UpdateEquipUI(RuneItem data, int slotIndex)
    	{
			callback?.Invoke(RuneCallbackType.UnEquip, data);
		}
		/// <summary>
		/// Kiểm tra điều kiện trang bị
		/// </summary>
		/// <param name="data"></param>
		/// <returns></returns>
		bool CheckCanEquip(RuneItem data)
		{
			if (data == null)
				return false;
			if (data.HeroId < 0)
				return true;

			return false;
		}
		#endregion EQUIP ITEM

		#region UNEQUIP ITEM
		/// <summary>
		/// Tháo trang bị
		/// </summary>
		void UnEquipItem(RuneItem data)
		{
			// When CheckLimitNumber(1) returns false, unequipping needs the item from
			// GetUnEquipRequireItem for the rune's star: after confirmation it is checked against
			// the player's money, and if it can't be bought a second popup offers the shop. When
			// it returns true, the bag expansion dialog opens and nothing is unequipped.
			if (data == null)
				return;
			var runeData = BaseUser.Instance.AssetsoryData.RuneData;
			if(!runeData.CheckLimitNumber(1))
			{
				var config = BaseData.Instance.GetLocalData<LocalData.RuneItemData>(LocalDataType.RuneItem, data.Id);
				var unEquipItem = config.GetUnEquipRequireItem(data.Star);
				GlobalFunction.ShowRequireBuyItemPopup(GlobalFunction.GetText("worldmap/rune_require_unequip"), unEquipItem,
				result =>
				{
					if (result)
					{
						if (CheckCanBuyUnEquip(unEquipItem))
						{
							UpdateUnEquipData(data, unEquipItem, heroId, result);
							UpdateUnEquipUI(data, heroId, result);
						}
						else
						{
							GlobalFunction.ShowRequirePopup(GlobalFunction.GetText("worldmap/require_buy_crystal"), resultBuyCrystal =>
							{
								if(resultBuyCrystal)
								{
									GlobalFunction.GoToShop();
								}
							});
						}
					}
				});
			}
			else
			{
				RuneScene.ExpandRuneBag(null, false, 0);
			}
		}
		/// <summary>
		/// Kiểm tra điều kiện tháo
		/// </summary>
		/// <param name="data"></param>
		/// <returns></returns>
		bool CheckCanUnEquip(RuneItem data)
		{
			if (data == null)
				return false;
			if (data.HeroId >= 0)
				return true;
			return false;
		}
		/// <summary>
		/// Kiểm tra điều kiện tháo
		/// </summary>
		/// <param name="data"></param>
		/// <returns></returns>
		bool CheckCanBuyUnEquip(BaseItem data)
		{
			if (data == null)
				return false;
			return BaseUser.Instance.MoneyData.CheckCanBuyItem(data);
		}
		/// <summary>
		/// Update dữ liệu
		/// </summary>
		void UpdateUnEquipData(RuneItem data, RewardItem unEquipItem, int heroId, bool isSuccess)
		{
			// Nothing changes unless isSuccess is true.
			if (isSuccess)
			{
				var runeData = BaseUser.Instance.AssetsoryData.RuneData;
				runeData.UnEquipRune(data, heroId);
				BaseUser.Instance.AssetsoryData.SaveData();
				BaseUser.Instance.InfoData.AddData(unEquipItem, true, true);
			}
		}
		/// <summary>
		/// Update UI
		/// </summary>
		void UpdateUnEquipUI(RuneItem data, int heroId, bool isSuccess)
    	{
			if (isSuccess)
				callback?.Invoke(RuneCallbackType.Equip, data);
		}
		#endregion UNEQUIP ITEM

		#region COMPOSE

		/// <summary>
		/// Kiểm tra điều kiện hợp thành
		/// </summary>
		/// <param name="data"></param>
		/// <returns></returns>
		bool CheckCanCompose(RuneItem data)
		{
			// With RuneMaxStar 5 a 4-star rune can compose and a 5-star cannot.
			if (data == null)
				return false;
			var maxStar = BaseData.Instance.config.RuneMaxStar;
			return data.Star < maxStar;
		}
		/// <summary>
		/// Kiểm tra điều kiện
		/// </summary>
		/// <param name="data"></param>
		/// <returns></returns>
		bool CheckCanEnhance(RuneItem data)
		{
			// Same rule for level against RuneMaxLevelEnhance.
			if (data == null)
				return false;
			var maxLevel = BaseData.Instance.config.RuneMaxLevelEnhance;
			return data.Level < maxLevel;
		}
		#endregion COMPOSE
		#endregion //METHOD

	}
}
