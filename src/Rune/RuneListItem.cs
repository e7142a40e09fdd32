/*
 * Shows the player's runes in a scrolling grid and tracks which one is selected. Rune data from
 * BaseUser is copied, filtered and sorted by the current RuneSortTypeData, optionally reversed,
 * then split into rows of four for the EnhancedScroller, which asks this class for rows through
 * its delegate methods. Row views subscribe to OnClickItem and OnReloadItem to redraw highlights
 * and single slots. A click records the rune and its index, and after a reload IAutoSelectItem
 * scrolls back to that rune and clicks it again.
 */
namespace Rune
{
	using Data;
	using EnhancedUI.EnhancedScroller;
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using UnityEngine;
	using UnityEngine.UI;
	
	public class RuneListItem : MonoBehaviour, IEnhancedScrollerDelegate
	{
		#region Variables
		public EnhancedScroller scroller;
		public EnhancedScrollerCellView cellView;
		public Text numberItemLb;
		public Text emptyLb;
		/// <summary>
		/// Broadcast on every selection; each row view subscribes to it to move the highlight.
		/// </summary>
		public Action<RuneItem> OnClickItem;
		public Action<RuneItem> OnReloadItem;
		
		List<List<RuneItem>> listScrollerData;
		List<RuneItem> listData;
		/// <summary>
		/// Runes per row; the same value splits listData into rows and turns a flat index into a
		/// row index.
		/// </summary>
		private int splitsCount = 4;
		private Action<RuneItem> OnClick;
		private RuneItem runeSelect;
		/// <summary>
		/// Flat index of the selected rune in listData, or -1 when nothing is selected.
		/// </summary>
		private int dataIndex;
		private RuneSortTypeData sortType = new RuneSortTypeData();
		private int heroId;
		private bool isReverse;
		#endregion //Variables
		
		#region Unity methods
		/// <summary>
		/// Refreshes the count label each time the panel is enabled.
		/// </summary>
		public void OnEnable()
		{
			var runeData = BaseUser.Instance.AssetsoryData.RuneData;
			var runeCount = runeData.NumberBagCurrent;
			var runeCountMax = runeData.LimitNumber;
			SetLimitNumberUI(runeCount, runeCountMax);
		}		
		#endregion //Unity methods
		
		#region Public methods
		/// <summary>
		/// Clears the selection and stores the external click handler, then returns without loading
		/// when the shared IsLoadData flag is already set; otherwise it sets the flag, and the
		/// private SetData clears it when done.
		/// </summary>
		public void SetData(Action<RuneItem> OnClick)
		{
			runeSelect = null;
			dataIndex = -1;
			this.OnClick = OnClick;
			var data = BaseUser.Instance.AssetsoryData.RuneData;
			if (data.IsLoadData)
				return;
			data.IsLoadData = true;
			var list = data.GetRunes();
			SetData(list, true);
		}
		public void ReloadData()
		{
			var data = BaseUser.Instance.AssetsoryData.RuneData.GetRunes();
			SetData(data, true);
		}	
		/// <summary>
		/// Rebuilds the list, then reselects the stored rune a frame later; with no selection
		/// Complete runs at once.
		/// </summary>
		public void ReloadAndSelectData(Action Complete)
		{
			ReloadData();
			if (runeSelect != null)
				StartCoroutine(IAutoSelectItem(Complete));
			else
				Complete?.Invoke();
		}
		/// <summary>
		/// Clears the stored selection so a later reload does not jump back to it, and highlights
		/// obj in whatever rows show it.
		/// </summary>
		internal void SetOnClickFromHero(RuneItem obj)
		{
			runeSelect = null;
			dataIndex = -1;
			OnClickItem?.Invoke(obj);
		}
		public void ReloadItemData(RuneItem runeSelect)
		{
			OnReloadItem?.Invoke(runeSelect);
		}
		#endregion //Public methods
		
