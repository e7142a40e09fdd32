/*
 * Holds one rune's type, star and level; the three-argument constructor also looks up its value
 * from RuneData.
 */
using UnityEngine;

namespace Rune {
	public class BaseRune {
		public RUNE_TYPE type;

		public int star;

		public int level;

		public float value;

		public BaseRune() {
		}

		public BaseRune(RUNE_TYPE type, int star, int level) {
			this.type = type;
			this.star = star;
			this.level = level;

			this.value = Singleton<RuneData>.Instance.GetRuneValue(type, star, level);
		}

		public override string ToString() {
			// Example: type 3, star 2, level 5 gives "3_2_5".
			return (((int)type) + "_" + star + "_" + level);
		}
	}
}
