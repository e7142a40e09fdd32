/*
 * Makes StartWaveButton copies of `sample` as children of this object and keeps them in
 * `btnInUsed`, where they are found by their wave id. HideAllBtn deactivates every button.
 * ShowButton shows one button and starts its timer.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Gameplay
{
	public class StartButtonManager : SingletonMonoBehaviour<StartButtonManager>
	{

        public Map.StartWaveButton sample;
        public List<Map.StartWaveButton> btnInUsed = new List<Map.StartWaveButton>();

		public void RegisterButton (Vector3 pos , int id)
		{
            Map.StartWaveButton btn = (Map.StartWaveButton)Instantiate(sample);
            // Passing false keeps the prefab's local layout under this parent instead of its world
            // position.
            btn.transform.SetParent(transform, false);
            btn.Init(pos , id);
            btnInUsed.Add(btn);
		}

        public void HideAllBtn()
        {
            for (int i = 0; i < btnInUsed.Count; i++)
            {
                btnInUsed[i].gameObject.SetActive(false);
            }
        }

        public void ShowButton(int id, float duration)
        {
            for (int i = 0; i < btnInUsed.Count; i++)
            {
                if (btnInUsed[i].id == id)
                {
                    btnInUsed[i].gameObject.SetActive(true);
                    btnInUsed[i].Show(duration);
                    // Stops at the first match, so if an id was registered twice only the first
                    // button is shown.
                    break;
                }
            }
        }
	}
}
