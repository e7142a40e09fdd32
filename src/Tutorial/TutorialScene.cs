/*
 * Runs a popup that walks through a list of pointer steps. OnSet takes a TutorialData, freezes
 * time unless dontStopTime is set, and shows the first step. Each OnClickBtn performs the current
 * step, either by forwarding a click to the UI element under the pointer or by sending a tap at
 * the pointer position, and then advances. On the last step the scene is closed, and OnHide sets
 * timeScale back to 1.
 */
using UnityEngine;
using System.Collections.Generic;
using MovementEffects;
using UnityEngine.UI;
using System;
using Gameplay;
using UnityEngine.EventSystems;

namespace Tutorial{
	[Serializable]
	public class TutorialComponent{
		public enum DIRECTION{
			DOWN = 0,
			LEFT = 1,
			RIGHT = 2,
			DOWN_LEFT = 3,
			DOWN_RIGHT = 4
		}
		public enum POINT_TYPE{
			BUTTON = 0,
			POSITION = 1,
			WORLD_BUTTON = 2
		}
		public POINT_TYPE myType = POINT_TYPE.BUTTON;
		public DIRECTION direction = DIRECTION.DOWN;
		public Vector3 position = Vector3.zero;
		public GraphicRaycaster gr;
		public string description;
		public bool useLocalCanvas;
	}
	[Serializable]
	public class TutorialData{
		public bool dontStopTime;
		public List<TutorialComponent> data;
	}
	public class TutorialScene : SSController {
		public static GraphicRaycaster mainGraphicRaycaster;
		public TutorialData myData;
		int count;
		public RectTransform pointer;
		public Animator pointerAnim;
		public Image btnImage;
		public Text guideText;
		/// <summary>
		/// Screen height/width scaled so that a 16:9 landscape screen gives 1. For example,
		/// 1920x1080 gives 0.5625/9*16 = 1, and a 1024x768 screen gives 0.75/9*16 ≈ 1.33. Only
		/// BUTTON steps use it, to scale their y.
		/// </summary>
		float ratio;
		public override void OnSet (object data)
		{
			base.OnSet (data);
			ratio = (float)Screen.height / (float)Screen.width;
			ratio = (ratio / 9) * 16;
			myData = (TutorialData)data;
			if(!myData.dontStopTime)
				Time.timeScale = 0;
			// Starts at -1 so the first GetNextTutorial increments it to step 0.
			count = -1;
			GetNextTutorial();
		}
		public override void OnShow ()
		{
			base.OnShow ();
		}
		public override void OnHide ()
		{
			base.OnHide ();
			Time.timeScale = 1;
		}
		void GetNextTutorial(){
			count ++;
			// Past the last step nothing is updated. WORLD_BUTTON has no case, so such a step
			// keeps the previous pointer position and button color.
			if(count < myData.data.Count){
				Vector3 pos = myData.data[count].position;
				switch(myData.data[count].myType){
				case TutorialComponent.POINT_TYPE.BUTTON:
					pos.y *= ratio;
					pointer.position = Camera.main.WorldToScreenPoint(pos);
					btnImage.color = new Color(255,255,255,0);
					break;
				case TutorialComponent.POINT_TYPE.POSITION:
					pointer.position = Camera.main.WorldToScreenPoint(pos);
					btnImage.color = Color.cyan;
					break;
				}
				pointerAnim.SetInteger(ConstantAnim.IDLE,(int)myData.data[count].direction);
				guideText.text = myData.data[count].description;
			}
		}
		public void OnClickBtn(){
			// Close is requested on the last step, but the method goes on, so that step's action
			// and GetNextTutorial still run.
			if(count >= myData.data.Count - 1)
				SSSceneManager.Instance.Close(false,null);
			switch(myData.data[count].myType){
			case TutorialComponent.POINT_TYPE.BUTTON:
				if(myData.data[count].useLocalCanvas)
				{
					CreateGraphicRaycast(myData.data[count].gr);
				}else
				{
					CreateGraphicRaycast(mainGraphicRaycaster);
				}
				break;
			case TutorialComponent.POINT_TYPE.POSITION:
				CameraController.Instance.EventOnTap(pointer.position);
				break;
			}
			GetNextTutorial();
		}

		/// <summary>
		/// Simulates a click at the pointer's screen position. A null raycaster closes the scene
		/// instead. Only the first raycast hit is used: a Button gets its onClick invoked;
		/// otherwise a Toggle is turned off and back on, so its value-changed handlers fire even if
		/// it was already on.
		/// </summary>
		public void CreateGraphicRaycast(GraphicRaycaster gr)
		{
			if(gr == null)
			{
				SSSceneManager.Instance.Close(false,null);
				return;
			}

			PointerEventData ped = new PointerEventData(null);
			ped.position = pointer.position;
			List<RaycastResult> results = new List<RaycastResult>();
			gr.Raycast(ped,results);
			if(results.Count>0)
			{
				Button btn = (Button)results[0].gameObject.GetComponent (typeof(Button));
				if (btn != null) {
					btn.onClick.Invoke();
				}else {
					Toggle toggle = (Toggle)results[0].gameObject.GetComponent (typeof(Toggle));
					if (toggle != null) {
						if (toggle.isOn)
						{
							toggle.isOn = false;
						}
						toggle.isOn = true;
					}
				}
			}
		}
	}
}
