/*
 * On map 1's first play (no stars) shows the new-tower popup with newTowerData. One callback locks
 * the camera, and the one passed last, which is the close handler, frees it.
 */
using UnityEngine;

namespace Tutorial
{
	public class MapEvent1 : MapEvent
	{
		public NewTowerData newTowerData;

		public override void Init()
		{
			base.Init ();

			if (Data.BaseUser.Instance.InfoData.Maps[1].Star == 0)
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