		#region Coroutine
		IEnumerator IAutoSelectItem(Action Complete)
		{
			yield return new WaitForEndOfFrame();
			if (listData.Count > 0)
			{
				// Steps dataIndex back by one and clamps it into listData, so an index past the
				// end selects the last rune.
				dataIndex--;
				dataIndex = Mathf.Clamp(dataIndex, 0, listData.Count - 1);
				// Row index for the jump: dataIndex 9 with four runes per row gives row 2.
				var dataIndexClamp = (int)(dataIndex / (float)splitsCount);
				scroller.JumpToDataIndex(dataIndexClamp, 0, 0, false, EnhancedScroller.TweenType.immediate, 0.1f, () =>
				{
					UpdateContentPosision();
					var item = listData[dataIndex];
					var rowItem = GetRowItem(item);
					if (rowItem != null)
						rowItem.Select(item);
					else
					{
						// The rune's row may not be among the active row views; then the first
						// rune in listData is selected instead, and the content is moved back to
						// its zero position only when that works.
						Log.Warning("[Rune] Select null, dataIndex" + dataIndex + "/nitem: " + item);
						item = listData[0];
						rowItem = GetRowItem(item);
						if (rowItem != null)
						{
							rowItem.Select(item);
							scroller.ScrollRect.content.localPosition = Vector3.zero;
						}
					}
				});
			}
			// Runs right after the jump is requested, not from the jump's own callback.
			Complete?.Invoke();
		}
		#endregion //Coroutine
		
		#region Private methods
		/// <summary>
		/// Finds, among the active row views under the scroller content, the first whose slots show
		/// this rune; returns null when none does.
		/// </summary>
		RuneRowItemUI GetRowItem(RuneItem item)
		{
			var itemUIArr = scroller.ScrollRect.content.GetComponentsInChildren<RuneRowItemUI>();
			if (itemUIArr != null)
			{
				RuneRowItemUI itemUI = null;
				for (int i = 0; i < itemUIArr.Length; i++)
				{
					var child = itemUIArr[i].GetExistsChildRowIndex(item);
					if (child != null)
					{
						itemUI = itemUIArr[i];
						break;
					}
				}
				return itemUI;
			}
			return null;
		}
		void UpdateSelect(RuneRowItemUI itemUI, RuneItem runeSelect)
		{
			if (itemUI)
			{
				itemUI.SetActive(runeSelect);
			}
		}
		/// <summary>
		/// Works on a copy, so the filter in GetListSortData never removes runes from the caller's
		/// list. The empty label and the count label use the unfiltered count, and listData only
		/// changes when isSort is true.
		/// </summary>
		private void SetData(List<RuneItem> list, bool isSort)
		{
			var sort = new List<RuneItem>(list);
			emptyLb.gameObject.SetActive(sort.Count <= 0);
			if (isSort)
			{
				listData = GetListSortData(sort, sortType);
			}
			if (isReverse)
			{
				listData = GetReverseList(listData);
			}
			listScrollerData = GlobalFunction.SplitList<RuneItem>(listData, splitsCount);
			// The first call only attaches this class as the delegate; later calls ask the
			// scroller to reload its rows.
			if (scroller.Delegate == null)
			{
				scroller.Delegate = this;
			}
			else
			{
				scroller.ReloadData();
			}
			UpdateContentPosision();
			SetLimitNumberUI(list.Count, BaseUser.Instance.AssetsoryData.RuneData.LimitNumber);
			// Clears the flag that SetData(Action) sets, so the next call loads again.
			BaseUser.Instance.AssetsoryData.RuneData.IsLoadData = false;
		}
		void SetLimitNumberUI(int number, int limitNumber)
		{
			numberItemLb.text = string.Format("{0}/{1}", number, limitNumber);
		}
		/// <summary>
		/// Removes runes failing the sort type's condition, walking backwards so removals don't
		/// shift unvisited items, then orders the rest with RuneSort. Returns the list unchanged
		/// when either argument is null.
		/// </summary>
		List<RuneItem> GetListSortData(List<RuneItem> list, RuneSortTypeData sortType)
		{
			if (sortType == null || list == null)
				return list;
			for (int i = list.Count - 1; i >= 0; i--)
			{
				var item = list[i];
				if (!sortType.CheckConditionSort(item))
				{
					list.Remove(item);
				}
			}
			var sort = new RuneSort();
			sort.SetSortType(sortType);
			list.Sort(sort);
			return list;
		}
		List<RuneItem> GetReverseList(List<RuneItem> list)
		{
			if (list == null)
				return list;
			var listReverse = new List<RuneItem>();
			for (int i = list.Count - 1; i >= 0; i--)
			{
				listReverse.Add(list[i]);
			}
			return listReverse;
		}
		/// <summary>
		/// Called by row views with the clicked rune and its flat index; highlights go out through
		/// OnClickItem before the external handler runs.
		/// </summary>
		void HandleOnClick(RuneItem obj, int dataIndex)
		{
			runeSelect = obj;
			this.dataIndex = dataIndex;
			OnClickItem?.Invoke(obj);
			OnClick?.Invoke(obj);
		}
		#endregion //Private methods
		
