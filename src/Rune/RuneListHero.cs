/*
 * Acts as the EnhancedScroller delegate for the user's hero list. The list is fetched once and
 * then reused. The first SetData attaches the delegate, and later calls reload the scroller.
 * Selecting a hero stores its id for the cells, calls OnClick and then OnSelectHero, and scrolls
 * back to the top.
 */
using System.Collections.Generic;
using Data;
using EnhancedUI.EnhancedScroller;
using Hero;
using UnityEngine;

namespace Rune
{
	public class RuneListHero : MonoBehaviour, IEnhancedScrollerDelegate
	{
		public EnhancedScroller      scroller;
		public EnhancedScrollerCellView cellView;

		private List<HeroItem>			  listHero;

		private System.Action<int>		OnClick;

		int heroId = 0;

		public System.Action<int>	   OnSelectHero;
#region Init

		public void SelectHero(int heroId)
		{
			HandleOnSelect(heroId);
		}
		#endregion

		#region EnhancedScroller
		public void SetData(System.Action<int> OnClick)
		{
			this.OnClick	= OnClick;
			// The hero list is fetched only once; later SetData calls reuse it.
			if (listHero == null)
			{
				listHero		= BaseUser.Instance.InfoData.GetListHero();
			}

			// The first call only attaches the delegate; later calls reload instead.
			if (scroller.Delegate == null)
			{
				scroller.Delegate = this;
			}		
			else
			{
				scroller.ReloadData();
			}			
		}

		EnhancedScrollerCellView IEnhancedScrollerDelegate.GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
		{
			var cell = scroller.GetCellView(cellView) as HeroItemUI;
			if (cell)
			{
				// The selected heroId is passed so each cell can mark the current hero.
				cell.SetData(listHero[dataIndex], HandleOnSelect, heroId, this);
			}
			return cell;
		}

		private void HandleOnSelect(int heroId)
		{
			this.heroId = heroId;

			if (OnClick != null)
				OnClick(heroId);

			if (OnSelectHero != null)
				OnSelectHero(heroId);

			// Every selection jumps the list back to index 0.
			scroller.JumpToDataIndex(0);
		}

		float IEnhancedScrollerDelegate.GetCellViewSize(EnhancedScroller scroller, int dataIndex)
		{
			// Every cell has a fixed height of 105.
			return 105;
		}

		int IEnhancedScrollerDelegate.GetNumberOfCells(EnhancedScroller scroller)
		{
			if (listHero == null)
				return 0;
			return listHero.Count;
		}
		#endregion

		internal void ReloadData()
		{			
			SetData(OnClick);
		}
	}
}
