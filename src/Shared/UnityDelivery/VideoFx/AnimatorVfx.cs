/*
 * Spawns a copy of a VFX prefab as a child and plays it through the Animator on the copy's first
 * child. Animation events and a final "exit" are reported to the caller as a string stream. Init
 * runs lazily, once, from Awake or from whichever public call comes first. Show restarts the copy,
 * fires an optional trigger and wires events into a new subject. Hide deactivates the copy and
 * disposes everything held in tasks. Enabling or disabling the component also hides the effect.
 */
using System;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using Garvotor.Utilities.Rx;

namespace Garvotor.Fenix.Shared.UnityDelivery.VideoFx
{
    public class AnimatorVfx : MonoBehaviour
    {
        public const string ExitEvent = "exit";

        [SerializeField] private GameObject vfxPrefab;

        /// <summary>
        /// Holds the event and exit subscriptions made by Show; Hide disposes them all together.
        /// </summary>
        private readonly Disposer tasks = Disposer.Create();
        private bool initialized;
        
        private GameObject instance;
        private Animator animator;
        
        private void Awake()
        {
            Init();
        }

        private void Init()
        {
            if (initialized)
                return;

            instance = Instantiate(vfxPrefab);
            instance.transform.SetParent(transform, false);
            animator = GetAnimator(instance);
            initialized = true;
        }

        public IObservable<string> Show(string triggerName = "")
        {
            Init();
            // Switching the copy off and then on restarts its Animator from the default state, so
            // a Show while the effect is already visible replays it from the beginning.
            instance.SetActive(false);
            instance.SetActive(true);
            SetAnimationTrigger(triggerName);
            Subject<string> animationEvents = new Subject<string>();
            EmitOnEvents(animationEvents);
            EmitOnExit(animationEvents);
            return animationEvents;
        }

        public void Hide()
        {
            Init();
            instance.SetActive(false);
            tasks.Dispose();
        }

        private void OnEnable()
        {
            Hide();
        }

        private void OnDisable()
        {
            Hide();
        }

        private void SetAnimationTrigger(string triggerName)
        {
            // With the default empty name no trigger is set, and the Animator plays from its entry
            // state.
            if (triggerName.Length > 0)
                animator.SetTrigger(triggerName);
        }

        private void EmitOnEvents(Subject<string> subject)
        {
            AnimatorEventHandler eventsHandler = animator.GetComponent<AnimatorEventHandler>();
            // A VFX with no AnimatorEventHandler still works, but its stream carries only the
            // final "exit" event.
            if (eventsHandler == null)
                return;
            var disposable = eventsHandler.events.Subscribe(subject.OnNext);
            tasks.Add(disposable);
        }

        private void EmitOnExit(Subject<string> subject)
        {
            // On state machine exit the subscriber gets "exit", then completion. Hide then runs,
            // which deactivates the copy and disposes this subscription along with the event
            // relay.
            var disposable = animator.GetBehaviour<ObservableStateMachineTrigger>().OnStateMachineExitAsObservable().Subscribe(
                _ =>
                {
                    subject.OnNext(ExitEvent);
                    subject.OnCompleted();
                    Hide();
                }
            );
            tasks.Add(disposable);
        }

        private Animator GetAnimator(GameObject parent)
        {
            // The prefab must have at least one child, and that first child must carry the
            // Animator; otherwise Init fails during Awake.
            Transform animatorTransform = parent.transform.GetChild(0);
            Animator animator = animatorTransform.GetComponent<Animator>();
            if (animator == null)
                throw new Exception("Cannot find Animator in vfx first child");
            return animator;
        }
    }
}
