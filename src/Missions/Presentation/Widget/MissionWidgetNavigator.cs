/*
 * Turns widget outcomes into screen changes. Refresh and accepting a lost mission both navigate to
 * the home screen. A timed-up mission shows the alert popup with a callback. A mission click or
 * reward collection navigates to the mission screen, passing the mission's id, remaining seconds
 * and tasks. Each Navigate result is subscribed at once with no handlers.
 */
using System;
using Garvotor.Fenix.Home.Presentation;
using Garvotor.Fenix.Missions.Core;
using Garvotor.Fenix.Missions.UnityDelivery.Modals;
using Garvotor.Fenix.Shared.Presentation.Navigation;
using UniRx;

namespace Garvotor.Fenix.Missions.Presentation.Widget
{
    public class MissionWidgetNavigator
    {
        private readonly Navigator navigator;
        private readonly MissionTimedUpPopup missionTimedUpPopup;

        /// <summary>
        /// Protected parameterless constructor leaves navigator and popup null; only the public
        /// constructor wires them.
        /// </summary>
        protected MissionWidgetNavigator()
        {
        }

        public MissionWidgetNavigator(Navigator navigator, MissionTimedUpPopup missionTimedUpPopup)
        {
            this.navigator = navigator;
            this.missionTimedUpPopup = missionTimedUpPopup;
        }

        public virtual void Refresh()
        {
            PresentParentScreen();
        }

        /// <summary>
        /// The popup runs the given action from its OK button; the presenter passes a callback that
        /// reports the lost mission and then returns home.
        /// </summary>
        public virtual void OnTimedUp(Action action)
        {
            missionTimedUpPopup.Show(action);
        }

        public virtual void OnAcceptLose()
        {
            PresentParentScreen();
        }

        public virtual void OnMissionClick(MissionProgress missionProgress)
        {
            navigator.Navigate<MainPresenter>(presenter =>
            {
                presenter.Present(missionProgress.Id, missionProgress.SecondsToFinish, missionProgress.Tasks);
            }).Subscribe();
        }

        /// <summary>
        /// Same destination as OnMissionClick, but the main presenter is asked to present and claim
        /// the reward in one step.
        /// </summary>
        public virtual void OnRewardCollected(MissionProgress missionProgress)
        {
            navigator.Navigate<MainPresenter>(presenter =>
            {
                presenter.PresentAndClaimReward(missionProgress.Id, missionProgress.SecondsToFinish,
                    missionProgress.Tasks);
            }).Subscribe();
        }

        private void PresentParentScreen()
        {
            navigator.Navigate<HomePresenter>(presenter =>
            {
                presenter.Present();
            }).Subscribe();
        }
    }
}
