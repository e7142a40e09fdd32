/*
 * Abstract base for bone constraints that subclasses implement through DoUpdate. When enabled, the
 * component takes the SkeletonUtilityBone on the same object, finds a SkeletonUtility on this
 * object or a parent, and registers itself there. It unregisters when disabled. Because of
 * ExecuteInEditMode, this registration also runs in the editor.
 */
using UnityEngine;

namespace Spine.Unity {
	[RequireComponent(typeof(SkeletonUtilityBone))]
	[ExecuteInEditMode]
	public abstract class SkeletonUtilityConstraint : MonoBehaviour {
		protected SkeletonUtilityBone utilBone;
		protected SkeletonUtility skeletonUtility;

		public abstract void DoUpdate ();

		protected virtual void OnEnable () {
			utilBone = GetComponent<SkeletonUtilityBone>();
            // A SkeletonUtility must exist here or above, or the next line fails.
            skeletonUtility = transform.GetComponentInParent<SkeletonUtility>();
            skeletonUtility.RegisterConstraint(this);
		}

		protected virtual void OnDisable () {
			skeletonUtility.UnregisterConstraint(this);
		}
	}
}
