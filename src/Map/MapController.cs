using System;
using System.Collections.Generic;
using Gameplay;
using UnityEngine;

namespace Map
{
    /// <summary>
    /// Sits on the root of a map prefab: the paths of each gate, one per lane, the gate's
    /// start-wave button and the pause before the end-of-battle popup.
    /// </summary>
    public class MapController : MonoBehaviour
    {
        [Serializable]
        public class Gate
        {
            public List<WayPoint> lines = new List<WayPoint>();
        }

        public static MapController Instance;

        public float timeDeplayEndGame = 2f;
        /// <summary>
        /// Indexed by the gate number of the wave table.
        /// </summary>
        public List<Gate> gates = new List<Gate>();

        void Awake()
        {
            Instance = this;
        }

        /// <summary>
        /// Runs after GameController has read the wave table, so the gates of wave 0 are known:
        /// every gate gets its button at the start of its first lane, and only those of wave 0
        /// show, until pressed.
        /// </summary>
        void Start()
        {
            for (int i = 0; i < gates.Count; i++)
            {
                if (gates[i].lines.Count > 0 && gates[i].lines[0].points.Count > 0)
                {
                    StartButtonManager.Instance.RegisterButton(gates[i].lines[0].points[0], i);
                }
            }
            StartButtonManager.Instance.HideAllBtn();
            ShowStartWaveButton(0);
        }

        void OnDestroy()
        {
            if (Instance == this)
            {
                Instance = null;
            }
        }

        /// <summary>
        /// A lane of the gate taken at random, so the enemies of one gate spread over its lanes.
        /// </summary>
        public WayPoint GetWayPoint(int gate)
        {
            List<WayPoint> lines = gates[gate].lines;
            return lines[UnityEngine.Random.Range(0, lines.Count)];
        }

        public WayPoint GetWayPoint(int gate, int line)
        {
            return gates[gate].lines[line];
        }

        /// <summary>
        /// Shows the button of each gate the coming wave uses; a duration of 0 or less keeps it
        /// shown until it is pressed.
        /// </summary>
        public void ShowStartWaveButton(float duration)
        {
            List<int> usedGate = GameData.Instance.usedGate;
            for (int i = 0; i < usedGate.Count; i++)
            {
                StartButtonManager.Instance.ShowButton(usedGate[i], duration);
            }
        }
    }
}
