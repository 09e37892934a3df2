/*
 * Runs the out-of-lives modal, which shows the gold cost and a lives countdown and offers three
 * choices: pay gold, open the shop, or request lives from teammates. The modal closes itself when
 * lives refill. Present hooks Hide to the refill event. Dispose unhooks it, disposes the countdown
 * subscriptions and hides the shop popup. When the modal view raises OnClose after a close,
 * OnModalClose runs Dispose and then WhenHidden.
 */
using System;
using Garvotor.Fenix.Inventory.Core.Domain;
using Garvotor.Fenix.Loader.Presentation;
using Garvotor.Fenix.Loader.UnityDelivery;
using Garvotor.Fenix.Inventory.Core.Presentation;
using Garvotor.Fenix.Inventory.UnityDelivery.Modals;
using Garvotor.Fenix.Shared.Core.Service;
using Garvotor.Fenix.Shared.Infrastructure;
using Garvotor.Fenix.Shared.Presentation;
using Garvotor.Fenix.Shop.Presentation;
using Garvotor.Utilities.Rx;
using UniRx;

namespace Garvotor.Fenix.Inventory.Presentation
{
	public class OutOfLivesPresenter : Hideable
	{
		public event Action WhenHidden = () =>{};
		
		/// <summary>
		/// Created lazily; GetView's setup callback wires its events and builds timerPresenter.
		/// </summary>
		private readonly LazyInit<OutOfLivesModal> view;
		private readonly ShopPopupPresenter shopPopupPresenter;
		private readonly OutOfLivesNavigator navigator;
		private readonly LivesCounterWidgetFactory livesCounterWidgetPresenterFactory;
		private readonly LivesRefillService livesRefillService;
		private readonly FeatureChecker featureChecker;
		private readonly Metrics metrics;
		/// <summary>
		/// Holds timerPresenter's countdown subscriptions, so Dispose stops the countdown.
		/// </summary>
		private readonly Disposer subscriptions = Disposer.Create();
		
		private LivesCounterWidgetPresenter timerPresenter;

		private readonly Func<IObservable<Unit>> synchronizeInventory;
		private readonly Func<IObservable<Unit>> payToRefillLives;
		private readonly Func<bool> canPayToRefill;
		private readonly Func<int> goldCostToRefillLives;

		private OutOfLivesReferral referral;

		protected OutOfLivesPresenter()
		{
		}

		public OutOfLivesPresenter(LazyInit<OutOfLivesModal> view, ShopPopupPresenter shopPopupPresenter, OutOfLivesNavigator navigator,
			LivesCounterWidgetFactory livesCounterWidgetPresenterFactory,
			LivesRefillService livesRefillService, PayToRefillLivesPresenterService payToRefillService,
			FeatureChecker featureChecker, Metrics metrics, LoaderView spinnerLoader)
		{
			this.view = view;
			this.shopPopupPresenter = shopPopupPresenter;
			this.navigator = navigator;
			this.livesRefillService = livesRefillService;
			this.livesCounterWidgetPresenterFactory = livesCounterWidgetPresenterFactory;
			this.featureChecker = featureChecker;
			this.metrics = metrics;
			
			// Routes the payment through Loader.ShowLoading with the spinner view.
			payToRefillLives = () => Loader.Presentation.Loader.ShowLoading(payToRefillService.PayToRefillLives(), spinnerLoader);
			canPayToRefill = payToRefillService.CanPayToRefill;
			goldCostToRefillLives = payToRefillService.GoldCostToRefillLives;
		}

		private OutOfLivesModal GetView()
		{
			// The callback wires button events and creates timerPresenter. Present uses
			// timerPresenter right after this call, so GetView must run first.
			return view.Get(outOfLivesModal =>
			{
				outOfLivesModal.OnPayToRefillClick += OnPayToRefill;
				outOfLivesModal.OnLifeRequestButtonClick += OnLifeRequestButtonClick;
				outOfLivesModal.OnClose += OnModalClose;
				timerPresenter = livesCounterWidgetPresenterFactory.Create(outOfLivesModal.timer, subscriptions);
			});
		}

		public virtual void Present(OutOfLivesReferral outOfLivesReferral)
		{
			// A refill while the modal is open closes it; Dispose removes this handler.
			livesRefillService.OnLivesRefill += Hide;

			referral = outOfLivesReferral;
			
			var viewInstance = GetView();
			// Show activates the pay button, so the visibility call after it decides whether the
			// button stays.
			viewInstance.Show(goldCostToRefillLives());
			viewInstance.ShowLifeRequestButton(IsLifeRequestEnabled());
			viewInstance.ShowPayToRefillButton(IsPayToRefillEnabled());
			
			timerPresenter.Present(false);
			metrics.ShowOutOfLives(outOfLivesReferral);
		}

		private bool IsPayToRefillEnabled()
		{
			// The button shows when gold covers the cost or the shop is enabled, matching the two
			// branches of OnPayToRefill.
			return featureChecker.IsShopEnabled() || canPayToRefill();
		}

		private bool IsLifeRequestEnabled()
		{
			return featureChecker.IsShowTeamsEnabled() && featureChecker.IsItemRequestEnabled();
		}

		public void OnPayToRefill()
		{
			// With enough gold it pays and hides the modal once the payment emits. Otherwise it
			// opens the shop at the referral's location if the shop is enabled. With neither,
			// nothing happens.
			if (canPayToRefill())
			{
				payToRefillLives().Subscribe(_ => Hide());
			}
			else if(featureChecker.IsShopEnabled())
			{
				var shopLocation = GetShopLocationFromOutOfLivesReferral(referral);
				shopPopupPresenter.Present(shopLocation);
			}
		}

		public virtual void OnLifeRequestButtonClick()
		{
			// Disposing first stops the countdown and the refill handler; navigation waits for the
			// close to emit.
			Dispose();
			GetView()
				.Hide()
				.Subscribe(_ => navigator.ShowItemRequestScreen());
		}
		
		public virtual void Hide()
		{
			Dispose();
			// Avoids creating the modal only to close it.
			if (view.IsInstantiated())
			{
				GetView().Hide().Subscribe();
			}
		}

		public Type GetViewType()
		{
			return typeof(OutOfLivesModal);
		}
			
		private void Dispose()
		{
			livesRefillService.OnLivesRefill -= Hide;
			subscriptions.Dispose();
			shopPopupPresenter.Hide();
		}

		/// <summary>
		/// Runs when the modal raises OnClose, so closes started here or from the modal's own
		/// buttons end with WhenHidden.
		/// </summary>
		private void OnModalClose()
		{
			Dispose();
			WhenHidden();
		}
		
		private ShopLocation GetShopLocationFromOutOfLivesReferral(OutOfLivesReferral outOfLivesReferral)
		{
			// Only StreaksMode maps to the streaks shop; every other referral, listed or not, uses
			// the classic shop.
			switch (outOfLivesReferral)
			{
				case OutOfLivesReferral.ClassicMode:
				case OutOfLivesReferral.SuggestedFriends:
				case OutOfLivesReferral.SocialTab:
				case OutOfLivesReferral.Rematch:
				case OutOfLivesReferral.TakeTurn:
				case OutOfLivesReferral.AcceptGame:
					return ShopLocation.ClassicMode;
				case OutOfLivesReferral.StreaksMode:
					return ShopLocation.StreaksMode;
				default:
					return ShopLocation.ClassicMode;
			}
		}
	}
}
