/*
 * Runs tutorial steps in response to published tutorial events and answers the board's and guess
 * flow's "is this step enabled" queries. The constructor attaches the same gate to both of those
 * and subscribes HandleEvent to the publisher. HandleEvent applies the gate, then wires metrics
 * and the service into the event before executing it on the view and banner.
 */
using System;
using Garvotor.Fenix.ClassicMode.Core.Actions;
using Garvotor.Fenix.ClassicMode.Presentation;
using Garvotor.Fenix.Shared.Infrastructure;
using Garvotor.Fenix.Shared.Presentation;
using Garvotor.Fenix.Shared.UnityDelivery.Ads;
using Garvotor.Fenix.Tutorial.Domain;
using Garvotor.Fenix.Tutorial.Presentation.Events;
using UniRx;

namespace Garvotor.Fenix.Tutorial.Presentation
{
    public class TutorialPresenter : Hideable
    {
        private readonly TutorialView view;
        private readonly BannerService bannerService;
        private readonly TutorialService tutorialService;
        private readonly Metrics metrics;

        public TutorialPresenter(TutorialView view,
            Guess guess,
            BoardPresenter boardPresenter,
            BannerService bannerService,
            TutorialService tutorialService,
            TutorialEventPublisher tutorialEventPublisher,
            Metrics metrics)
        {
            this.view = view;
            this.bannerService = bannerService;
            this.tutorialService = tutorialService;
            this.metrics = metrics;
            // The presenter stays subscribed to these sources for their whole lifetime, since
            // nothing here detaches the handlers.
            boardPresenter.TutorialEnabled += IsTutorialStepEnable;
            guess.TutorialEnabled += IsTutorialStepEnable;
            tutorialEventPublisher.PublishEvent += HandleEvent;
        }

        internal virtual IObservable<bool> HandleEvent(TutorialEvent tutorialEvent)
        {
            // A filtered-out event yields a single false without calling Setup, so its step is
            // neither shown nor marked completed.
            if (!IsTutorialStepEnable(tutorialEvent)) return Observable.Return(false);
            tutorialEvent.Setup(metrics, tutorialService);
            // Each value the step's view observable emits becomes true.
            return tutorialEvent.Execute(view, bannerService)
                .Select(_ => true);
        }

        /// <summary>
        /// Checks run in order: the event's own condition, then the step's availability, then the
        /// global tutorial flag.
        /// </summary>
        private bool IsTutorialStepEnable(TutorialEvent tutorialEvent)
        {
            if (!tutorialEvent.ShouldExecute()) return false;
            if (!tutorialService.StepAvailable(tutorialEvent.Step)) return false;
            return tutorialService.TutorialEnabled();
        }

        public virtual void Hide()
        {
            view.HideOverlay();
        }

        public Type GetViewType()
        {
            return typeof(TutorialView);
        }
    }
}
