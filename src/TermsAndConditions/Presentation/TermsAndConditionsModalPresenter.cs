/*
 * Decides whether to show the GDPR terms widget. It returns early if terms were already accepted
 * or the player is not in the EU. Otherwise it shows the widget with accept and terms callbacks
 * and records metrics. Acceptance is stored through PlayerDetails, so later Present calls return
 * early.
 */
using Garvotor.Fenix.Loader.UnityDelivery;
using Garvotor.Fenix.Authentication.Core;
using Garvotor.Fenix.PlayerSettings.Core.Actions;
using Garvotor.Fenix.Shared.Infrastructure;

namespace Garvotor.Fenix.TermsAndConditions.Presentation
{
    public class TermsAndConditionsModalPresenter
    {
        private readonly LazyInit<UnityTermsAndConditionsWidget> lazyView;
        private readonly PlayerDetails playerDetails;
        private readonly IsEuropeanUnionMember isEuropeanUnionMember;
        private readonly Metrics metrics;

        protected TermsAndConditionsModalPresenter()
        { }

        public TermsAndConditionsModalPresenter(
            LazyInit<UnityTermsAndConditionsWidget> view,
            PlayerDetails playerDetails,
            IsEuropeanUnionMember isEuropeanUnionMember,
            Metrics metrics
        ) {
            lazyView = view;
            this.playerDetails = playerDetails;
            this.isEuropeanUnionMember = isEuropeanUnionMember;
            this.metrics = metrics;
        }

        public virtual void Present()
        {
            // Because of short-circuiting, the EU check runs only when the stored flag is not yet
            // set.
            if (playerDetails.TermsAndConditionsShown() || IsNotEuropeanUnionMember())
            {
                return;
            }

            // The widget only stores these callbacks; OnAccept and OnTerms run when the player
            // taps its buttons.
            GetView().Show(OnAccept, OnTerms);
            metrics.GdprShow();
        }

        private bool IsNotEuropeanUnionMember()
        {
            return !isEuropeanUnionMember.Execute();
        }

        public virtual void OnAccept()
        {
            // Only acceptance sets the flag; opening the terms does not, so the widget appears
            // again on the next Present until the player accepts.
            playerDetails.SetTermsAndConditionsShown(true);
            metrics.GdprAccept();
        }

        public virtual void OnTerms()
        {
            metrics.GdprTerms();
        }

        private TermsAndConditionsWidget GetView()
        {
            return lazyView.Get();
        }
    }
}
