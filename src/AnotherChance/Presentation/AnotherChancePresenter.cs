/*
 * Drives the another-chance modal to one answer. Present publishes a tutorial event, computes the
 * price, logs the display metric and opens the lazily created view. It then listens to modalClick,
 * which the view's accept and close events feed. An accept counts only if the caller's purchase
 * callback succeeds; otherwise the shortage callback runs and the modal waits for another click.
 * The first click that passes closes the modal, Hide disposes the tutorial subscription and hides
 * the view, and the stream emits Used or Dismissed and completes.
 */
using System;
using Garvotor.Fenix.AnotherChance.Core.Actions;
using Garvotor.Fenix.AnotherChance.UnityDelivery;
using Garvotor.Fenix.AppSettings.Core.Domain.Services;
using Garvotor.Fenix.Loader.UnityDelivery;
using Garvotor.Fenix.Shared.Core;
using Garvotor.Fenix.Shared.Infrastructure;
using Garvotor.Fenix.Shared.Presentation;
using Garvotor.Fenix.Tutorial.Domain;
using Garvotor.Fenix.Tutorial.Presentation.Events;
using Garvotor.Utilities.Rx;
using UniRx;

namespace Garvotor.Fenix.AnotherChance.Presentation
{
    public class AnotherChancePresenter : Hideable
    {
        private readonly LazyInit<AnotherChanceModal> lazyView;
        private readonly GetAnotherChancePrice getAnotherChancePrice;
        private readonly AppSettingsService appSettingsService;
        private readonly AnotherChanceUsesRepository anotherChanceUsesRepository;
        private readonly TutorialEventPublisher tutorialEventPublisher;
        private readonly TutorialService tutorialService;
        private readonly Metrics metrics;

        /// <summary>
        /// A plain subject, so clicks made before Open emits, and before the chain subscribes to
        /// it, are not seen.
        /// </summary>
        private readonly ISubject<bool> modalClick = new Subject<bool>();
        private readonly Disposer subscriptions = Disposer.Create();

        protected AnotherChancePresenter()
        {
        }

        public AnotherChancePresenter(
            LazyInit<AnotherChanceModal> lazyView,
            GetAnotherChancePrice getAnotherChancePrice,
            TutorialEventPublisher tutorialEventPublisher,
            TutorialService tutorialService,
            Metrics metrics
        )
        {
            this.lazyView = lazyView;
            this.getAnotherChancePrice = getAnotherChancePrice;
            this.tutorialEventPublisher = tutorialEventPublisher;
            this.tutorialService = tutorialService;
            this.metrics = metrics;
        }

        private void OnModalAccept()
        {
            modalClick.OnNext(true);
        }

        private void OnModalClose()
        {
            modalClick.OnNext(false);
        }

        public virtual IObservable<Result> Present(Metrics.Placement placement, Func<int, bool> tryToUseAnotherChance, Action onTryingToBuyWithoutCurrency, bool showLife = true)
        {
            PublishTutorialEvent();

            // Read once, so the price shown, logged and passed to tryToUseAnotherChance stays the
            // same across retries after a failed purchase.
            var price = getAnotherChancePrice.Execute();
            
            metrics.ShowAnotherChanceModal(placement, price.Price, price.TimesUsed);
            // The life-loss flag given to Close is true only for a decline while the life icon is
            // shown; First stops listening after the first click that passes the filter.
            return GetModal().Open(price.Price, showLife)
                .SelectMany(_ => modalClick)
                .Where(offerAccepted => ShouldCloseModal(offerAccepted, () => tryToUseAnotherChance(price.Price), onTryingToBuyWithoutCurrency))
                .SelectMany(offerAccepted => CloseModal(showLife && !offerAccepted)
                    .Select(_ => CreateResult(offerAccepted)))
                .First();
        }

        /// <summary>
        /// A decline closes at once; an accept closes only when the purchase callback returns true.
        /// Otherwise onTryingToBuyWithoutCurrency runs, and returning false keeps the modal open.
        /// </summary>
        private bool ShouldCloseModal(bool accepted, Func<bool> tryToUseAnotherChance, Action onTryingToBuyWithoutCurrency)
        {
            if (!accepted)
            {
                return true;
            }

            var hasCurrencyLeftToPayForThis = tryToUseAnotherChance();
            if (hasCurrencyLeftToPayForThis)
            {
                return true;
            }

            onTryingToBuyWithoutCurrency();
            return false;
        }

        private void PublishTutorialEvent()
        {
            var showAnotherChanceEvent = new ShowAnotherChanceEvent(tutorialService);
            subscriptions.Add(tutorialEventPublisher.DoPublish(showAnotherChanceEvent).Subscribe());
        }

        /// <summary>
        /// The setup callback passed to LazyInit wires the view's OnClose and OnAccept to push
        /// false and true into modalClick.
        /// </summary>
        private AnotherChanceModal GetModal()
        {
            return lazyView.Get(view =>
            {
                view.OnClose += OnModalClose;
                view.OnAccept += OnModalAccept;
            });
        }

        private IObservable<UniRx.Unit> CloseModal(bool lifeLost)
        {
            return GetModal().Close(lifeLost)
                .Do(_ => Hide());
        }

        public virtual bool IsShowing()
        {
            return GetModal().IsShowing();
        }

        public virtual void Hide()
        {
            subscriptions.Dispose();
            GetModal().Hide();
        }

        public Type GetViewType()
        {
            return typeof(AnotherChanceModal);
        }

        private static Result CreateResult(bool accepted)
        {
            return accepted ? Result.Used : Result.Dismissed;
        }
    }
}
