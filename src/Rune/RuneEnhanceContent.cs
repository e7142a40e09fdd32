/*
 * Runs the rune enhance panel. SetData and ReloadData fill in the current and next-level values,
 * the set bonus, the success chance and the cost. An attempt checks the cost and the level cap,
 * rolls against the chance, applies the result to the rune, saves it, passes the cost to
 * InfoData.AddData, and then plays a Spine animation. The panel refresh waits until the animation
 * fires its "set_data_enhance" event. Multi mode repeats attempts through InvokeRepeating until a
 * check fails or the player stops it. The fields chance, spentItem and isSuccess carry values from
 * the data load to the roll and then on to the animation handlers.
 */
using Data;
using DG.Tweening;
using LocalData;
using Spine;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using Event = Spine.Event;

namespace Rune
{
	public class RuneEnhanceContent : RuneContentUI
	{
		public Text				detailsLb;
		public Text				detailsSetLb;
		public Text				priceLb;
		public Text				valuePrevLb;
		public Text				valueNextLb;
		public Text				bonusLb;
		public RuneComposeItemUI itemUI;

		public SkeletonGraphic skeletonAnimation;

		public GameObject	 stopMultiEnhanceGo;
		public Button		 enhanceOnceBtn;
		public RuneHeroContent heroContent;

		public AudioClip s_enhance_fail;
		public AudioClip s_enhance_multi_fail;
		public AudioClip s_enhance_success;
		public AudioClip s_enhance_multi_success;

		/// <summary>
		/// These strings must match animation names in the Spine skeleton.
		/// </summary>
		string idle_enhance     = "idle_enhance";
		string enhance_failure  = "enhance_failure";
		string enhance_success  = "enhance_success";

		int					 level;
		/// <summary>
		/// Chance is a percentage for reaching Level + 1. The roll adds the rune's
		/// EnhanceRatioBonus to it.
		/// </summary>
		float				 chance;
		/// <summary>
		/// Set by each roll and read later by HandleEvent when the animation event arrives.
		/// </summary>
		bool				 isSuccess;
		bool				 isMultiEnhance;
		RewardItemData spentItem;

		
		/// <summary>
		/// Stops the animation and the repeating timer so no attempts keep running while the panel
		/// is hidden.
		/// </summary>
		private void OnDisable()
		{
			ClearAnimation(skeletonAnimation);
			isMultiEnhance = false;
			CancelInvoke("IAutoEnhance");
		}

