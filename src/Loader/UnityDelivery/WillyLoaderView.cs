/*
 * Loader view driven by an Animator. Begin and End keep a count of running loads. A positive count
 * activates the object; a count at zero or below sets the "close" trigger and deactivates the
 * object once the state machine exits. SetupObservable holds each source value until the
 * animator's OnStateComplete(1f) stream emits.
 */
using System;
using Garvotor.Fenix.Utils;
using UnityEngine;
using UniRx;
using UniRx.Triggers;

namespace Garvotor.Fenix.Loader.UnityDelivery
{
    public class WillyLoaderView : MonoBehaviour, LoaderView
    {
        private int inProgress;
        private Animator animator;
        private IDisposable hideSubscription;

        private void Awake()
        {
            // Includes inactive children, since the object is deactivated right after.
            animator = GetComponentInChildren<Animator>(true);
            gameObject.SetActive(false);
        }

        public void Begin()
        {
            inProgress++;
            UpdateActiveState();
        }

        public void End()
        {
            inProgress--;
            UpdateActiveState();
        }

        public IObservable<T> SetupObservable<T>(IObservable<T> source)
        {
            // The value is repeated for each emission of the animator stream.
            return source.SelectMany(value => 
                animator
                    .OnStateComplete(1f)
                    .Select(_ => value));
        }

        private void UpdateActiveState()
        {
            // Re-evaluated on every Begin and End, so each End that reaches zero or lower triggers
            // "close" again.
            if (inProgress > 0)
                Show();
            else
                Hide();
        }

        private void Show()
        {
            // Cancels a pending deactivation, so a Begin that arrives during the close animation
            // keeps the loader visible.
            hideSubscription?.Dispose();
            hideSubscription = null;
            gameObject.SetActive(true); 
        }
        
        private void Hide()
        {
            animator.SetTrigger("close");
            // Each Hide replaces the subscription that deactivates the object on state machine exit.
            hideSubscription?.Dispose();
            hideSubscription = animator.GetBehaviour<ObservableStateMachineTrigger>()
                .OnStateMachineExitAsObservable()
                .Subscribe(_ =>
                {
                    gameObject.SetActive(false);
                });
        }
    }
}
