/*
 * Answers the out-of-lives modal's questions about paying gold for a lives refill. The cost comes
 * from app settings, CanPayToRefill checks the player's gold against it, and PayToRefillLives
 * forwards to the refill action.
 */
using System;
using Garvotor.Fenix.AppSettings.Core.Domain;
using Garvotor.Fenix.AppSettings.Core.Domain.Services;
using Garvotor.Fenix.Inventory.Core.Actions;
using Garvotor.Fenix.Inventory.Core.Domain;
using UniRx;

namespace Garvotor.Fenix.Inventory.Presentation
{
    public class PayToRefillLivesPresenterService
    {
        private readonly AppSettingsService appSettingsService;
        private readonly Func<Currency, int, bool> hasEnoughCurrency;
        private readonly Func<IObservable<Unit>> payToRefillLives;

        protected PayToRefillLivesPresenterService()
        {
        }

        public PayToRefillLivesPresenterService(AppSettingsService appSettingsService, HasEnoughCurrency hasEnoughCurrency, PayToRefillLives payToRefillLives)
        {
            this.appSettingsService = appSettingsService;
            this.hasEnoughCurrency = hasEnoughCurrency.Execute;
            this.payToRefillLives = payToRefillLives.Execute;
        }

        public virtual bool CanPayToRefill()
        {
            // With a configured cost of 100, this asks whether the player holds enough gold for
            // 100.
            var result = hasEnoughCurrency(Currency.Gold, GoldCostToRefillLives());
            return result;
        }

        public virtual IObservable<Unit> PayToRefillLives()
        {
            return payToRefillLives();
        }

        public virtual int GoldCostToRefillLives()
        {
            // Read on each call, so a settings change applies to the next check.
            return appSettingsService.Get().PayToRefillLives.Cost;
        }
    }
}