		public override void SetData(RuneItem data, System.Action<RuneCallbackType, RuneItem> callback)
		{
			base.SetData(data, callback);
			if (data == null)
				return;

			isSuccess = false;

			int     lv                    = data.Level;
			string name                  = GlobalFunction.GetText($"worldmap/runename_{data.Id}");
			string levelString           = GlobalFunction.GetText("gameplay/level");
			int    maxEnhanceLevel       = Singleton<BaseData>.Instance.config.RuneMaxLevelEnhance;
			// For example, level 3 with a cap of 15 shows "+3 name (Level 3/15)" with the numbers
			// in lime.
			string strDetails            = $"<color=lime>+{lv}</color> {name} ({levelString} <color=lime>{lv}/{maxEnhanceLevel}</color>)";
			this.detailsLb.text = strDetails;

			var runeData = BaseUser.Instance.AssetsoryData.RuneData;
			var item     = Singleton<BaseData>.Instance.GetLocalData<RuneItemData>(Data.LocalDataType.RuneItem, data.Id);

			this.valuePrevLb.text = RuneScene.GetDetails(data.RuneType, item.IsRatio, item.GetValue(data.Star, data.Level), string.Empty);
			this.valueNextLb.text = RuneScene.GetDetails(data.RuneType, item.IsRatio, item.GetValue(data.Star, data.Level + 1), "#00FF00FF");

			detailsSetLb.text = GlobalFunction.GetTextFormat("gameplay/setof_name", item.NumberBonus);
			detailsSetLb.text += ": " + RuneScene.GetDetailsSet(item.RuneType, item.BonusChance, string.Empty);
			var count = BaseUser.Instance.AssetsoryData.RuneData.GetNumberOfSet(data);
			var color = detailsSetLb.color;
			// The set label is fully opaque only when the hero has at least NumberBonus pieces of
			// the set; otherwise it is half transparent.
			color.a = (count >= item.NumberBonus) ? 1 : 0.5f;
			detailsSetLb.color = color;

			RuneItemData rune = Singleton<BaseData>.Instance.GetLocalData<RuneItemData>(Data.LocalDataType.RuneItem, data.Id);
			chance = rune.GetChanceRate(data.Level + 1);
			bonusLb.text = GlobalFunction.GetTextFormat(ConstantKey.RuneEnhanceBonusRate, chance, data.EnhanceRatioBonus);

			// This is the cost of the next level. A null cost shows 0, and CheckCanEnhance then
			// refuses the attempt.
			spentItem = rune.GetEnhanceSpentItem(data.Star, data.Level + 1);

			if (spentItem != null)
			{
				priceLb.text = Mathf.Abs(spentItem.Quantity).ToString();
			}
			else
			{
				priceLb.text = (0).ToString();
			}

			itemUI.SetData(data, null, -1);

			stopMultiEnhanceGo.SetActive(isMultiEnhance);
			GlobalFunction.SetStateButton(enhanceOnceBtn, !isMultiEnhance);


			// This is reached only through SetData, so the idle loop restarts when new data is
			// given, not between attempts.
			UpdateBeforeEnhanceUI( );
		}

		/// <summary>
		/// Same refresh as SetData but without base.SetData, the set-count transparency and the
		/// isSuccess reset. This lets attempts re-read the chance and cost without restarting the
		/// idle animation.
		/// </summary>
		private void ReloadData(RuneItem data)
		{
			if (data == null)
				return;

			int lv = data.Level;
			string name = GlobalFunction.GetText($"worldmap/runename_{data.Id}");
			string levelString = GlobalFunction.GetText("gameplay/level");
			int maxEnhanceLevel = Singleton<BaseData>.Instance.config.RuneMaxLevelEnhance;
			string strDetails = $"<color=lime>+{lv}</color> {name} ({levelString} <color=lime>{lv}/{maxEnhanceLevel}</color>)";
			this.detailsLb.text = strDetails;

			var runeData = BaseUser.Instance.AssetsoryData.RuneData;
			var item = Singleton<BaseData>.Instance.GetLocalData<LocalData.RuneItemData>(Data.LocalDataType.RuneItem, data.Id);

			this.valuePrevLb.text = RuneScene.GetDetails(data.RuneType, item.IsRatio, item.GetValue(data.Star, data.Level), string.Empty);
			this.valueNextLb.text = RuneScene.GetDetails(data.RuneType, item.IsRatio, item.GetValue(data.Star, data.Level + 1), "#00FF00FF");

			detailsSetLb.text = GlobalFunction.GetTextFormat("gameplay/setof_name", item.NumberBonus);
			detailsSetLb.text += ": " + RuneScene.GetDetailsSet(item.RuneType, item.BonusChance, string.Empty);

			RuneItemData rune = Singleton<BaseData>.Instance.GetLocalData<LocalData.RuneItemData>(Data.LocalDataType.RuneItem, data.Id);
			chance = rune.GetChanceRate(data.Level + 1);
			bonusLb.text = GlobalFunction.GetTextFormat(ConstantKey.RuneEnhanceBonusRate, chance, data.EnhanceRatioBonus);

			spentItem = rune.GetEnhanceSpentItem(data.Star, data.Level + 1);

			if (spentItem != null)
			{
				priceLb.text = Mathf.Abs(spentItem.Quantity).ToString();
			}
			else
			{
				priceLb.text = (0).ToString();
			}

			itemUI.SetData(data, null, -1);

			stopMultiEnhanceGo.SetActive(isMultiEnhance);
			GlobalFunction.SetStateButton(enhanceOnceBtn, !isMultiEnhance);
		}

