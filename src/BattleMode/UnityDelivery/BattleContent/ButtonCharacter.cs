/*
 * Switches a category character through the animator's "Active" bool, either at once or through
 * the "ForceAnim" trigger followed by a wait, and tracks the result in Showing.
 */
using System;
using Garvotor.Fenix.Shared.Core.Domain;
using UniRx;
using UnityEngine;

namespace Garvotor.Fenix.BattleMode.UnityDelivery.BattleContent
{
    public class ButtonCharacter : MonoBehaviour, AnimableCategory
    {
        private const string AnimBoolKey = "Active";
        private const string ForceAnimTriggerKey = "ForceAnim";

        [SerializeField] private Category category;
        
        private Animator animator;
        
        public bool Showing { get; private set; }

        private void Awake()
        {
            animator = GetComponent<Animator>();
        }

        public void Show()
        {
            Showing = true;
            animator.SetBool(AnimBoolKey, true);
            // Clearing the trigger drops any forced transition still queued by an earlier animated
            // call.
            animator.ResetTrigger(ForceAnimTriggerKey);
        }

        public void Hide()
        {
            Showing = false;
            animator.SetBool(AnimBoolKey, false);
            animator.ResetTrigger(ForceAnimTriggerKey);
        }

        /// <summary>
        /// Nothing changes until subscribed. If the animator bool already shows the character, it
        /// completes at once; otherwise it sets Showing, fires the trigger, sets the bool, then
        /// waits 0.5 s before emitting.
        /// </summary>
        public IObservable<Unit> ShowAnimated()
        {
            if (animator.GetBool(AnimBoolKey)) return Observable.ReturnUnit();

            return Observable.ReturnUnit()
                .Do(_ => Showing = true)
                .Do(_ => animator.SetTrigger(ForceAnimTriggerKey))
                .Do(_ => animator.SetBool(AnimBoolKey, true))
                .Delay(TimeSpan.FromSeconds(.5f));
        }

        public IObservable<Unit> HideAnimated()
        {
            if (!animator.GetBool(AnimBoolKey)) return Observable.ReturnUnit();

            return Observable.ReturnUnit()
                .Do(_ => Showing = false)
                .Do(_ => animator.SetTrigger(ForceAnimTriggerKey))
                .Do(_ => animator.SetBool(AnimBoolKey, false))
                .Delay(TimeSpan.FromSeconds(.66f));
        }
        
        public Category Category()
        {
            return category;
        }
    }
}
