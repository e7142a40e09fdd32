/*
 * Switches between rune panels by callback type and routes each panel's callback so an action
 * leads to the right panel or refreshes the rune lists. Items is indexed by the numeric value of
 * RuneCallbackType: SetActive shows the entry at that index and hides the others. The compose and
 * enhance panels report back through HandleComposeSucess and HandleEnhanceSucess. Equip, unequip
 * and exit return to the hero menu, and sell does so once no rune is left.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Rune {
	public class RuneComposeController : MonoBehaviour {
		public List<RuneContentUI> Items;
		public RuneListItem runeContent;
		public RuneHeroContent runeHeroContent;
		private int heroId;

		public void SetData(int heroId) {
			// Stored so that exit and the other handlers can return to this hero's menu.
			this.heroId = heroId;
			var a_menuContent = SetActive(RuneCallbackType.Menu);
			if (a_menuContent != null) {
				a_menuContent.SetData(heroId, SetData);
			}
		}

		public void SetData(RuneCallbackType actionType, Data.RuneItem data) {
			switch (actionType) {
				case RuneCallbackType.Menu:
				var menuContent = SetActive(RuneCallbackType.Menu);
				if (menuContent != null) {
					menuContent.SetData(data, SetData);
				}
				break;
				case RuneCallbackType.Compose:
				var composeContent = SetActive(actionType);
				// UnityEngine.Object converts to false when it is null or destroyed.
				if (composeContent) {
					composeContent.SetData(data, HandleComposeSucess);
				}
				break;
				case RuneCallbackType.Enhance:
				var enhanceContent = SetActive(actionType);
				if (enhanceContent) {
					enhanceContent.SetData(data, HandleEnhanceSucess);
				}
				break;
				case RuneCallbackType.Sell:
				HandleSellSuccess(actionType, data);
				break;
				case RuneCallbackType.Equip:
				HandleEquipSucess(actionType, data);
				break;
				case RuneCallbackType.UnEquip:
				HandleUnEquipSuccess(actionType, data);
				break;
				case RuneCallbackType.ComposeComplete:
				HandleComposeSucess(actionType, data);
				break;
				case RuneCallbackType.EnhanceComplete:
				HandleEnhanceSucess(actionType, data);
				break;
				case RuneCallbackType.Exit:
				SetData(heroId);
				break;
			}
		}

		private void HandleEnhanceSucess(RuneCallbackType type, Data.RuneItem rune) {
			if (type == RuneCallbackType.Menu) {
				SetData(type, rune);
			} else if ( rune != null) {
				if (rune.HeroId >= 0) {
					SetData(RuneCallbackType.Enhance, rune);
				}
				else{
					runeContent.ReloadItemData(rune);
					SetData(RuneCallbackType.Enhance, rune);
				}
			} else if (rune == null) {
				SetData(heroId);
			}
		}

		private void HandleComposeSucess(RuneCallbackType type, Data.RuneItem rune) {
			// Example: the compose panel's exit sends Menu and opens the menu. ComposeComplete
			// with a result reloads both lists and keeps the compose panel open.
			if (type == RuneCallbackType.Menu) {
				SetData(type, rune);
			} else if (rune != null) {
				runeContent.ReloadData();
				runeHeroContent.ReloadData();
			}
			else if ( rune == null) {
				runeContent.ReloadData();
				runeHeroContent.ReloadData();
				SetData(heroId);
			}
		}

		private void HandleSellSuccess(RuneCallbackType type, Data.RuneItem rune) {
			runeContent.ReloadAndSelectData(() => {
				// The hero menu reopens only after the last rune has been sold.
				if (Data.BaseUser.Instance.AssetsoryData.RuneData.GetRunes().Count <= 0) {
					SetData(heroId);
				}
			});
		}

		private void HandleEquipSucess(RuneCallbackType type, Data.RuneItem rune) {
			runeContent.ReloadData();
			SetData(heroId);
		}

		private void HandleUnEquipSuccess(RuneCallbackType type, Data.RuneItem rune) {
			runeContent.ReloadData();
			SetData(heroId);
		}

		/// <summary>
		/// Init
		/// </summary>
		private void Init() {
			for (int i = 0; i < Items.Count; i++) {
				if (i == 0) {
					Items[i].gameObject.SetActive(true);
				}
				else {
					Items[i].gameObject.SetActive(false);
				}
			}
		}

		/// <summary>
		/// Returns null when Items has no entry at that type's index.
		/// </summary>
		private RuneContentUI SetActive(RuneCallbackType type) {
			RuneContentUI content = null;
			for (int i = 0; i < Items.Count; i++) {
				if (i == (int)type) {
					Items[i].gameObject.SetActive(true);
					content = Items[i];
				}
				else {
					Items[i].gameObject.SetActive(false);
				}
			}
			return content;
		}
	}
}
