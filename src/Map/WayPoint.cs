using System;
using System.Collections.Generic;
using UnityEngine;

namespace Map
{
    /// <summary>
    /// One lane of a gate: the points an enemy walks, from the spawn to the exit it defends.
    /// </summary>
    [Serializable]
    public class WayPoint
    {
        /// <summary>
        /// Side of the road the lane keeps to; effects placed beside an enemy use it.
        /// </summary>
        public enum LANE
        {
            MIDDLE,
            LEFT,
            RIGHT
        }

        public List<Vector3> points = new List<Vector3>();
        public LANE myLane;

        /// <summary>
        /// Total length of the path, the sum of its segments.
        /// </summary>
        public float length
        {
            get
            {
                float sum = 0;
                for (int i = 1; i < points.Count; i++)
                {
                    sum += Vector3.Distance(points[i - 1], points[i]);
                }
                return sum;
            }
        }
    }
}
