/*
 * Shows a hero's rune screen in one of two views. The int overload shows hero details and fills
 * each rune slot from the hero's runes. The RuneItem overload switches to the rune menu for a
 * chosen rune. Slot clicks open that menu and tell runeListItem which rune was picked, while
 * clicks in the list tick the slot holding the same rune. The heroId comes from the base class.
 */
using System;
using System.Collections.Generic;
using Data;
using LocalData;
using UnityEngine;
using UnityEngine.UI;

namespace Rune
{
	public class RuneHeroContent : RuneContentUI
	{
		public List<RuneItemUI>		RunesUI;
		public RuneHeroContentDetails details;
		public RuneMenuContent		 menu;
		public RuneListItem			 runeListItem;

		bool isListen;

		#region init
		public override void SetData(RuneItem data, Action<RuneCallbackType, RuneItem> callback)
		{
			base.SetData(data, callback);
			SetActive(true);
			// The menu is given the hero id before its rune data.
			this.menu.SetHeroId(heroId);
			this.menu.SetData(data, callback);
			SetListenSelectItem(runeListItem);
		}

		public override void SetData(int arg, Action<RuneCallbackType, RuneItem> callback)
		{
			base.SetData(arg, callback);
			SetActive(false);
			this.details.SetData(heroId);

			var runeData = BaseUser.Instance.AssetsoryData.RuneData;
			var runes = runeData.GetHeroRunes(heroId);

			if (runes != null)
			{
				for (int i = 0; i < RunesUI.Count; i++)
				{
					// Find returns null when no rune has SlotIndex i, which leaves that slot
					// empty.
					var d = runes.Find(x => x.SlotIndex == i);
					RunesUI[i].SetData(d, HandleOnClick, i);				
				}
			}
			else
			{
				for (int i = 0; i < RunesUI.Count; i++)
				{
					RunesUI[i].SetData(null, HandleOnClick, i);
				}
			}

			SetListenSelectItem(runeListItem);
		}

		public void ReloadData()
        {
			for (int i = 0; i < RunesUI.Count; i++)
            {
				RunesUI[i].ReloadData();
			}
		}

		private void SetListenSelectItem(RuneListItem list)
		{
			if (list == null)
				return;

			// isListen keeps this to one subscription per instance, whichever SetData overload
			// runs first.
			if (!isListen)
			{
				isListen = true;
				list.OnClickItem			-= HandleOnClickItem;
				list.OnClickItem			+= HandleOnClickItem;
			}
		}

		private void SetActive(bool isActiveMenu)
		{
			if (isActiveMenu)
			{
				menu.gameObject.SetActive(true);
				details.gameObject.SetActive(false);
			}
			else
			{
				menu.gameObject.SetActive(false);
				details.gameObject.SetActive(true);
			}
		}
		#endregion

		#region logic
		private void HandleOnClick(RuneItem obj, int dataIndex)
		{
			if (obj != null)
			{
				SetData(obj, this.callback);
			}

			// This is sent even for an empty slot, so the list also learns of a null selection.
			runeListItem.SetOnClickFromHero(obj);
		}

		private void HandleOnClickItem(RuneItem obj)
		{
			for (int i = 0; i < RunesUI.Count; i++)
			{
				// Comparison is by reference, so only the slot holding that exact RuneItem gets
				// its check mark.
				RunesUI[i].SetActiveCheck(obj == RunesUI[i].GetData());
			}
		}
		#endregion
	}
}
