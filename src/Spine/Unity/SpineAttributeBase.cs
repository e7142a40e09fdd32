/*
 * Inspector attributes for Spine fields. The abstract base holds shared picker options, namely
 * data field, prefix filter, a None entry and a text fallback. SpineAtlasRegion derives from
 * PropertyAttribute directly, so it does not get those options.
 */
using UnityEngine;

namespace Spine.Unity {
	[System.AttributeUsage(System.AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
	public abstract class SpineAttributeBase : PropertyAttribute {

		public string dataField = string.Empty;
		public string startsWith = string.Empty;
		public bool includeNone = true;
		public bool fallbackToTextField = false;

		protected SpineAttributeBase () { }
	}

	public class SpineAtlasRegion : PropertyAttribute {
		public string atlasAssetField;

		/// <summary>
		/// Leaving the argument out stores an empty field name.
		/// </summary>
		public SpineAtlasRegion (string atlasAssetField = "") {
			this.atlasAssetField = atlasAssetField;
		}
	}
}
