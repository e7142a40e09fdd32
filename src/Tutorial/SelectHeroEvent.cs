/*
 * Shows the hero-select tutorial once. On every enable it sets the shared tutorial raycaster and,
 * after one second, checks four things: the hero select scene is in a scene stack, the first hero
 * is unlocked, no hero is selected and the "tut_hero_select" pref is 0. If they all hold, it pops
 * the pointer tutorial and marks the pref; otherwise it disables itself. Start fills the first
 * step's text from localization.
 */
using UnityEngine;
using System.Collections.Generic;
using UI;
using Data;
using MovementEffects;
using UnityEngine.UI;
namespace Tutorial{
	public class SelectHeroEvent : MonoBehaviour {
		public SelectHeroScene selectHeroScene;
		public TutorialData[] t_data;
		public GraphicRaycaster gr;
		void Start () {
			t_data[0].data[0].description = GlobalFunction.GetText("tutorial/hselect_select");
		}
		void OnEnable(){
			ShowTutorial();
		}
		public void ShowTutorial(){
			// Set before the popup, because TutorialScene uses this static raycaster for BUTTON
			// steps that do not use a local canvas.
			TutorialScene.mainGraphicRaycaster = gr;
			Timing.RunCoroutine(StartShowTutorial());
		}
		IEnumerator<float> StartShowTutorial(){
			yield return Timing.WaitForSeconds(1f);
			if(SSSceneManager.Instance.IsSceneInAnyStack(Constant.SceneName.SelectHeroScene)){
				if(BaseUser.Instance.InfoData.Heros[0].Unlock != 0 && !selectHeroScene.CheckSelectedHero() && PlayerPrefs.GetInt("tut_hero_select") == 0){
					SSSceneManager.Instance.PopUp("TutorialPointScene",t_data[0],null,null);
					PlayerPrefs.SetInt("tut_hero_select",1);
				}else{
					this.enabled = false;
				}
			}
		}
	}
}
