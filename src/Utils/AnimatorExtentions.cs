/*
 * Animator helpers that fire a trigger and return an observable that emits once when the current
 * state has played far enough. They rely on an ObservableStateMachineTrigger behaviour on the
 * animator. Without one, the observable emits right away.
 */
using UnityEngine;
using UniRx;
using UniRx.Triggers;

namespace Garvotor.Fenix.Utils
{
    public static class AnimatorExtentions
    {
        /// <summary>
        /// The trigger is set at once, before anything subscribes to the returned observable.
        /// </summary>
        public static IObservable<Unit> SetTriggerAndWaitCompletition(this Animator animator, string triggerName,
            float timeToConsiderComplete = 1)
        {
            animator.SetTrigger(triggerName);
            return OnStateComplete(animator, timeToConsiderComplete);
        }

        public static IObservable<Unit> OnStateComplete(this Animator animator, float timeToConsiderComplete = 1)
        {
            // Each call gets its own highest-seen value, captured by the closures below.
            var lastUpdateTime = 0f;
            var behaviour = animator.GetBehaviour<ObservableStateMachineTrigger>();

            if (behaviour == null)
            {
                // Without the state-machine behaviour, no progress can be watched, so completion
                // is reported immediately.
                return Observable.ReturnUnit();
            }

            return behaviour
                .OnStateUpdateAsObservable()
                .Do(info =>
                {
                    // Keeps the highest normalizedTime seen so far. Do runs before First for each
                    // update.
                    if (lastUpdateTime < info.StateInfo.normalizedTime)
                    {
                        lastUpdateTime = info.StateInfo.normalizedTime;
                    }
                })
                .First(info =>
                    info.StateInfo.normalizedTime >= timeToConsiderComplete ||
                    lastUpdateTime > info.StateInfo.normalizedTime)
                .AsUnitObservable();
        }
    }
}
