/*
 * Base for cooldown-using items: it adds one float, read from the "cooldown" column, to the fields
 * parsed by BaseItemData. The Frozen, Galio, HealingWard and Meteor item types derive from it.
 */
using System.Collections.Generic;
using UnityEngine;
namespace LocalData
{
    public class ItemBaseItemData : BaseItemData
    {

        private float cooldown;

        public ItemBaseItemData()
        {

        }

        public float Cooldown
        {
            get { return cooldown; }
        }

        public override void ParseData(Dictionary<string, string> data)
        {
            base.ParseData(data);

            if (data == null)
            {
                return;
            }

            #region PARSE COMMON DATA
            if (data.ContainsKey("cooldown"))
            {
                cooldown = float.Parse(data["cooldown"]);
            }
            #endregion
        }
    }
}
