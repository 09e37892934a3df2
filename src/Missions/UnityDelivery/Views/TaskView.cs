/*
 * One task row on the mission screen. It passes on claim clicks and collect-animation-finished
 * events from its child components, fills its texts and progress, and picks one of four animator
 * bools. The Show*Task methods only record the name of the bool to use. Update sets that bool to
 * true once for each change.
 */
using System;
using Garvotor.UnityTranslationClient;
using UnityEngine;
using UnityEngine.UI;

namespace Garvotor.Fenix.Missions.UnityDelivery.Views
{
    public class TaskView : MonoBehaviour
    {
        #pragma warning disable 649
        [SerializeField] private ProgressContainer progressContainer;
        [SerializeField] private CollectContainer collectContainer;
        [SerializeField] private TaskViewCollectAnimation animation;

        [SerializeField] private TMPro.TextMeshProUGUI reward;
        [SerializeField] private ParameterizedLocalizedTextMeshPro title;
        [SerializeField] private TMPro.TextMeshProUGUI info;

        [SerializeField] private Animator transitionAnimator;
        #pragma warning restore 649

        private string animationState, previousAnimationState;

        /// <summary>
        /// Add and remove go straight to the child CollectContainer's event, so handlers are stored
        /// on that component, not on this one.
        /// </summary>
        public virtual event Action OnClaimReward
        {
            add { collectContainer.OnClaim += value; }
            remove { collectContainer.OnClaim -= value; }
        }

        /// <summary>
        /// Forwards to the child collect animation's event in the same way as OnClaimReward.
        /// </summary>
        public virtual event Action OnClaimRewardAnimationFinish
        {
            add { animation.OnCollectAnimationFinish += value; }
            remove { animation.OnCollectAnimationFinish -= value; }
        }

        public virtual void ShowLockedTask()
        {
            animationState = "LockedBool";
        }

        public virtual void ShowProgressTask()
        {
            animationState = "ProgressBarBool";
        }

        public virtual void ShowProgress(int current, int total)
        {
            progressContainer.SetProgress(current, total);
        }

        /// <summary>
        /// The claim button is enabled before the animator moves to the collect state.
        /// </summary>
        public virtual void ShowCollectableTask()
        {
            collectContainer.Enable();

            animationState = "CollectBool";
        }

        public virtual void ShowFinishedTask()
        {
            animationState = "FinishedBool";
        }

        public virtual void ShowReward(int reward)
        {
            // A reward of 3 is shown as x3.
            this.reward.text = "x" + reward;
        }

        public virtual void ShowTaskOfInfo(int current, int total)
        {
            title.RefreshByPositionWithKey("TID_mission_task_progress", current, total);
        }

        public virtual void ShowTaskGoal(string description)
        {
            info.text = description;
        }

        public virtual void DisableCollectButton()
        {
            collectContainer.Disable();
        }

        /// <summary>
        /// Comparing against the last applied state makes SetBool run once per change, so calling
        /// the same Show method twice applies nothing new. Before the first Show call both values
        /// are null and nothing is applied.
        /// </summary>
        void Update()
        {
            if (animationState != previousAnimationState)
            {
                previousAnimationState = animationState;
                transitionAnimator.SetBool(animationState, true);
            }
        }
    }
}
