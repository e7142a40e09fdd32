/*
 * Draws one row of the rune grid: a fixed set of RuneItemUI slots filled from that row's runes,
 * with unused slots hidden. Slot clicks are passed up with a flat index, and the row listens to
 * the list's broadcasts to move the selection check and reload a single slot.
 */
using Data;
using DG.Tweening;
using System;
using System.Collections.Generic;
using EnhancedUI.EnhancedScroller;
using UnityEngine;
using UnityEngine.UI;

namespace Rune
{
	public class RuneRowItemUI : EnhancedScrollerCellView
	{
		public List<RuneItemUI> ListUI;
		/// <summary>
		/// Editor context-menu helper that fills ListUI from child slots, inactive ones included.
		/// </summary>
		[ContextMenu("SetListBtn")]
		void SetListBtn()
		{
			ListUI = new List<RuneItemUI>();
			gameObject.GetComponentsInChildren<RuneItemUI>(true, ListUI);
		}
		public void SetData(List<RuneItem> list, Action<RuneItem, int> OnClick, int rowIndex, RuneListItem runeContent)
		{
			if (list == null)
				return;
			this.OnClick = OnClick;
			for (int i = 0; i < ListUI.Count; i++)
			{
				if (i < list.Count)
				{
					// Flat index is slots per row times row plus slot: with four slots, row 2 slot
					// 1 gets 9.
					ListUI[i].SetData(list[i], HandleOnClick, ListUI.Count * rowIndex + i);
					ListUI[i].gameObject.SetActive(true);
				}
				else
				{
					ListUI[i].gameObject.SetActive(false);
				}
			}
			// Subscribes once per row view; removing before each add also keeps a handler from
			// being attached twice.
			if (!isListenDelegate)
			{
				isListenDelegate = true;
				runeContent.OnClickItem -= HandleOnClickItem;
				runeContent.OnClickItem += HandleOnClickItem;
				runeContent.OnReloadItem -= HandleOnReloadItem;
				runeContent.OnReloadItem += HandleOnReloadItem;
			}
		}
		public void SetActive(RuneItem obj)
		{
			HandleOnClickItem(obj);
		}
		/// <summary>
		/// Every row gets every broadcast, so each slot is checked only if it shows obj and
		/// unchecked otherwise, leaving one check across the grid.
		/// </summary>
		void HandleOnClickItem(RuneItem obj)
		{
			for (int i = 0; i < ListUI.Count; i++)
			{
				ListUI[i].SetActiveCheck(ListUI[i].GetData() == obj);
			}
		}
		void HandleOnReloadItem(RuneItem obj)
		{
			ReloadItem(obj);
		}
		void HandleOnClick(RuneItem obj, int dataIndex)
		{
			OnClick?.Invoke(obj, dataIndex);
		}
		int GetChildIndex(int rowIndex)
		{
			return dataIndex * ListUI.Count + rowIndex;
		}
		public RuneItem GetExistsChildRowIndex(RuneItem index)
		{
			var child = ListUI.Find(x => x.GetData() == index);
			if (child != null)
				return child.GetData();
			return null;
		}
		private Action<RuneItem, int> OnClick;
		private bool isListenDelegate;
		/// <summary>
		/// Only turns a check on; other slots keep theirs.
		/// </summary>
		internal void UpdateSelect(RuneItem runeSelect)
        {
			var trans = ListUI.Find(x => x.GetData() == runeSelect);
			if (trans != null)
				trans.SetActiveCheck(true);
		}
        /// <summary>
        /// Calls the slot's own click method, unlike SetActive, which only moves the check.
        /// </summary>
        internal void Select(RuneItem runeSelect)
        {
			var trans = ListUI.Find(x => x.GetData() == runeSelect);
			if (trans != null)
				trans.OnClickBtn();
		}
        private void ReloadItem(RuneItem runeSelect)
        {
			var trans = ListUI.Find(x => x.GetData() == runeSelect);
			if (trans != null)
				trans.ReloadData();
		}
	}
}
