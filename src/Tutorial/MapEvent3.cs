/*
 * Sets every elf guard's AI state to NONE on each Init. On map 3's first play (no stars) it also
 * shows the new-tower popup, with the camera locked by one callback and freed by the close handler
 * passed last.
 */
using UnityEngine;
using Unit;

namespace Tutorial
{
	public class MapEvent3 : MapEvent
	{
		public NewTowerData newTowerData;
		public Unit.Soldier[] elfGuard;

		public override void Init ()
		{
			base.Init ();
			for (int i = 0; i < elfGuard.Length; i++) 
			{
				elfGuard [i].myState = Unit.Soldier.AI_STATE.NONE;
			}

			if (Data.BaseUser.Instance.InfoData.Maps[3].Star == 0)
			{
				SSSceneManager.Instance.PopUp("NewTowerPopupScene", newTowerData, HandleSSCallBackDelegate, HandleSSCallBackDelegate1);
			}
		}

		void HandleSSCallBackDelegate1 (SSController ctrl)
		{
			CameraController.Instance.cameraState = CameraController.CAMERA_STATE.FREE;
		}

		void HandleSSCallBackDelegate (SSController ctrl)
		{
			CameraController.Instance.cameraState = CameraController.CAMERA_STATE.LOCK;
		}
	}
}
