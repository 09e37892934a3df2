/*
 * Drives the home-screen mission widget. Present picks a visible state from feature flags and
 * fetched mission progress. OnClick, attached to the widget's click event, fetches progress again
 * and then starts, claims or opens the mission through the navigator. Every fetch, start and lose
 * call is wrapped so the loader view shows while it runs. The subscriptions made by Present and
 * OnClick go into the disposer passed in by the parent, so disposing that disposer ends them.
 */
using System;
using Garvotor.Fenix.AppSettings.Core.Domain.Services;
using Garvotor.Fenix.Inventory.Core.Domain;
using Garvotor.Fenix.Loader.Presentation;
using Garvotor.Fenix.Missions.Core;
using Garvotor.Fenix.Missions.Core.Actions;
using Garvotor.Fenix.Shared.Core.Service;
using Garvotor.Fenix.Shared.Infrastructure;
using Garvotor.Translation;
using Garvotor.Utilities.Rx;
using Functional.Maybe;
using UniRx;

namespace Garvotor.Fenix.Missions.Presentation.Widget
{
	    public class MissionWidgetPresenter
    {
        private readonly MissionWidget widget;
        private readonly MissionWidgetNavigator navigator;
        private readonly Metrics metrics;
        private readonly Translator translator;
        private readonly AppSettingsService appSettingsService;
        private readonly Disposer subscriptions;
        private readonly Func<IObservable<Maybe<MissionProgress>>> retrieveMissionProgress;
        private readonly Func<long, int, IObservable<Unit>> loseMission;
        private readonly Func<long, IObservable<Unit>> startMission;
        private readonly Func<bool> isMissionEnabled;
        private readonly Func<bool> isMainFeaturesLockedByUserLevel;
        private readonly Func<Inventory.Core.Actions.MainFeature> missionFeature;
        private readonly Func<Inventory.Core.Actions.Messages.Features> features;

        protected MissionWidgetPresenter()
        {
        }

        /// <summary>
        /// OnClick is attached to the widget's event here, and nothing in this class detaches it,
        /// so the presenter keeps reacting for as long as the widget raises the event.
        /// </summary>
        public MissionWidgetPresenter(MissionWidget widget, Disposer parentSubscriptions,
            RetrieveMissionProgress retrieveMissionProgressAction, LoseMission loseMissionAction,
            StartMission startMissionAction, MissionWidgetNavigator navigator,Metrics metrics, FeatureChecker featureChecker,
            FeaturesService featuresService, Translator translator, Loader.UnityDelivery.LoaderView loader)
        {
            this.widget = widget;
            subscriptions = parentSubscriptions;
            this.navigator = navigator;
            this.metrics = metrics;
            this.translator = translator;

            widget.OnClick += OnClick;

            isMissionEnabled = featureChecker.IsMissionEnabled;
            missionFeature = featuresService.MissionFeature;
            isMainFeaturesLockedByUserLevel = featureChecker.IsMainFeaturesLockedByUserLevel;

            // Each delegate call runs a new Execute wrapped in ShowLoading, so OnClick, which
            // fetches again after starting, shows the loader for each step.
            retrieveMissionProgress = () => Loader.Presentation.Loader.ShowLoading(retrieveMissionProgressAction.Execute(), loader);
            loseMission = (missionId, currentTask) => Loader.Presentation.Loader.ShowLoading(loseMissionAction.Execute(missionId, currentTask), loader);
            startMission = missionId => Loader.Presentation.Loader.ShowLoading(startMissionAction.Execute(missionId), loader);
        }

        /// <summary>
        /// For a fetched mission, metrics are logged first, then one of three branches runs: a
        /// mission available to start is started and then reopened with fresh data, a completed
        /// task opens the screen and claims the reward, and any other state opens the screen with
        /// the current progress. When no mission is returned, navigator.Refresh goes back home.
        /// </summary>
        public virtual void OnClick()
        {
            var subscription = retrieveMissionProgress()
                .Subscribe(maybeProgress =>
                {
                    maybeProgress
                        .Do(progress =>
                        {
                            metrics.ShowMissionProgress(progress);
                            
                            if (progress.IsAvailableToStart())
                            {
                                // The mission screen is opened with refetched progress, because
                                // the first fetch still describes the mission before it started;
                                // if the refetch returns nothing, no screen opens.
                                startMission(progress.Id)
                                    .Subscribe(_ =>
                                    {
                                        retrieveMissionProgress()
                                            .Subscribe(maybeUpdatedProgress =>
                                            {
                                                maybeUpdatedProgress
                                                    .Do(navigator.OnMissionClick);
                                            });
                                    });
                            }
                            else if (progress.IsTaskCompleted())
                            {
                                navigator.OnRewardCollected(progress);
                            }
                            else
                            {
                                navigator.OnMissionClick(progress);
                            }
                        })
                        .DoWhenAbsent(navigator.Refresh);
                });

            subscriptions.Add(subscription);
        }

