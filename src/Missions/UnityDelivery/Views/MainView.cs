/*
 * View for the mission detail screen. The header shows either a countdown or a result title. Task
 * views are created from a prefab inside a container, and the list can scroll with easing to a
 * given task. The back button and the back-key path both raise OnBackAction. Scroll tweens are
 * held in a disposer that Hide disposes, so hiding stops any scroll in progress. Reset destroys
 * every task view created so far.
 */
using System;
using System.Collections.Generic;
using Garvotor.Fenix.Utils;
using Garvotor.UnityTranslationClient;
using Garvotor.Utilities;
using Garvotor.Utilities.Rx;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Garvotor.Fenix.Missions.UnityDelivery.Views
{
    public class MainView : MonoBehaviour, BackAble
    {
        /// <summary>
        /// Tween length passed to RxTween.Make. ScrollInitialPosition 1 is the top on ScrollRect's
        /// vertical normalized scale, where 0 is the bottom.
        /// </summary>
        const int ScrollEasingTime = 1;
        const int ScrollInitialPosition = 1;

        #pragma warning disable 649
        [SerializeField] private Color timeUpColor;
        [SerializeField] private Color missionAccomplishedColor;

        [SerializeField] private Button backButton;

        [SerializeField] private ParameterizedLocalizedTextMeshPro headerLabel;
        [SerializeField] private TMPro.TextMeshProUGUI timeLabel;

        [SerializeField] private TaskView crownsTaskPrefab;

        [SerializeField] private GameObject taskContainer;

        [SerializeField] private ScrollRect scrollRect;

        public AudioClip CollectSound;
        #pragma warning restore 649

        private Disposer disposer;
        private readonly List<TaskView> tasks = new List<TaskView>();

        public event Action OnBackAction;

        /// <summary>
        /// Hide, called at the end, disposes the disposer, so the disposer must be created before
        /// Hide runs.
        /// </summary>
        void Awake()
        {
            backButton.onClick.AddListener(() =>
            {
                OnBackAction();
            });

            disposer = new Disposer();
            Hide();
        }

        public virtual void Show(HeaderState header)
        {
            gameObject.SetActive(true);
            // Every Show starts with the list scrolled to the top.
            scrollRect.verticalNormalizedPosition = ScrollInitialPosition;
            SetHeader(header);
        }

        public virtual void ScrollToTask(int current, int total)
        {
            if (total <= 1)
            {
                return;
            }

            // Maps task number 1..total onto positions 1..0. With total 5, task 1 gives 1 (top),
            // task 3 gives 0.5 and task 5 gives 0 (bottom). The early return for a total of 0 or 1
            // also keeps the divisor above zero.
            float target = 1 - (current - 1f) / (total - 1);
            var origin = scrollRect.verticalNormalizedPosition;

            // The tween starts from the current position, not from the top.
            var easing = RxTween.Make(origin, target, ScrollEasingTime, Easings.QuadInOut);

            var subscription = easing.Subscribe(value => scrollRect.verticalNormalizedPosition = value);

            disposer.Add(subscription);
        }

        /// <summary>
        /// A value other than these three leaves both labels unchanged.
        /// </summary>
        public virtual void SetHeader(HeaderState header)
        {
            if (header == HeaderState.Timer)
            {
                timeLabel.gameObject.SetActive(true);
                headerLabel.gameObject.SetActive(false);
            }
            else if (header == HeaderState.TimedUp)
            {
                timeLabel.gameObject.SetActive(false);
                headerLabel.gameObject.SetActive(true);
                headerLabel.textComponent.color = timeUpColor;
                headerLabel.RefreshByPositionWithKey("TID_stack_lost_title");
            }
            else if (header == HeaderState.MissionComplete)
            {
                timeLabel.gameObject.SetActive(false);
                headerLabel.gameObject.SetActive(true);
                headerLabel.textComponent.color = missionAccomplishedColor;
                headerLabel.RefreshByPositionWithKey("TID_mission_won_title");
            }
        }

        public virtual void SetTime(string time)
        {
            timeLabel.text = time;
        }

        public virtual void Hide()
        {
            gameObject.SetActive(false);
            disposer.Dispose();
        }

        /// <summary>
        /// worldPositionStays is false, so the view takes its layout from the container instead of
        /// keeping its world position. Each view is tracked so Reset can destroy it.
        /// </summary>
        public virtual TaskView CreateCrownsTaskView()
        {
            var taskView = Instantiate(crownsTaskPrefab);
            taskView.transform.SetParent(taskContainer.transform, false);
            tasks.Add(taskView);

            return taskView;
        }

        /// <summary>
        /// Unity's Destroy removes the objects at the end of the frame, while the list is cleared
        /// at once.
        /// </summary>
        public virtual void Reset()
        {
            tasks.ForEach(task =>
            {
                Destroy(task.gameObject);
            });

            tasks.Clear();
        }

        void BackAble.OnBack()
        {
            backButton.SimulateClick();
        }
    }
}
