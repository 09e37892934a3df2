using System;
using System.Collections.Generic;
using Garvotor.Fenix.Loader.UnityDelivery;
using Garvotor.Fenix.Missions.Core;
using Garvotor.Fenix.Missions.Core.Actions;
using Garvotor.Fenix.Missions.Presentation.Navigation;
using Garvotor.Fenix.Missions.UnityDelivery.Modals;
using Garvotor.Fenix.Missions.UnityDelivery.Views;
using Garvotor.Fenix.Shared.Core;
using Garvotor.Fenix.Shared.Presentation;
using Garvotor.Fenix.Shared.UnityDelivery;
using Garvotor.Utilities.Rx;
using Functional.Maybe;
using UniRx;

namespace Garvotor.Fenix.Missions.Presentation
{
    /// <summary>
    /// The missions screen: one row per task, the time left, and collecting a finished task's
    /// crowns. Collecting the last task wins the mission and shows the win popup, whose close goes
    /// back home.
    /// </summary>
    public class MainPresenter : Hideable
    {
        private readonly LazyInit<MainView> view;
        private readonly MainNavigator navigator;
        private readonly LazyInit<MissionWinModal> winModal;
        private readonly LoaderView loader;
        private readonly SoundPlayer soundPlayer;
        private readonly ClaimReward claimReward;
        private readonly RetrieveMissionProgress retrieveMissionProgress;
        private readonly TaskPresenterFactory taskPresenterFactory;
        /// <summary>
        /// Present and ShowMissionWon dispose every subscription before adding new ones, so only
        /// the current screen's timer and requests stay live.
        /// </summary>
        private readonly Disposer subscriptions = Disposer.Create();
        /// <summary>
        /// Set by Present and read by Claim, so a claim always names the mission presented last.
        /// </summary>
        private long missionId;

        protected MainPresenter()
        {
        }

        public MainPresenter(LazyInit<MainView> view, MainNavigator navigator, LazyInit<MissionWinModal> winModal,
            LoaderView loader, SoundPlayer soundPlayer, ClaimReward claimReward,
            RetrieveMissionProgress retrieveMissionProgress, TaskPresenterFactory taskPresenterFactory)
        {
            this.view = view;
            this.navigator = navigator;
            this.winModal = winModal;
            this.loader = loader;
            this.soundPlayer = soundPlayer;
            this.claimReward = claimReward;
            this.retrieveMissionProgress = retrieveMissionProgress;
            this.taskPresenterFactory = taskPresenterFactory;
        }

        public virtual void Present(long missionId, long secondsToFinish, List<MissionTask> tasks)
        {
            // Stops the previous timer and any pending claim or refresh first; otherwise an older
            // timer would keep writing the time over the new one.
            subscriptions.Dispose();
            this.missionId = missionId;
            var mainView = GetView();
            // Each Present creates a fresh row per task, so the rows from the previous Present
            // must be cleared first.
            mainView.Reset();
            mainView.Show(HeaderState.Timer);
            for (var index = 0; index < tasks.Count; index++)
            {
                PresentTask(tasks, index);
            }

            // The view takes a 1-based task number, e.g. index 2 of 5 tasks scrolls to task 3. If
            // every task is blocked or finished, nothing scrolls.
            var current = tasks.FindIndex(task => task.Status == TaskStatus.InProgress || task.Status == TaskStatus.Collectable);
            if (current >= 0)
                mainView.ScrollToTask(current + 1, tasks.Count);
            StartTimer((int) secondsToFinish);
        }

        public virtual void PresentAndClaimReward(long missionId, long secondsToFinish, List<MissionTask> tasks)
        {
            Present(missionId, secondsToFinish, tasks);
            // Only the first collectable task is claimed, from the same list that was just
            // presented.
            var index = tasks.FindIndex(task => task.Status == TaskStatus.Collectable);
            if (index >= 0)
            {
                Claim(tasks, index);
            }
        }

        private void PresentTask(List<MissionTask> tasks, int index)
        {
            var taskView = GetView().CreateCrownsTaskView();
            taskPresenterFactory.Create(taskView).Present(tasks[index], index + 1, tasks.Count);
            // The handler keeps this Present's list and index; a later Present resets the view and
            // builds new rows with their own handlers.
            taskView.OnClaimReward += () => Claim(tasks, index);
            // index + 2 is the 1-based number of the next task, e.g. the claim on index 0 scrolls
            // to task 2.
            taskView.OnClaimRewardAnimationFinish += () => GetView().ScrollToTask(index + 2, tasks.Count);
        }

        private void Claim(List<MissionTask> tasks, int index)
        {
            // Claiming the last row wins the mission, whatever the statuses of the other rows.
            var wonMission = index == tasks.Count - 1;
            var subscription = Loader.Presentation.Loader.ShowLoading(
                    claimReward.Execute(missionId, tasks[index].Reward, index + 1, wonMission), loader)
                .Subscribe(_ =>
                {
                    soundPlayer.Play(GetView().CollectSound);
                    // The sound and the outcome wait until the claim has succeeded. Any other
                    // claim re-reads the progress and re-presents the whole screen.
                    if (wonMission)
                        ShowMissionWon();
                    else
                        Refresh();
                });
            subscriptions.Add(subscription);
        }

        private void ShowMissionWon()
        {
            // Stopping the timer keeps the MissionComplete header; a later tick of 0 would
            // otherwise set TimedUp over it.
            subscriptions.Dispose();
            GetView().SetHeader(HeaderState.MissionComplete);
            // First() makes only the first close of the popup navigate back.
            subscriptions.Add(winModal.Get().Show().First().Subscribe(_ => navigator.OnGoBack()));
        }

        private void Refresh()
        {
            var subscription = Loader.Presentation.Loader.ShowLoading(retrieveMissionProgress.Execute(), loader)
                .Subscribe(maybeProgress =>
                {
                    // With no progress left, the screen is left instead of being redrawn.
                    maybeProgress
                        .Do(progress => Present(progress.Id, progress.SecondsToFinish, progress.Tasks))
                        .DoWhenAbsent(navigator.OnGoBack);
                });
            subscriptions.Add(subscription);
        }

        private void StartTimer(int secondsToFinish)
        {
            // A zero or negative time shows as 0 with the TimedUp header, and no timer starts.
            UpdateTime(Math.Max(secondsToFinish, 0));
            if (secondsToFinish <= 0)
                return;

            // Every tick goes through UpdateTime, so a tick of 0 also sets the TimedUp header.
            subscriptions.Add(SecondsTimer.Create(secondsToFinish).Subscribe(UpdateTime));
        }

        private void UpdateTime(int secondsLeft)
        {
            GetView().SetTime(StringTimeFormatter.Format(secondsLeft));
            if (secondsLeft == 0)
                GetView().SetHeader(HeaderState.TimedUp);
        }

        public virtual void Hide()
        {
            // Disposing first keeps pending callbacks from drawing on hidden views. Views never
            // created are skipped, so hiding never creates them.
            subscriptions.Dispose();
            if (winModal.IsInstantiated())
                winModal.Get().Hide();
            if (view.IsInstantiated())
                GetView().Hide();
        }

        private MainView GetView()
        {
            // Every access to the view goes through here, so the back action is wired whichever
            // call creates it.
            return view.Get(mainView => mainView.OnBackAction += navigator.OnGoBack);
        }

        public Type GetViewType()
        {
            return typeof(MainView);
        }
    }
}
