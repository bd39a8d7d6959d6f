// Stand-in for the Spine runtime (Spine, Spine.Unity): SkeletonAnimation and its AnimationState, which only hands back a TrackEntry holding what was set.
using UnityEngine;

namespace Spine
{
    public class TrackEntry
    {
        public int TrackIndex;
        public string AnimationName;
        public bool Loop;
    }

    public class AnimationState
    {
        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop) =>
            new TrackEntry { TrackIndex = trackIndex, AnimationName = animationName, Loop = loop };
    }
}

namespace Spine.Unity
{
    public class SkeletonAnimation : MonoBehaviour
    {
        [System.NonSerialized] Spine.AnimationState state;

        public Spine.AnimationState AnimationState
        {
            get
            {
                if (state == null) state = new Spine.AnimationState();
                return state;
            }
        }
    }
}
