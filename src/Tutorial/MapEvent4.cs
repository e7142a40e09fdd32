/*
 * Sets every elf guard's AI state to NONE on each Init. On map 4's first play (no stars) it also
 * shows the new-tower popup, with the camera locked by one callback and freed by the close handler
 * passed last.
 */
using UnityEngine;

namespace Tutorial
{
	public class MapEvent4 : MapEvent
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

			if (Data.BaseUser.Instance.InfoData.Maps[4].Star == 0)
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
