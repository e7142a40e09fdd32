/*
 * Item data for a heal area that reads its radius, duration and heal per second from
 * "area_of_effect", "duration" and "heal_per_sec". This runs after the base classes parse the
 * cooldown and common fields. A missing key leaves its field unchanged, which is 0 on a new
 * object.
 */
using System.Collections.Generic;
using UnityEngine;

namespace LocalData
{
    public class HealingWardItemData : ItemBaseItemData
    {

        private float healRange;
        private float healTime;
        private float healPerSec;

        public HealingWardItemData()
        {

        }

        public float HealRange
        {
            get { return healRange; }
        }

        public float HealTime
        {
            get { return healTime; }
        }

        public float HealPerSec
        {
            get { return healPerSec; }
        }

        public override void ParseData(Dictionary<string, string> data)
        {
            base.ParseData(data);

            if (data == null)
            {
                return;
            }

            #region PARSE COMMON DATA
            if (data.ContainsKey("area_of_effect"))
            {
                healRange = float.Parse(data["area_of_effect"]);
            }
            // FrozenItemData also reads the "duration" column, where it becomes the slow time
            // instead.
            if (data.ContainsKey("duration"))
            {
                healTime = float.Parse(data["duration"]);
            }
            if (data.ContainsKey("heal_per_sec"))
            {
                healPerSec = float.Parse(data["heal_per_sec"]);
            }
            #endregion
        }
    }
}
