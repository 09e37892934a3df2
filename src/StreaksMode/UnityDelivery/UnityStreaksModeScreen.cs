/*
 * MonoBehaviour behind the streaks screen. It forwards button clicks as events and shows or hides
 * by toggling its GameObject. It drives two Animators and exposes their progress as observables
 * that emit once, near the end of a state. Awake wires the buttons and then hides the screen.
 */
using System;
using System.Collections;
using Garvotor.Fenix.StreaksMode.Presentation;
using Garvotor.Fenix.StreaksMode.UnityDelivery.Views;
using UniRx;
using System.Collections.Generic;
using System.Linq;
using Garvotor.Fenix.Shared.UnityDelivery.VideoFx;
using Garvotor.Fenix.Utils;
using UnityEngine;
using UnityEngine.UI;
using UniRx.Triggers;
using TMPro;

namespace Garvotor.Fenix.StreaksMode.UnityDelivery
{
    public class UnityStreaksModeScreen : MonoBehaviour, StreaksModeScreen, BackAble
    {
        [SerializeField] private Button goBackButton;
        [SerializeField] private Button gameStartButton;
        [SerializeField] private Transform stagesContainer;
        [SerializeField] private TextMeshProUGUI timer;
        [SerializeField] private Button rulesButton;
        [SerializeField] private Animator arrows;
        [SerializeField] private SimpleVfx leftConfettiVfx;
        [SerializeField] private SimpleVfx rightConfettiVfx;

        private Animator animator;
        
        public event Action OnBackButtonClick;
        public event Action OnGameStartButtonClick;
        public event Action OnRulesButtonClick;

        private void Awake()
        {
            goBackButton.onClick.AddListener(() =>
            {
                // Invoked without a null check, so the presenter must subscribe before any click
                // arrives.
                OnBackButtonClick();
            } );
            
            gameStartButton.onClick.AddListener(() =>
            {
                OnGameStartButtonClick();
            } );

            rulesButton.onClick.AddListener(() =>
            {
                OnRulesButtonClick();
            } );

            // The first Animator found on this object or its children; it is separate from the
            // serialized arrows Animator.
            animator = GetComponentInChildren<Animator>();
            Hide();
        }

        public virtual void Show()
        {
            gameObject.SetActive(true);
        }

        public virtual IObservable<Unit> PlayInitialAnimation()
        {
            animator.SetTrigger("initialAnimation");
            // Waits for the first state update past 90% normalized time on that animator's
            // ObservableStateMachineTrigger, then emits one Unit and completes.
            return animator.GetBehaviour<ObservableStateMachineTrigger>().OnStateUpdateAsObservable().First(info => info.StateInfo.normalizedTime > 0.9f).AsUnitObservable();
        }

        public virtual void Hide()
        {
            gameObject.SetActive(false);
        }

        public virtual void Refresh()
        {
            // Deactivating and reactivating runs OnDisable and OnEnable on active children, which
            // resets each stage widget's state objects.
            Hide();
            Show();
        }

        public virtual IObservable<Unit> SetArrowPosition(int currentStage)
        {
            // Indices 0 to 3 map to trigger names, for example 2 fires "thirdStage". Index 4 or
            // more throws ArgumentOutOfRangeException.
            var positions = new ArrayList{"firstStage", "secondStage", "thirdStage","fourthStage"};
            arrows.SetTrigger(positions[currentStage].ToString());
            
            return arrows.GetBehaviour<ObservableStateMachineTrigger>().OnStateUpdateAsObservable().First(onStateInfo => onStateInfo.StateInfo.normalizedTime > 0.9f).AsUnitObservable();
        }

        public virtual List<StageWidget> GetStages()
        {
            // Includes inactive widgets. The order is reversed so that the last child in the
            // hierarchy becomes stage 0; for children A, B, C the list is C, B, A.
            return stagesContainer.GetComponentsInChildren<UnityStageWidget>(true).Reverse().Select(a => (StageWidget) a).ToList();
        }

        public virtual void UpdateTime(string time)
        {
            timer.text = time;
        }

        public virtual void PlayConfettis()
        {
            leftConfettiVfx.Show();
            rightConfettiVfx.Show();
        }

        public void OnBack()
        {
            goBackButton.SimulateClick();
        }
    }
}
