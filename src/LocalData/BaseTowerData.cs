using System.Collections.Generic;
using UnityEngine;

namespace LocalData {
    /// <summary>
    /// Base tower data. using for luistier, archer, sorcerer, assassin and dwarrow
    /// </summary>
    public class BaseTowerData : BaseUnitData {
        // extend from base unit data

        private int level;
        private int branch;

        public override void ParseData(Dictionary<string, string> data) {
            // Tower rows also carry level and branch. A non-numeric value throws.
            base.ParseData(data); // unitdata id = level tower
            if (data.ContainsKey("level")) {
                level = int.Parse(data["level"]);
            }
            if (data.ContainsKey("branch")) {
                branch = int.Parse(data["branch"]);
            }
        }

        public virtual int Level {
            get {
                return level;
            }
        }

        public virtual int Branch {
            get {
                return branch;
            }
        }
    }
}
