/*
 * Shows the mission timed-up alert. Show takes the modal from the LazyInit only at call time and
 * passes the callback for its OK action.
 */
using System;
using Garvotor.Fenix.Loader.UnityDelivery;
using Garvotor.Fenix.Shared.UnityDelivery.Modals;
using UniRx;

namespace Garvotor.Fenix.Missions.UnityDelivery.Modals
{
    public class MissionTimedUpPopup
    {
        private readonly LazyInit<AlertModalWidget> popUp;

        protected MissionTimedUpPopup()
        {
        }

        public MissionTimedUpPopup(LazyInit<AlertModalWidget> popUp)
        {
            this.popUp = popUp;
        }

        public virtual void Show(Action OnOk)
        {
            popUp.Get().Show(OnOk);
        }
    }
}