        /// <summary>
        /// Checks run in order. A disabled mission feature hides the widget. When main features are
        /// locked by user level, the widget shows the lock only if the mission feature itself is
        /// still disabled; otherwise it returns and leaves the widget as it was. Progress is
        /// fetched only when neither check applies.
        /// </summary>
        public virtual void Present()
        {
            if (!isMissionEnabled())
            {
                widget.Hide();
                return;
            }
            
            if (isMainFeaturesLockedByUserLevel())
            {
                var missionMainFeature = missionFeature();
                
                if (!missionMainFeature.Enabled)
                {
                    // Both texts take the unlock level as a positional argument, so with
                    // EnabledAtLevel 5 the button label and the tooltip both carry level 5.
                    widget.Show(State.LockedFeature, translator.TranslateByPosition("TID_reach_level", missionMainFeature.EnabledAtLevel), translator.TranslateByPosition("TID_missions_locked", missionMainFeature.EnabledAtLevel));
                }                

                return;
            }

            var subscription = retrieveMissionProgress()
                .Subscribe(maybeMission =>
                {
                    maybeMission
                        .Do(PresentMission)
                        .DoWhenAbsent(PresentInactive);
                });

            subscriptions.Add(subscription);
        }

        /// <summary>
        /// The first matching state wins, and a mission that matches none leaves the widget
        /// unchanged. The in-progress label counts the current task as CompletedTasks() + 1, so
        /// with 2 of 5 tasks done it shows 3/5. The timed-up label shows the completed count, 2/5.
        /// </summary>
        private void PresentMission(MissionProgress mission)
        {
            if (mission.IsAvailableToStart())
            {
                widget.Show(State.StartMission);
            }
            else if (mission.IsInProgress())
            {
                widget.ToggleCollect(false);
                widget.SetTaskLabel(mission.CompletedTasks() + 1, mission.Tasks.Count);
                widget.SetTaskSlider(GetCurrentTaskProgress(mission));
                widget.Show(State.InProgress);
            }
            else if (mission.IsTaskCompleted())
            {
                widget.ToggleCollect(true);
                // A completed task fills the slider to 1, which the widget shows as 100%.
                widget.SetTaskSlider(1);
                widget.Show(State.InProgress);
            }
            else if (mission.IsTimedUp())
            {
                widget.ToggleCollect(false);
                widget.SetTaskLabel(mission.CompletedTasks(), mission.Tasks.Count);
                widget.SetTaskSlider(GetCurrentTaskProgress(mission));
                widget.Show(State.InProgress);
                // The popup receives a callback, not a result, so the lose call runs only when the
                // player confirms.
                navigator.OnTimedUp(NofityLose(mission));   
            }
        }

        private void PresentInactive()
        {
            widget.Show(State.Locked);
        }

        /// <summary>
        /// Ratio of Progress to Goal for the task at CurrentTaskIndex. The float cast keeps integer
        /// division from truncating: 3 of 4 gives 0.75 instead of 0.
        /// </summary>
        private float GetCurrentTaskProgress(MissionProgress mission)
        {
            var currentTask = mission.Tasks[mission.CurrentTaskIndex().Value];

            return (float) currentTask.Progress / currentTask.Goal;
        }


        /// <summary>
        /// The mission is captured when the popup is shown, but CurrentTaskIndex is read only when
        /// the player confirms. After the lose call completes, the navigator returns home.
        /// </summary>
        private Action NofityLose(MissionProgress mission)
        {
            return () =>
            {
                loseMission(mission.Id, mission.CurrentTaskIndex().Value)
                    .Subscribe(_ =>
                    {
                        navigator.OnAcceptLose();
                    });
            };
        }
    }
}
