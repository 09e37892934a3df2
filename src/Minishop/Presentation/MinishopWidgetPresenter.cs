/*
 * Drives the minishop widget for classic, streaks and battle modes. Each Present entry point
 * records where the shop was opened from, for metrics and shop referrals, then shows the current
 * items with feature flags. Pressing a power-up opens the buy modal, whose confirmation runs
 * OnPowerUpPurchased, while pressing gold opens the full shop. A purchase checks gold, trades
 * behind the loader, then closes the modal, refreshes the widget and reports metrics.
 */
using System;
using Garvotor.Translation;
using System.Collections.Generic;
using Garvotor.Fenix.Loader.UnityDelivery;
using Garvotor.Fenix.Inventory.Core.Actions;
using Garvotor.Fenix.Inventory.Core.Domain;
using UnityEngine;
using Garvotor.Fenix.Loader.Presentation;
using Garvotor.Fenix.Minishop.Core.Actions;
using Garvotor.Fenix.Minishop.Core.Domain;
using Garvotor.Fenix.Shop.Presentation;
using Garvotor.Fenix.Minishop.UnityDelivery;
using Garvotor.Fenix.Shared.Infrastructure;
using UniRx;
using UnityEngine.SceneManagement;
using Garvotor.Fenix.Shared.Core.Domain;

namespace Garvotor.Fenix.Minishop.Presentation
{
    public class MinishopWidgetPresenter
    {
        private readonly MinishopWidget minishopWidget;
        private readonly LazyInit<MinishopBuyModal> minishopBuyModal;
        private readonly ShopPopupPresenter shopPopupPresenter;

        private readonly MinishopService minishopService;

        private readonly FeaturesService featuresService;

        private readonly Metrics metrics;

        /// <summary>
        /// Composed once here, so every trade keeps the loader shown until the trade observable
        /// terminates.
        /// </summary>
        private readonly Func<MinishopItem, IObservable<Unit>> exchangeGold;

        /// <summary>
        /// The referral fields are set by the Present methods and read later by the press and
        /// purchase handlers.
        /// </summary>
        private MinishopReferral referral;
        private ShopLocation shopReferral;
        private bool presentedFromCrownQuestion;

        private Category categoryFromWhichIsPresented;
        private Translator translator;

        protected MinishopWidgetPresenter()
        {
        }

        public MinishopWidgetPresenter(MinishopWidget minishopWidget, LazyInit<MinishopBuyModal> minishopBuyModal,
            ShopPopupPresenter shopPopupPresenter, ExchangeGold exchangeGoldAction,
            MinishopService minishopService, LoaderView loader, FeaturesService featuresService, Translator translator, Metrics metrics)
        {
            this.minishopWidget = minishopWidget;
            this.minishopBuyModal = minishopBuyModal;
            this.shopPopupPresenter = shopPopupPresenter;
            this.minishopService = minishopService;
            this.featuresService = featuresService;
            this.translator = translator;
            this.metrics = metrics;
            exchangeGold = minishopItem =>
            {
                return exchangeGoldAction.Execute(minishopItem).ShowLoading(loader);
            };
            minishopWidget.OnPowerUpButtonPressed += OnPowerUpPurchaseAttempt;
        }

        public virtual void PresentForClassicMode(bool isPresentedFromCrownQuestion, Category theCategoryFromWhichIsPresented)
        {
            referral = MinishopReferral.ClassicMode;
            shopReferral = ShopLocation.MinishopClassicMode;
            presentedFromCrownQuestion = isPresentedFromCrownQuestion;
            this.categoryFromWhichIsPresented = theCategoryFromWhichIsPresented;
            Present();
        }

        public virtual void PresentForStreaksMode()
        {
            referral = MinishopReferral.StreaksMode;
            // Only the two referrals change here; the crown flag and category keep their previous
            // values, and those values still go to metrics.
            shopReferral = ShopLocation.StreaksMode;
            Present();
        }

        public virtual void PresentForBattleMode()
        {
            referral = MinishopReferral.BattleMode;
            shopReferral = ShopLocation.MinishopBattleMode;
            Present();
        }

        private void Present()
        {
            List<MinishopItem> minishopItems = minishopService.GetPowerUpsItems();
            // The flags go in bomb, skip, double guess, extra time order, which differs from the
            // item order.
            minishopWidget.Show(minishopItems,
                featuresService.IsBombEnabled(),
                featuresService.IsSkipQuestionEnabled(),
                featuresService.IsDoubleGuessEnabled(),
                featuresService.IsExtraTimeEnabled(),
                true);
        }

        public void OnPowerUpPurchaseAttempt(MinishopItem item)
        {
            // Recorded for every press, gold included, before branching.
            metrics.AttemptToTradeMinishopItem(categoryFromWhichIsPresented, presentedFromCrownQuestion, item.Currency, referral);

            if (item.Currency == Currency.Gold)
                shopPopupPresenter.Present(shopReferral, false, false);
            else
                minishopBuyModal.Get().Open(item, () => OnPowerUpPurchased(item), translator);
        }

        public void OnPowerUpPurchased(MinishopItem purchasedItem)
        {
            int goldBalance = minishopService.GetBalance(Currency.Gold);
            // Example: with 40 gold, a price of 40 trades; a price of 41 opens the shop popup and
            // reports NotEnoughGold.
            if (goldBalance >= purchasedItem.Price)
            {
                // Subscribing starts the trade. ExchangeGold copies the new balances before this
                // callback runs, so the GetBalance calls below read post-trade values.
                exchangeGold(purchasedItem).Subscribe(_ =>
                {
                    HideMinishopBuyModal();
                    // Rebuilds the items so the widget shows the new balances.
                    Present();
                    metrics.TradeMinishopItem(categoryFromWhichIsPresented, presentedFromCrownQuestion, purchasedItem.Currency, referral);
                    metrics.CurrencySpent(Currency.Gold, purchasedItem.Price, minishopService.GetBalance(Currency.Gold), SubstractedAt.Minishop);
                    metrics.CurrencyEarned(purchasedItem.Currency, purchasedItem.Amount, minishopService.GetBalance(purchasedItem.Currency), AddCurrency.Concept.Minishop);
                });
            }
            else
            {
                shopPopupPresenter.Present(shopReferral,false, true);
                metrics.NotEnoughGold();
            }
        }

        private void HideMinishopBuyModal()
        {
            // Avoids Get creating the modal just to close it.
            if (minishopBuyModal.IsInstantiated())
            {
                minishopBuyModal.Get().Close();
            }
        }
    }
}
