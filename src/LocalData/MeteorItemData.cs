/*
 * Item data for a meteor strike that reads a meteor count as an int, and damage, area of effect
 * and explode radius as floats, on top of the cooldown parsed by ItemBaseItemData.
 */
using System.Collections.Generic;
using Data;
using UnityEngine;

namespace LocalData
{
    public class MeteorItemData : ItemBaseItemData
    {
        private int numOfMeteor;
        private float damage;
        private float aoE;
        private float radius;

        public MeteorItemData()
        {

        }

        public int NumOfMeteor
        {
            get { return numOfMeteor; }
        }

        public float Damage
        {
            get { return damage; }
        }

        public float AoE
        {
            get { return aoE; }
        }

        public float Radius
        {
            get { return radius; }
        }

        public override void ParseData(Dictionary<string, string> data)
        {
            base.ParseData(data);

            if (data == null)
            {
                return;
            }

            #region PARSE COMMON DATA
            if (data.ContainsKey("num_of_meteor"))
            {
                // int.Parse throws FormatException on a decimal such as "2.5", unlike the float
                // columns below.
                numOfMeteor = int.Parse(data["num_of_meteor"]);
            }
            if (data.ContainsKey("damage"))
            {
                damage = float.Parse(data["damage"]);
            }
            // The "area_of_effect" column feeds AoE and "explode_radius" feeds Radius; the two are
            // stored independently of each other.
            if (data.ContainsKey("area_of_effect"))
            {
                aoE = float.Parse(data["area_of_effect"]);
            }
            if (data.ContainsKey("explode_radius"))
            {
                radius = float.Parse(data["explode_radius"]);
            }
            #endregion
        }
    }
}
