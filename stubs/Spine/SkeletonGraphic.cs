// Stand-in for the spine-unity components (namespace Spine.Unity) that the game uses: they draw nothing; SkeletonGraphic
// advances its AnimationState on the frame loop, so animations complete and fire their events.
using System.Collections.Generic;
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonGraphic : MonoBehaviour
    {
        public string initialSkinName;
        public float timeScale = 1f;

        AnimationState state;

        public AnimationState AnimationState
        {
            get
            {
                if (state == null)
                    Initialize(false);
                return state;
            }
        }

        // Builds the skeleton anew; with overwrite the animation state is a new one, without its handlers.
        public void Initialize(bool overwrite)
        {
            if (state != null && !overwrite)
                return;
            state = new AnimationState();
        }

        void Awake()
        {
            Initialize(false);
        }

        void Update()
        {
            AnimationState.Update(Time.deltaTime * timeScale);
        }
    }

    public class BoneFollowerGraphic : MonoBehaviour
    {
        public SkeletonGraphic skeletonGraphic;
        public string boneName;

        public void SetBone(string name)
        {
            boneName = name;
        }
    }

    public class SkeletonUtilityBone : MonoBehaviour
    {
    }

    public class SkeletonUtility : MonoBehaviour
    {
        readonly List<SkeletonUtilityConstraint> constraints = new List<SkeletonUtilityConstraint>();

        public void RegisterConstraint(SkeletonUtilityConstraint constraint)
        {
            constraints.Add(constraint);
        }

        public void UnregisterConstraint(SkeletonUtilityConstraint constraint)
        {
            constraints.Remove(constraint);
        }
    }
}
