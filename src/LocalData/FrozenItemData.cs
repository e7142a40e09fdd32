/*
 * Item data that adds a slow duration, read as a float from the "duration" column after
 * ItemBaseItemData has parsed the cooldown and the base fields.
 */
using System.Collections.Generic;
using UnityEngine;

namespace LocalData
{
    public class FrozenItemData : ItemBaseItemData
    {
        private float slowTime;

        public FrozenItemData()
        {

        }

        public float SlowTime
        {
            get { return slowTime; }
        }

        public override void ParseData(Dictionary<string, string> data)
        {
            base.ParseData(data);

            if (data == null)
            {
                return;
            }

            #region PARSE COMMON DATA
            if (data.ContainsKey("duration"))
            {
                // float.Parse(string) uses the current culture, so how a value such as "1.5" reads
                // depends on the decimal separator in effect.
                slowTime = float.Parse(data["duration"]);
            }
            #endregion
        }
    }
}
