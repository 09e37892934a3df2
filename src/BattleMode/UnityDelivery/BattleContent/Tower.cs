/*
 * Drives one category's tower (or tie figure) and the character animator paired with it, through
 * an "Active" bool and a "ForceAnim" trigger on both animators. Show and Hide switch both at once.
 * ShowAnimated and HideAnimated stage the switch in timed steps and return an observable that
 * completes after the last delay. Awake must run before any of these, since it fetches the tower's
 * own Animator.
 */
using System;
using Garvotor.Fenix.Shared.Core.Domain;
using Functional.Maybe;
using UniRx;
using UnityEngine;

namespace Garvotor.Fenix.BattleMode.UnityDelivery.BattleContent
{
    public class Tower : MonoBehaviour, AnimableCategory
    {
        /// <summary>
        /// Bool parameter that both animators share; ShowAnimated and HideAnimated read it on the
        /// tower animator to decide whether the tower is already shown.
        /// </summary>
        private const string AnimBoolKey = "Active";
        private const string ForceAnimTriggerKey = "ForceAnim";
        [SerializeField] private Category category;
        [SerializeField] private Animator characterAnimator;
        private Animator animator;
        public bool Showing { get; private set; }

        private void Awake()
        {
            animator = GetComponent<Animator>();
        }

        public void Show()
        {
            // Clearing any ForceAnim trigger left pending by an earlier animated call stops it
            // firing later against the state just set.
            Showing = true;
            animator.SetBool(AnimBoolKey, true);
            animator.ResetTrigger(ForceAnimTriggerKey);

            characterAnimator.SetBool(AnimBoolKey, true);
            characterAnimator.ResetTrigger(ForceAnimTriggerKey);
        }

        public void Hide()
        {
            Showing = false;
            animator.SetBool(AnimBoolKey, false);
            animator.ResetTrigger(ForceAnimTriggerKey);

            characterAnimator.SetBool(AnimBoolKey, false);
            characterAnimator.ResetTrigger(ForceAnimTriggerKey);
        }

        public IObservable<UniRx.Unit> ShowAnimated()
        {
            // The bool is read when this method is called, not on subscription. If it is already
            // true, the result emits at once with no side effects. Otherwise nothing changes until
            // subscription: the tower is triggered first, the character 0.25 s later, and
            // completion follows 0.5 s after that, 0.75 s in all.
            return animator.GetBool(AnimBoolKey)
                ? UniRx.Observable.ReturnUnit()
                : UniRx.Observable.ReturnUnit()
                    .Do(_ => Showing = true)
                    .Do(_ => animator.SetTrigger(ForceAnimTriggerKey))
                    .Do(_ => animator.SetBool(AnimBoolKey, true))
                    .Delay(TimeSpan.FromSeconds(0.25f))
                    .Do(_ => characterAnimator.SetTrigger(ForceAnimTriggerKey))
                    .Do(_ => characterAnimator.SetBool(AnimBoolKey, true))
                    .Delay(TimeSpan.FromSeconds(0.5f));
        }

        public IObservable<UniRx.Unit> HideAnimated()
        {
            // This mirrors ShowAnimated in reverse order. The character leaves first, the tower
            // 0.66 s later, and completion comes 0.16 s after that, 0.82 s in all. If the tower is
            // already inactive, the result emits at once.
            return animator.GetBool(AnimBoolKey)
                ? UniRx.Observable.ReturnUnit()
                    .Do(_ => Showing = false)
                    .Do(_ => characterAnimator.SetTrigger(ForceAnimTriggerKey))
                    .Do(_ => characterAnimator.SetBool(AnimBoolKey, false))
                    .Delay(TimeSpan.FromSeconds(0.66f))
                    .Do(_ => animator.SetTrigger(ForceAnimTriggerKey))
                    .Do(_ => animator.SetBool(AnimBoolKey, false))
                    .Delay(TimeSpan.FromSeconds(0.16f))
                : UniRx.Observable.ReturnUnit();
        }

        public Category Category()
        {
            return category;
        }
    }
}
