/*
 * Hero icon button in a selection list. SetData loads the icon and level, hides the check mark and
 * greys out locked heroes. Clicking an unlocked hero either deselects it through btnSelected, when
 * its check mark is showing, or passes this button to callback. Clicking a locked hero offers to
 * open the hero scene instead. SelectHeroBtn does the same toggle with no sound choice or base
 * click.
 */
using UnityEngine;
using UnityEngine.UI;
using Data;
using System;

namespace UI{
	public class ButtonHeroUI : BaseButtonUI {
		public Text lbLevel;
		public Image img;
		public GameObject checkGo;
		public int id;
		public Action<ButtonHeroUI> callback;
		[HideInInspector]
		public ButtonSelectHeroUI btnSelected;
		public void SetData(int id){
			this.id = id;
			var heroItem = BaseUser.Instance.InfoData.Heros[id];
			img.sprite =  BaseData.Instance.GetImageFromResources(Constant.ImagePath.HeroIcon(id),true);
			lbLevel.text = heroItem.Level.ToString();
			checkGo.SetActive(false);
			this.img.color = heroItem.Unlock > 0 ? Color.white : Color.gray;
		}
		public override void OnClickBtn ()
		{
			if(BaseUser.Instance.InfoData.Heros[id].Unlock > 0){
				if(checkGo.activeInHierarchy){
					if(btnSelected != null)
						btnSelected.Deselect();
				}else{
					if(callback != null)
						callback(this);
				}
				// TypeSound is assigned in both branches before base.OnClickBtn, which is called
				// last.
				TypeSound = SoundManager.UI_SOUND.CLICK;
			}else{
				GoToHeroScene();
				TypeSound = SoundManager.UI_SOUND.POPUP_OPEN;
			}
			base.OnClickBtn ();
		}

		public void SelectHeroBtn(){
			if(checkGo.activeInHierarchy){
				if(btnSelected != null)
					btnSelected.Deselect();
			}else{
				if(callback != null)
					callback(this);
			}
		}

		/// <summary>
		/// On confirmation, if the hero room is open, the current scene is closed and its
		/// completion callback pops HeroScene with this hero's id; if it is not open, a coming-soon
		/// notice is shown. Declining does nothing.
		/// </summary>
		public void GoToHeroScene(){
			GlobalFunction.ShowRequirePopup(GlobalFunction.GetText("popup/require_goto_unlock_hero"),(result)=>{
				if(result){
					if(LockScene.Instance.OpenHeroRoom){
						SSSceneManager.Instance.Close(false,()=>{
							SSSceneManager.Instance.PopUp(Constant.SceneName.HeroScene,id,null,null);	
						});
					}else{
						GlobalFunction.ShowNotifyPopup(GlobalFunction.GetText("default/coming_soon"));
					}

				}
			},null);
		}
	}
}
