/*
 * Runs the hero-room tutorial. Start fills in localized descriptions for two sets of pointer
 * steps. Each OnEnable checks the player's progress and may open the first set as a
 * TutorialPointScene popup. When that popup closes, the second set follows if hero 1 is still
 * locked.
 */
using UnityEngine;
using UnityEngine.UI;
using MovementEffects;
using LocalData;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Tutorial
{
	public class HeroRoomEvent : MonoBehaviour
	{
		public GraphicRaycaster gr;
		public TutorialData[] t_data;

		void Start()
		{
			for (int i = 0; i < t_data.Length; i++)
			{
				if (i == 0)
				{
					for (int j = 0; j < t_data[i].data.Count; j++)
					{
						if (j == 0)
						{
							t_data[i].data[j].description = GlobalFunction.GetText("tutorial/hroom_select_skill");
						}
						else if (j == 1)
						{
							t_data[i].data[j].description = GlobalFunction.GetText("tutorial/hroom_level_skill");
						}
					}
				}
				else if (i == 1)
				{
					for (int j = 0; j < t_data[i].data.Count; j++)
					{
						if (j == 0)
						{
							t_data[i].data[j].description = GlobalFunction.GetText("tutorial/hroom_select_hero");
						}
						else if (j == 1)
						{
							t_data[i].data[j].description = GlobalFunction.GetText("tutorial/hroom_unlock_hero");
						}
					}
				}
			}
		}

		void OnEnable()
		{
			// The tutorial shows only when map 0 has stars, hero 0 is at least level 2, hero 0's
			// skill 1 is unlearned with skill points to spend, and hero 2 is not unlocked.
			if (Data.BaseUser.Instance.InfoData.Maps[0].Star != 0
				&& Data.BaseUser.Instance.InfoData.Heros[0].Level >= 2
				&& Data.BaseUser.Instance.InfoData.Heros[0].GetSkill(1).level == 0
				&& Data.BaseUser.Instance.InfoData.Heros[0].GetPointSkill() > 0
				&& Data.BaseUser.Instance.InfoData.Heros[2].Unlock <= 0)
			{
				ShowTutorial();
			}
			// This preference is written on every enable, whether or not the tutorial was shown.
			PlayerPrefs.SetInt("tut_hero_room", 1);
		}

		public void ShowTutorial()
		{
			// Set before the popup opens so TutorialScene uses this room's raycaster.
			TutorialScene.mainGraphicRaycaster = gr;
			SSSceneManager.Instance.PopUp("TutorialPointScene", t_data[0], null, HandleTutorialPointSceneClose);
		}

		void HandleTutorialPointSceneClose(SSController ctrl)
		{
			if (Data.BaseUser.Instance.InfoData.Heros[1].Unlock == 0)
			{
				SSSceneManager.Instance.PopUp("TutorialPointScene", t_data[1], null, null);
			}
		}
	}
}
