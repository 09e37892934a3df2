/*
 * Unity side of the mission widget. It shows one of four states: locked, start, in progress, or
 * feature locked by level. It fills the task counter and progress slider, and it switches the
 * in-progress area between the task counter and a collect prompt driven by color and scale tweens.
 * Every button in missionButtons raises the same OnClick. The collect tweens live in a disposer
 * that is cleared on each ToggleCollect call and when the object is disabled.
 */
using System;
using Garvotor.Fenix.Missions.Presentation.Widget;
using Garvotor.Fenix.UnityDelivery.Widgets;
using Garvotor.UnityTranslationClient;
using Garvotor.Utilities.Rx;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Garvotor.Fenix.Missions.UnityDelivery.Widget
{
    public class UnityMissionWidget : MonoBehaviour, MissionWidget
    {
 #pragma warning disable 649 
        [SerializeField] private GameObject lockedObject;
        [SerializeField] private GameObject startMissionObject;
        [SerializeField] private GameObject inProgressObject;
        [SerializeField] private MissionLocked missionsLocked;
        /// <summary>
        /// All buttons in this array raise the same OnClick, which the presenter subscribes to.
        /// </summary>
        [SerializeField] private Button[] missionButtons;

        [SerializeField] private ColorTweener collectColorTween;
        [SerializeField] private ScaleTweener collectScaleTween;
        [SerializeField] private Color defaultCollectButtonColor;

        [SerializeField] private GameObject taskCounterHolder;
        [SerializeField] private GameObject collectHolder;

        [SerializeField] private ParameterizedLocalizedTextMeshPro taskCounter;
        [SerializeField] private Slider taskProgress;
        [SerializeField] private TMPro.TextMeshProUGUI taskProgressPercentage;
        #pragma warning restore 649
        private readonly Disposer subscriptions = new Disposer();

        public event Action OnClick;

        void Awake()
        {
            // The state objects start inactive, so nothing shows until the presenter calls Show.
            foreach(var button in missionButtons)
            {
                button.onClick.AddListener(()=>
                {
                    OnClick();
                });
            }
            
            lockedObject.SetActive(false);
            startMissionObject.SetActive(false);
            inProgressObject.SetActive(false);
            missionsLocked.button.gameObject.SetActive(false);
        }

        /// <summary>
        /// For any of the four listed states exactly one of the four objects ends up active. The
        /// widget itself is activated last, which undoes an earlier Hide.
        /// </summary>
        public void Show(State state)
        {
            lockedObject.SetActive(state == State.Locked);
            startMissionObject.SetActive(state == State.StartMission);
            inProgressObject.SetActive(state == State.InProgress);
            missionsLocked.button.gameObject.SetActive(state == State.LockedFeature);

            gameObject.SetActive(true);
        }

        /// <summary>
        /// The texts are written before Show, so they are already in place when the feature-locked
        /// button appears.
        /// </summary>
        public void Show(State state, string message, string tooltip)
        {
            missionsLocked.buttonText.text = message;
            missionsLocked.tooltipText.text = tooltip;
            Show(state);
        }
        
        public void Hide()
        {
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Disabling the widget, for example through Hide, stops the collect tweens. Nothing here
        /// restarts them on enable; they start again only when ToggleCollect(true) runs.
        /// </summary>
        void OnDisable()
        {
            subscriptions.Dispose();            
        }

        public void SetTaskLabel(int currentTask, int totalTasks)
        {
            taskCounter.RefreshByPositionWithKey("TID_mission_task_progress", currentTask, totalTasks);
        }

        /// <summary>
        /// The slider takes the ratio directly and the label rounds it to a percent: 0.75 shows 75%
        /// and 0.333 shows 33%.
        /// </summary>
        public void SetTaskSlider(float value)
        {
            taskProgress.value = value;
            taskProgressPercentage.text = Mathf.RoundToInt(value * 100) + "%";
        }

        public void ToggleCollect(bool active)
        {
            // The collect holder and the task counter swap: true shows collect and hides the
            // counter, false does the reverse.
            collectHolder.SetActive(active);
            taskCounterHolder.SetActive(!active);
            subscriptions.Dispose();

            if (active)
            {
                // Each call with true starts new tweens and adds them to the disposer; tweens from
                // earlier calls are disposed first.
                var colorSubscription = collectColorTween.Play().Subscribe();
                var scaleSubscription = collectScaleTween.Play().Subscribe();
                
                subscriptions.Add(colorSubscription);
                subscriptions.Add(scaleSubscription);
            }
            else
            {
                // Once the tweens are stopped, color and scale are reset so the button does not
                // stay at the last tween value.
                collectColorTween.GetComponent<Graphic>().color = defaultCollectButtonColor;
                collectScaleTween.transform.localScale = Vector3.one;
            }
        }
    }

	/// <summary>
	/// Groups the feature-locked button with its label and tooltip texts so all three can be
	/// assigned in the Inspector. Show with a message and tooltip writes both texts.
	/// </summary>
	[Serializable]
    public class MissionLocked
    {    
        public Button button;
        public TMPro.TextMeshProUGUI buttonText;
        public TMPro.TextMeshProUGUI tooltipText;
    }
}
