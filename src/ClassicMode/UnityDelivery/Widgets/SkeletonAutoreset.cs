/*
 * Resets a Spine skeleton to its setup pose whenever its animation state starts an animation, so
 * bones and slots changed by an earlier animation don't carry into the next one. It must sit on
 * the same GameObject as the SkeletonAnimation; otherwise it only logs.
 */
using Spine;
using Spine.Unity;
using UnityEngine;

namespace Garvotor.Fenix.ClassicMode.UnityDelivery.Widgets
{
    public class SkeletonAutoreset : MonoBehaviour
    {
        void Start()
        {
            var skeletonAnimation = GetComponent<SkeletonAnimation>();
            if (skeletonAnimation == null)
            {
                Debug.Log(
                        "SkeletonAutoreset uses GetComponent and needs to be attached on the" +
                        " same GameObject as the SkeletonAnimation component.");
                return;
            }
            var skeleton = skeletonAnimation.skeleton;
            if (skeleton == null) return;
            var state = skeletonAnimation.state;
            if (state == null) return;
            state.Start += delegate { skeleton.SetToSetupPose(); };
        }
    }
}
