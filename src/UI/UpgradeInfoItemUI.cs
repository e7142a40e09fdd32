/*
 * Info row in the upgrade screen, holding one Image; UpgradeScene passes each upgrade's data
 * through SetData.
 */
using UnityEngine;
using UnityEngine.UI;
using Data;
namespace UI{
	public class UpgradeInfoItemUI : MonoBehaviour {

		public Image img;


		public void SetData(LocalData.UpgradeItemData data){
			
		}
	}
}