		#region button
		public void OnClickExitBtn()
		{
			if (callback != null)
				callback(RuneCallbackType.Menu, data);
		}

		public void OnClickEnhanceBtn()
		{
			// A single press ends any multi run first.
			OnClickStopMultiEnhanceBtn();
			Enhance(true);
		}

		public void OnClickEnhanceAllBtn()
		{
			isMultiEnhance = true;
			stopMultiEnhanceGo.SetActive(true);
			GlobalFunction.SetStateButton(enhanceOnceBtn, !isMultiEnhance);

			CancelInvoke("IAutoEnhance");
			// The flag was just set, so the interval here is always 1.5 s. The first attempt runs
			// at once.
			InvokeRepeating("IAutoEnhance", 0, isMultiEnhance ? 1.5f : 3.1f);
		}

		public void OnClickStopMultiEnhanceBtn()
		{
			isMultiEnhance = false;
			stopMultiEnhanceGo.SetActive(false);
			GlobalFunction.SetStateButton(enhanceOnceBtn, !isMultiEnhance);

			CancelInvoke("IAutoEnhance");

			SetUpdateAnimation(false);
		}
		#endregion

		#region logic
		private void Enhance(bool isShowloading)
		{
			if (CheckCanEnhance(data, spentItem))
			{
				// Refreshes chance and spentItem from the rune's current level before they are
				// used to roll and deduct.
				ReloadData(data);

				bool   result = RandomEnhanceResult();
				isSuccess = result;
				UpdateEnhanceData(isSuccess, this.data);
				UpdateEnhanceSpentData(spentItem);

				PlayAnimationEnhance(result);
			}
		}

		/// <summary>
		/// Invoked by InvokeRepeating. When a check fails, for example for lack of funds or at the
		/// level cap, multi mode ends instead of retrying every tick.
		/// </summary>
		private void IAutoEnhance()
		{
			bool   check  = CheckCanEnhance(data, spentItem);
			if (check)
			{
				Enhance(false);
			}
			else
			{
				OnClickStopMultiEnhanceBtn();
			}
		}

		private bool RandomEnhanceResult()
        {
			// Success means a roll below chance + bonus. For example, 40 + 5 succeeds on 44.9 and
			// fails on 45. A total of 100 or more always succeeds.
			float value = UnityEngine.Random.Range(0f, 100f);
			return value < (chance + data.EnhanceRatioBonus);
        }

		private bool CheckCanEnhance(RuneItem data, RewardItemData spentItem)
		{
			// This stays false when spentItem is null, so a level with no cost cannot be enhanced.
			bool isCanRefresh = false;
			if (data == null)
			{
				GlobalFunction.ShowNotifyError();
				return false;
			}				

			if (spentItem != null)
			{
				var moneyData = BaseUser.Instance.MoneyData;
				bool check = moneyData.CheckCanBuyItem(spentItem, false);

				if (!check)
				{
					// If funds are short, a popup offers a trip to shop page 0.
					GlobalFunction.ShowRequirePopup(GlobalFunction.GetText("popup/require_buygem"), result =>
					{
						if (result)
						{
							GlobalFunction.GoToShop(0, null);
						}	
					}, null);
				}

				isCanRefresh = check;
			}	

			// The cap check wins over affordability; at or above RuneMaxLevelEnhance the answer is
			// always false.
			if (data.Level >= Singleton<BaseData>.Instance.config.RuneMaxLevelEnhance)
			{
				GlobalFunction.ShowNotifyPopup(GlobalFunction.GetText("worldmap/limit_level"));
				isCanRefresh = false;
			}
		
		
			return isCanRefresh;
		}

		private void UpdateEnhanceData(bool isSucces, RuneItem data)
        {
			if (data == null)
				return;

			// The rune applies the outcome itself, and then the whole assetsory data is saved.
			data.Enhance(isSucces);
			BaseUser.Instance.AssetsoryData.SaveData();
		}

