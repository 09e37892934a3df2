// Stand-in for the Spine runtime (skeletal animation for Unity): skeletons and animation tracks with no drawing.
using System;
using UnityEngine.UI;

namespace Spine
{
    public class Skeleton
    {
        public void SetToSetupPose()
        {
        }
    }

    public class TrackEntry
    {
    }

    public class AnimationState
    {
        public delegate void TrackEntryDelegate(TrackEntry trackEntry);

        public event TrackEntryDelegate Start;

        /// <summary>
        /// Any animation name is accepted and no track is kept, while Spine throws for a name its
        /// skeleton data lacks.
        /// </summary>
        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            var entry = new TrackEntry();
            Start?.Invoke(entry);
            return entry;
        }
    }
}

namespace Spine.Unity
{
    public class SkeletonGraphic : MaskableGraphic
    {
        public Skeleton Skeleton { get; } = new Skeleton();
        public AnimationState AnimationState { get; } = new AnimationState();
        public float timeScale { get; set; } = 1;
    }

    public class SkeletonAnimation : UnityEngine.MonoBehaviour
    {
        public Skeleton skeleton { get; } = new Skeleton();
        public AnimationState state { get; } = new AnimationState();
    }
}
