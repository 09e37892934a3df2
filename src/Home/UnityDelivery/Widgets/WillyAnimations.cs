/*
 * Runs a repeating Spine animation cycle while the object is enabled: idle on track 0, a random
 * pause, one random pointing animation, a fixed wait, then the cycle again.
 */
using System;
using Spine.Unity;
using UniRx;
using UnityEngine;

namespace Garvotor.Fenix.Home.UnityDelivery.Widgets
{
    public class WillyAnimations : MonoBehaviour
    {
        private Spine.Unity.SkeletonGraphic spineGraphic;
        /// <summary>
        /// Wait after a pointing animation starts, before the cycle returns to idle.
        /// </summary>
        private readonly TimeSpan AnimationDuration = TimeSpan.FromSeconds(3);
        private const float MinIdleDuration = 1.5f;
        private const float MaxIdleDuration = 3.5f;

        private readonly string[] Animations = new string[3] {"Pointing1", "Pointing2", "Pointing3"};

        private void Awake()
        {
            spineGraphic = GetComponent<SkeletonGraphic>();
        }
        
        private void OnEnable()
        {
            // IdleDuration is evaluated once while the chain is built, so every cycle within one
            // enabled period waits the same randomly picked 1.5 to 3.5 seconds; the next OnEnable
            // picks a new value. RepeatUntilDisable ends the loop when the object is disabled.
            Observable.ReturnUnit()
                .Do(_ => PlayIdleAnimation())
                .Delay(IdleDuration())
                .Do(_ => PlayRandomAnimation())
                .Delay(AnimationDuration)
                .RepeatUntilDisable(gameObject)
                .Subscribe();
        }

        private void PlayIdleAnimation()
        {
            // true loops the idle animation until a pointing animation replaces it on track 0.
            spineGraphic.AnimationState.SetAnimation(0, "Idle", true);
        }

        private void PlayRandomAnimation()
        {
            // Random.Range with int arguments excludes its upper bound, so it yields indexes 0 to
            // 2, which cover all three names.
            var randomAnimIndex = UnityEngine.Random.Range(0, Animations.Length);
            // false plays the pointing animation once; the next cycle's idle call replaces it.
            spineGraphic.AnimationState.SetAnimation(0, Animations[randomAnimIndex], false);
        }

        private TimeSpan IdleDuration()
        {
            return TimeSpan.FromSeconds(UnityEngine.Random.Range(MinIdleDuration, MaxIdleDuration));
        }
    }
}
