/*
 * Runs the rune compose screen. It shows the ingredient runes found for the selected rune,
 * previews the result one star higher, and on confirm writes the saved rune data and plays the
 * compose animation. SetData fills the ingredient slots, the result preview, the price and the
 * idle animation. OnClickComposeBtn checks count and cost, updates the data, then UpdateComposeUI
 * reports ComposeComplete to the controller and plays the Spine animation. The first Spine event
 * hides the loading overlay, and the set_data_compose event fills the result slot.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;
using Spine;
using AnimationState = Spine.AnimationState;

namespace Rune {
	public class RuneComposeContent : RuneContentUI {

		public Text detailsLb;
		public Text nameLb;
		public Text composePriceLb;
		public Image composeImg;

		public Button button;

		public RuneComposeItemUI RuneComposeItemUI;
		public List<RuneComposeItemUI> items;
		public AudioClip s_compose_star;

		public SkeletonGraphic skeletonAnimation;

		/// <summary>
		/// Ingredients from the user's rune data for the current rune. When null, the button stays
		/// disabled and CheckCanCompose returns false.
		/// </summary>
		private List<Data.RuneItem> listCompose;

		/// <summary>
		/// Rebuilt on each SetData and passed to both ComposeRune and the ComposeComplete callback.
		/// </summary>
		private Data.RuneItem resultCompose;

		/// <summary>
		/// Cost for the result's star, read from the rune's local data.
		/// </summary>
		private RewardItemData spentItem;

		private void OnDisable() {
			// Clearing track 0 makes a reopened panel start from its idle animation, not a
			// half-played compose.
			ClearAnimation(skeletonAnimation);
			skeletonAnimation.enabled = false;
		}

		public override void SetData(Data.RuneItem data, Action<RuneCallbackType, Data.RuneItem> callback) {
			base.SetData(data, callback);

			// The base call still stores a null rune, so the exit callback later receives null.
			if (data == null) {
				return;
			}

			int maxComposeStar = Singleton<Data.BaseData>.Instance.config.RuneMaxNumberCompose;
			int runeMaxStar = Singleton<Data.BaseData>.Instance.config.RuneMaxStar;

			detailsLb.text = GlobalFunction.GetTextFormat("worldmap/rune_compose_details", maxComposeStar);
			nameLb.text = "<color=lime>+" + data.Level.ToString() + "</color> " + GlobalFunction.GetText("worldmap/runename_" + data.Id.ToString());

			Data.RuneData a_runeData = Data.BaseUser.Instance.AssetsoryData.RuneData;
			this.listCompose = a_runeData.GetListCompose(data);

			if (listCompose != null) {
				this.SetStateBtn(listCompose.Count);
				// Example with 2 ingredients and 5 slots: slots 0–1 show those runes, and slots
				// 2–4 show the selected rune as a gray placeholder.
				for (int i = 0; i < items.Count; i++) {
					if (i < listCompose.Count) {
						items[i].SetData(listCompose[i], null, i);
					} else {
						items[i].SetTempData(data);
						items[i].SetData(null, null, -1);
					}
				}
			} else {
				this.SetStateBtn(0);
			}

			// Example with RuneMaxStar 5: star 2 becomes 3, and star 5 stays 5. The level starts
			// again at 0.
			resultCompose = new Data.RuneItem {
				Id = data.Id,
				Level = 0,
				Type = data.Type,
				Quantity = data.Quantity,
				Star = Mathf.Clamp(data.Star + 1, 0, runeMaxStar),
				HeroId = data.HeroId,
				SlotIndex = data.SlotIndex
			};

			// The preview stays gray until the ingredient count reaches RuneMaxNumberCompose, then
			// shows in full colour.
			if (listCompose == null || listCompose.Count < maxComposeStar) {
				this.RuneComposeItemUI.SetTempData(resultCompose);
				this.RuneComposeItemUI.SetData(null, null, -1);
			} else {
				this.RuneComposeItemUI.SetData(resultCompose, null, -1);
			}

			LocalData.RuneItemData a_localData = Singleton<Data.BaseData>.Instance.GetLocalData<LocalData.RuneItemData>(Data.LocalDataType.RuneItem, resultCompose.Id);
			if (a_localData != null) {
				spentItem = a_localData.GetComposeSpentItem(resultCompose.Star);
				if (spentItem != null) {
					// The label shows the magnitude of the quantity; the same item is later passed
					// unchanged to InfoData.AddData.
					composePriceLb.text = Mathf.Abs(spentItem.Quantity).ToString();
					composeImg.sprite = GlobalFunction.GetIcon(spentItem.ItemType, spentItem.Id);

				}
			}
			this.UpdateBeforeComposeUI(listCompose);
		}

		#region Event Handler
		public void OnClickExitBtn() {
			if (callback != null) {
				callback(RuneCallbackType.Menu, data);
			}
		}

		public void OnClickComposeBtn() {
			// Data is written before the UI update, so the ComposeComplete callback reloads the
			// lists with the new rune already saved.
			if (CheckCanCompose(listCompose, spentItem)) {
				bool isSuccess = RandomComposeResult();
				UpdateComposeData(isSuccess);
				UpdateComposeUI(resultCompose, isSuccess);
			}
		}
		#endregion

		#region Logic Compose Rune.

		/// <summary>
		/// Random tỉ lệ compose rune
		/// </summary>
		/// <returns></returns>
		private bool RandomComposeResult() {
			bool isSuccess = true;

			return isSuccess;
		}

		/// <summary>
		/// Check number runes and Gold
		/// </summary>
		/// <param name="listItem"></param>
		/// <param name="spentItem"></param>
		/// <returns></returns>
		private bool CheckCanCompose(List<Data.RuneItem> listItem, RewardItemData spentItem) {
			bool isCanCompose = true;

			// Check number runes
			int maxComposeStar = Singleton<Data.BaseData>.Instance.config.RuneMaxNumberCompose;
			// Needs at least RuneMaxNumberCompose ingredients.
			isCanCompose = isCanCompose && (listCompose != null && listCompose.Count >= maxComposeStar);

			if (spentItem != null && isCanCompose) {
				// If the user can't afford it, a popup offers the shop. A null spentItem also ends
				// in false through the else branch.
				if (!Data.BaseUser.Instance.MoneyData.CheckCanBuyItem(spentItem, false)) {
					isCanCompose = false;
					GlobalFunction.ShowRequirePopup(GlobalFunction.GetText("worldmap/require_buy_crystal"), (result) => {
						if (result) {
							GlobalFunction.GoToShop();
						}
					});
				}
			} else {
				isCanCompose = false;
			}
			return isCanCompose;
		}

		private void UpdateComposeUI(Data.RuneItem resultCompose, bool isSuccess) {
			SoundManager.Instance.PlaySound(s_compose_star);
			// The button stays disabled until SetData runs again; HandleEvent hides the loading
			// overlay.
			GlobalFunction.SetStateButton(button, false);
			SSSceneManager.Instance.ShowLoading();

			if (isSuccess == true) {
				if (callback != null) {
					callback(RuneCallbackType.ComposeComplete, resultCompose);
				}

				// Makes the next UpdateBeforeComposeUI queue its idle animation behind this one
				// instead of cutting it off.
				this.SetUpdateAnimation(true);
				string afterAnim = this.GetAnimationName(resultCompose, isSuccess);

				skeletonAnimation.enabled = true;
				if (!string.IsNullOrEmpty(afterAnim)) {
					// Both handlers detach themselves the first time they fire, so each compose
					// gets one event and one completion.
					skeletonAnimation.AnimationState.Event += HandleEvent;
					skeletonAnimation.AnimationState.Complete += HandleOnComplete;
					skeletonAnimation.AnimationState.SetAnimation(0, afterAnim, false);
				}
				string idleAnim = this.GetAfterAnimationName(resultCompose, isSuccess);
				if (!string.IsNullOrEmpty(idleAnim)) {
					skeletonAnimation.AnimationState.AddAnimation(0, idleAnim, false, 0);
				}
			}

			// The ingredients are consumed; with no placeholder data set, each slot hides its
			// icon.
			for (int i = 0; i < items.Count; i++) {
				var item = items[i];
				item.SetTempData(null);
				item.SetData(null, null, -1);
			}
		}

		private void UpdateBeforeComposeUI(List<Data.RuneItem> listCompose) {
			skeletonAnimation.timeScale = 1;
			string beforeAnim = this.GetIdleAnimationName(listCompose);
			if (!string.IsNullOrEmpty(beforeAnim)) {
				skeletonAnimation.enabled = true;
				// After a compose, the idle loop is queued; otherwise the track is cleared and the
				// loop restarts at once.
				if (isUpdateAnimation == true) {
					skeletonAnimation.AnimationState.AddAnimation(0, beforeAnim, true, 0);
					isUpdateAnimation = false;
				} else {
					skeletonAnimation.AnimationState.ClearTrack(0);
					skeletonAnimation.AnimationState.SetAnimation(0, beforeAnim, true);
				}
			}
		}


		private void HandleEvent(TrackEntry trackEntry, Spine.Event e) {
			skeletonAnimation.AnimationState.Event -= HandleEvent;
			// Only the first event counts, because the handler detached itself above; any event
			// name hides the loading overlay.
			string name = e.data.Name;
			if (!string.IsNullOrEmpty(name) && name.Equals("set_data_compose")) {
				RuneComposeItemUI.SetData(resultCompose, null, -1);
			}
			SSSceneManager.Instance.HideLoading();
		}

		private void HandleOnComplete(TrackEntry trackEntry) {
			skeletonAnimation.AnimationState.Complete -= HandleOnComplete;
		}

		private string GetAnimationName(Data.RuneItem resultCompose, bool isSuccess) {
			string animName = string.Empty;
			if (isSuccess == true && resultCompose != null) {
				int runeMaxStar = Singleton<Data.BaseData>.Instance.config.RuneMaxStar;
				// Example: a result at star 3 gives "compose_4_star". Names exist only for the
				// range 2 to RuneMaxStar+1; otherwise the name is empty and no animation plays.
				int starSuccess = resultCompose.Star + 1;
				if (starSuccess >= 2 && starSuccess <= runeMaxStar + 1) {
					animName = "compose_" + starSuccess + "_star";
				}
			}
			return animName;
		}

		private string GetIdleAnimationName(List<Data.RuneItem> listCompose) {
			string idleAnimName = string.Empty;
			if (listCompose == null) {
				return idleAnimName;
			}
			int numberRune = listCompose.Count;
			int maxComposeStar = Singleton<Data.BaseData>.Instance.config.RuneMaxNumberCompose;
			// Example with a maximum of 5: 7 ingredients give "idle_before_compose_5". With 0, the
			// name is empty and no animation is set.
			numberRune = Mathf.Clamp(numberRune, 0, maxComposeStar);
			if (numberRune > 0) {
				idleAnimName = "idle_before_compose_" + numberRune;
			}
			return idleAnimName;
		}

		private string GetAfterAnimationName(Data.RuneItem resultCompose, bool isSuccess) {
			string idleAnimName = string.Empty;
			if (resultCompose == null) {
				return idleAnimName;
			}
			int runeMaxStar = Singleton<Data.BaseData>.Instance.config.RuneMaxStar + 1;
			int star = resultCompose.Star;
			// Example with RuneMaxStar 5: star 5 on success gives 6, and star 1 on failure is
			// raised to 2.
			int starSuccess = Mathf.Clamp(star + 1, 2, runeMaxStar);
			if (isSuccess == false) {
				starSuccess = Mathf.Clamp(star, 2, runeMaxStar);
			}
			idleAnimName = "idle_after_compose_" + starSuccess + "_star";
			return idleAnimName;
		}
		#endregion

		#region Update Data.

		/// <summary>
		/// Update Data khi compose thanh cong hoac that bai
		/// </summary>
		/// <param name="isSuccess"></param>
		private void UpdateComposeData(bool isSuccess) {
			Data.RuneData a_runeData = Data.BaseUser.Instance.AssetsoryData.RuneData;
			// The rune data is saved before the spent item is applied to InfoData.
			a_runeData.ComposeRune(resultCompose, resultCompose.HeroId, listCompose.ToArray());
			Data.BaseUser.Instance.AssetsoryData.SaveData();
			Data.BaseUser.Instance.InfoData.AddData(spentItem);
		}
		#endregion

		#region Set State Button

		/// <summary>
		/// Check Số Lượng Rune để Cho Phép Button Compose Hoặc Không
		/// </summary>
		/// <param name="numberRuneCompose"></param>
		private void SetStateBtn(int numberRuneCompose) {
			int maxNumberRune = Singleton<Data.BaseData>.Instance.config.RuneMaxNumberCompose;
			// Example with a maximum of 5: 4 ingredients leave the button disabled, and 5 enable
			// it.
			bool stateBtn = numberRuneCompose >= maxNumberRune;
			GlobalFunction.SetStateButton(button, stateBtn);
		}
		#endregion


		private void ClearAnimation(SkeletonGraphic skeleton) {
			skeleton.AnimationState.ClearTrack(0);
			skeleton.enabled = false;
		}
	}
}
