/*
 * Pops the hero-room tutorial on enable unless the "tut_hero_room" pref is set. It first refreshes
 * the first hero's skill points, then shows the tutorial only if the first map has stars, the
 * first hero is at least level 2, its skill 1 is still level 0 and it has unspent skill points.
 */
using UnityEngine;
using UI;
using Data;
using UnityEngine.UI;
namespace Tutorial{
	public class WorldmapEvent : MonoBehaviour {
		public GraphicRaycaster gr;
		public TutorialData[] t_data;
		void Start () {
			t_data[0].data[0].description = GlobalFunction.GetText("tutorial/worldmap_select_heroroom");
		}
		void OnEnable(){
			if(PlayerPrefs.GetInt("tut_hero_room") != 0)
				return;
			BaseUser.Instance.InfoData.Heros[0].UpdatePointSkill();
			if(BaseUser.Instance.InfoData.Maps[0].Star != 0 && BaseUser.Instance.InfoData.Heros[0].Level >= 2 && BaseUser.Instance.InfoData.Heros[0].GetSkill(1).level == 0 && BaseUser.Instance.InfoData.Heros[0].GetPointSkill() > 0)
			{
				ShowTutorial();
			}		
		}
		public void ShowTutorial(){
			// The shared raycaster must be set before the popup so TutorialScene's button steps
			// hit this canvas.
			TutorialScene.mainGraphicRaycaster = gr;
			SSSceneManager.Instance.PopUp("TutorialPointScene",t_data[0],null,null);
		}
	}
}