		#region EnhancedScrollerView Delegate
		/// <summary>
		/// The scroller passes a row index as dataIndex; the row view comes from the scroller's
		/// reuse of cellView, is filled with that row's runes and re-highlighted, since a reused
		/// view may still show an earlier selection.
		/// </summary>
		EnhancedScrollerCellView IEnhancedScrollerDelegate.GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
		{
			var cellItem = scroller.GetCellView(cellView) as RuneRowItemUI;
			cellItem.dataIndex = dataIndex;
			cellItem.SetData(listScrollerData[dataIndex], HandleOnClick, dataIndex, this);
			UpdateSelect(cellItem, runeSelect);
			return cellItem;
		}
		/// <summary>
		/// Moves the content by a tenth of a unit: up when listData holds more than 12 runes (three
		/// full rows of four), down otherwise.
		/// </summary>
		private void UpdateContentPosision()
		{
			var pos = scroller.ScrollRect.content.localPosition;
			if (listData.Count > splitsCount * 3)
			{
				pos.y += 0.1f;
			}
			else
			{
				pos.y -= 0.1f;
			}
			scroller.ScrollRect.content.localPosition = pos;
		}
		/// <summary>
		/// Every row has the same fixed size.
		/// </summary>
		float IEnhancedScrollerDelegate.GetCellViewSize(EnhancedScroller scroller, int dataIndex)
		{
			return 119;
		}
		/// <summary>
		/// Zero rows until the first SetData.
		/// </summary>
		int IEnhancedScrollerDelegate.GetNumberOfCells(EnhancedScroller scroller)
		{
			if (listScrollerData == null)
				return 0;
			return listScrollerData.Count;
		}
		#endregion //EnhancedScrollerView Delegate
		
		#region Sort Class
		/// <summary>
		/// Orders runes by descending score Star*100 + Id*10 + Level: a 3-star rune with Id 2 at
		/// level 5 scores 325 and comes before a 3-star Id 1 at level 9 (319). Equal scores compare
		/// as 0, and List.Sort is not stable, so their order is not fixed.
		/// </summary>
		public class RuneSort : IComparer<RuneItem>
		{
			private RuneSortTypeData sortType;
			int IComparer<RuneItem>.Compare(RuneItem x, RuneItem y)
			{
				var scoreX = GetScore(x);
				var scoreY = GetScore(y);
				if (scoreX > scoreY)
					return -1;
				else if (scoreX == scoreY)
					return 0;
				return 1;
			}			
			int GetScore(RuneItem item)
			{
				var score = 0;
				score += item.Star * 100;
				score += item.Id * 10;
				score += item.Level;
				return score;
			}
			public void SetSortType(RuneSortTypeData sortType)
			{
				this.sortType = sortType;
			}
		}
		#endregion //Sort Class

		#region UI Button Methods
		public void OnClickReverseBtn()
		{
			isReverse = !isReverse;
			// Maps the selected item index into the reversed order, plus one for the step back
			// that IAutoSelectItem applies.
			if (runeSelect != null && dataIndex >= 0 && listData != null)
				dataIndex = listData.Count - dataIndex;
			if (!isReverse)
			{
				listData = GetReverseList(listData);
			}
			ReloadAndSelectData(null);
		}
		/// <summary>
		/// After a successful expansion only the limit in the label changes; the count shown is
		/// listData's, which leaves out filtered runes.
		/// </summary>
		public void OnClickExpandBtn()
		{
			RuneScene.ExpandRuneBag(result =>
			{
				if (result)
				{
					var data = BaseUser.Instance.AssetsoryData.RuneData;
					var runeCountMax = data.LimitNumber;
					SetLimitNumberUI(listData.Count, runeCountMax);
				}
			}, false, 0);
		}
		#endregion //UI Button Methods
	}
}
