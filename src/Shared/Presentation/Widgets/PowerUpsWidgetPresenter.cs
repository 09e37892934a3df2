/*
 * Connects the power-up widget to inventory, pricing and feature flags, and relays the widget's
 * button events as its own. Each Present method subscribes to the view, shows gold costs, sets the
 * power-up states and the stock or bomb count, then shows the view. Hide unsubscribes and hides
 * it. Classic mode shows bomb, double guess and skip, while streaks mode shows only the bomb and
 * hides the other two.
 */
using System;
using System.Collections.Generic;
using Garvotor.Fenix.Inventory.Core.Actions;
using Garvotor.Fenix.Inventory.Core.Domain;
using Garvotor.Fenix.PowerUps;
using Garvotor.Fenix.Shared.Core;
using Garvotor.Fenix.Shared.UnityDelivery.Widgets;

namespace Garvotor.Fenix.Shared.Presentation.Widgets
{
    public class PowerUpsWidgetPresenter
    {
        private readonly PowerUpsWidget view;
        private readonly PowerUpService powerUpService;
        private readonly FeaturesService featuresService;
        /// <summary>
        /// Bound to GetCurrency.Execute and called each time stock is shown, so counts are read at
        /// presentation time.
        /// </summary>
        private readonly Func<Currency, int> getCurrency;

        /// <summary>
        /// Each event starts with an empty handler, so it can be raised with no subscriber and
        /// without a null check.
        /// </summary>
        public virtual event Action OnBombPowerUp = () => { };
        public event Action OnDoubleGuessPowerUp = () => { };
        public event Action OnSkipPowerUp = () => { };

        protected PowerUpsWidgetPresenter() { }
        
        public PowerUpsWidgetPresenter(GetCurrency getCurrencyAction, PowerUpsWidget view,
            PowerUpService powerUpService, FeaturesService featuresService)
        {
            getCurrency = getCurrencyAction.Execute;
            this.view = view;
            this.powerUpService = powerUpService;
            this.featuresService = featuresService;
        }

        public virtual void PresentForClassicMode(Dictionary<PowerUp, bool> powerUps)
        {
            AddListeners();
            ShowPowerUpCost(GameMode.CLASSIC);
            SetPowerUpStates(powerUps);
            // Stock is passed in bomb, double guess, skip order, the same order as the costs.
            view.SetPowerUpsStock(getCurrency(Currency.Bombs), getCurrency(Currency.DoubleGuesses), getCurrency(Currency.Skips));
            
            view.Show();
        }

        public virtual void PresentForStreaksMode()
        {
            AddListeners();
            ShowPowerUpCost(GameMode.STREAKS);
            view.SetBombAmount(getCurrency(Currency.Bombs));
            SetPowerUpsStateForStreaksMode();
            view.Show();
        }

        private void ShowPowerUpCost(GameMode gameMode)
        {
            var paymentCurrency = Currency.Gold;
            // Costs are always priced in gold. In streaks mode only the bomb is priced, and the
            // other two are sent as 0.
            var bombCost = powerUpService.GetCost(PowerUps.PowerUp.Bomb, paymentCurrency, gameMode);

            var doubleGuessCost = 0;
            var skipCost = 0;
            
            if (gameMode == GameMode.CLASSIC)
            {
                doubleGuessCost = powerUpService.GetCost(PowerUps.PowerUp.DoubleGuess, paymentCurrency, gameMode);
                skipCost = powerUpService.GetCost(PowerUps.PowerUp.Skip, paymentCurrency, gameMode);
            }
            
            SetPowerUpsGoldCosts(bombCost, doubleGuessCost, skipCost);
        }

        private void SetPowerUpsStateForStreaksMode()
        {
            if (featuresService.IsBombEnabled())
            {
                view.SetBombState(PowerUpWidget.State.Active);
            }
            else
            {
                view.LockBombFeature();
            }
            
            // In streaks mode, double guess and skip are hidden whatever their feature flags say.
            view.SetDoubleGuessState(PowerUpWidget.State.Hidden);
            view.SetSkipState(PowerUpWidget.State.Hidden);
        }

        public virtual void DisableClassicModePowerUps()
        {
            view.DisablePowerUps(PowerUpWidget.State.Inactive, PowerUpWidget.State.Inactive, PowerUpWidget.State.Inactive);
        }

        public virtual void DisableSingleModePowerUps()
        {
            // Arguments are the bomb, double guess and skip states. Single mode keeps double guess
            // and skip hidden, like the streaks layout.
            view.DisablePowerUps(PowerUpWidget.State.Inactive, PowerUpWidget.State.Hidden, PowerUpWidget.State.Hidden);
        }

        public virtual void Hide()
        {
            // Unsubscribing first means widget clicks after Hide no longer raise this presenter's
            // events.
            RemoveListeners();
            view.Hide();
        }

        public virtual bool IsExtraTimePopUpEnabled()
        {
            return featuresService.IsExtraTimeEnabled();
        }

        /// <summary>
        /// Protected virtual, so subclasses can change how costs reach the view.
        /// </summary>
        protected virtual void SetPowerUpsGoldCosts(int bombCost, int doubleGuessCost, int skipCost)
        {
            view.SetPowerUpsGoldCosts(bombCost, doubleGuessCost, skipCost);
        }

        /// <summary>
        /// powerUps needs an entry for each power-up whose feature is enabled, or the indexer
        /// throws KeyNotFoundException.
        /// </summary>
        private void SetPowerUpStates(Dictionary<PowerUp, bool> powerUps)
        {
            if (featuresService.IsBombEnabled())
            {
                // Example: with the bomb feature on and powerUps[Bomb] false, the bomb is
                // Inactive. With the feature off, it is locked whatever the dictionary holds.
                view.SetBombState(powerUps[PowerUp.Bomb] ? PowerUpWidget.State.Active : PowerUpWidget.State.Inactive);
            }
            else
            {
                view.LockBombFeature();
            }

            if (featuresService.IsDoubleGuessEnabled())
            {
                view.SetDoubleGuessState(powerUps[PowerUp.DoubleGuess] ? PowerUpWidget.State.Active : PowerUpWidget.State.Inactive);
            }
            else
            {
                view.LockDoubleGuessFeature();
            }

            if (featuresService.IsSkipQuestionEnabled())
            {
                view.SetSkipState(powerUps[PowerUp.Skip] ? PowerUpWidget.State.Active : PowerUpWidget.State.Inactive);
            }
            else
            {
                view.LockSkipFeature();
            }
        }

        
        private void OnBomb()
        {
            OnBombPowerUp();
        }

        private void OnSkip()
        {
            OnSkipPowerUp();
        }

        private void OnDoubleGuess()
        {
            OnDoubleGuessPowerUp();
        }

        private void AddListeners()
        {
            // Removing before adding keeps each handler attached only once, even when Present is
            // called repeatedly without Hide. Removing a handler that is not attached has no
            // effect.
            RemoveListeners();
            view.OnBombPowerUp += OnBomb;
            view.OnSkipPowerUp += OnSkip;
            view.OnDoubleGuessPowerUp += OnDoubleGuess;
        }
        
        private void RemoveListeners()
        {
            view.OnBombPowerUp -= OnBomb;
            view.OnSkipPowerUp -= OnSkip;
            view.OnDoubleGuessPowerUp -= OnDoubleGuess;
        }
    }
}