		private void UpdateEnhanceSpentData(RewardItemData spent)
		{
			BaseUser.Instance.InfoData.AddData(spent, true);
		}

		/// <summary>
		/// Called from the animation event. Success hands the rune to the callback as
		/// EnhanceComplete; failure reloads the labels in place.
		/// </summary>
		private void UpdateEnhanceUI(bool isSuccess, RuneItem data)
        {
			SetUpdateAnimation(isSuccess);

			if (isSuccess )
            {
				if (callback != null)
					callback(RuneCallbackType.EnhanceComplete, data);
			}
			else
            {
				ReloadData(data);				
			}
        }
		#endregion

		#region animation

		private void PlayAnimationEnhance(bool isSuccess)
		{
			if (isMultiEnhance)
			{
				// Multi mode plays the animation at double speed.
				skeletonAnimation.timeScale = 2f;
			}
			else
			{
				skeletonAnimation.timeScale = 1f;
			}

			

			// Removing before adding keeps exactly one subscription, even after many attempts.
			skeletonAnimation.AnimationState.Event -= HandleEvent;
			skeletonAnimation.AnimationState.Event += HandleEvent;

			skeletonAnimation.AnimationState.Complete -= HandleOnComplete;
			skeletonAnimation.AnimationState.Complete += HandleOnComplete;

			skeletonAnimation.enabled = true;

			// Clearing the track makes the new result animation start from its beginning.
			skeletonAnimation.AnimationState.ClearTrack(0);

			if (isSuccess)
			{
				// The hero slots are redrawn only on success so their "+level" badges show the new
				// level.
				heroContent.ReloadData();
				skeletonAnimation.AnimationState.SetAnimation(0, enhance_success, false);
				if (isMultiEnhance)
					SoundManager.Instance.PlaySound(s_enhance_multi_success);
				else
					SoundManager.Instance.PlaySound(s_enhance_success);
			}
			else
			{
				skeletonAnimation.AnimationState.SetAnimation(0, enhance_failure, false);
				if (isMultiEnhance)
					SoundManager.Instance.PlaySound(s_enhance_multi_fail);
				else
					SoundManager.Instance.PlaySound(s_enhance_fail);
			}
		}

		private void HandleEvent(TrackEntry trackEntry, Event e)
		{
			// The handler detaches itself on the first event, so only the first event of each
			// attempt is checked for "set_data_enhance".
			skeletonAnimation.AnimationState.Event -= HandleEvent;

			string eventName = e.data.Name;

			if (!string.IsNullOrEmpty(eventName) && eventName.Equals("set_data_enhance"))
			{
				UpdateEnhanceUI(isSuccess, data);
			}
		}

		private void HandleOnComplete(TrackEntry trackEntry)
		{
			skeletonAnimation.AnimationState.Complete -= HandleOnComplete;
		}

		/// <summary>
		/// When isUpdateAnimation is set, idle is queued after the current animation and the flag
		/// is cleared. Otherwise the track is cleared and idle starts at once.
		/// </summary>
		private void UpdateBeforeEnhanceUI()
		{
			skeletonAnimation.timeScale = 1f;
			skeletonAnimation.enabled = true;
			if (isUpdateAnimation)
			{
				skeletonAnimation.AnimationState.AddAnimation(0, idle_enhance, true, 0);
				isUpdateAnimation = false;
			}
			else
			{
				skeletonAnimation.AnimationState.ClearTrack(0);
				skeletonAnimation.AnimationState.SetAnimation(0, idle_enhance, true);
			}
		}

		/// <summary>
		/// Also disables the skeleton component, which PlayAnimationEnhance and
		/// UpdateBeforeEnhanceUI enable again.
		/// </summary>
		private void ClearAnimation(SkeletonGraphic skeleton)
		{
			skeleton.AnimationState.ClearTrack(0);
			skeleton.enabled = false;
		}
		#endregion
	}
}
