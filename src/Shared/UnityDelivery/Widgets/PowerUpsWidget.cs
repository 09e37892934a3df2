/*
 * Power-up bar contract for bomb, double guess and skip. It covers tap events, stock counts, gold
 * costs, each item's PowerUpWidget.State, feature locks, and a single call that sets all three
 * states.
 */
using System;
namespace Garvotor.Fenix.Shared.UnityDelivery.Widgets {
	public interface PowerUpsWidget {
		event Action OnBombPowerUp;
		event Action OnDoubleGuessPowerUp;
		event Action OnSkipPowerUp;
		void Show();
		void SetPowerUpsStock(int bombCount, int doubleGuessCount, int skipCount);
		void SetBombAmount(int bombAmount);
		void SetBombState(PowerUpWidget.State state);
		void SetDoubleGuessState(PowerUpWidget.State state);
		void SetSkipState(PowerUpWidget.State state);
		void Hide();
		void SetPowerUpsGoldCosts(int bombCost, int doubleGuessCost, int skipCost);
		void LockBombFeature();
		void LockDoubleGuessFeature();
		void LockSkipFeature();
		/// <summary>
		/// Parameters are ordered bomb, double guess, skip, matching SetPowerUpsStock and
		/// SetPowerUpsGoldCosts; extra time has no slot in this widget.
		/// </summary>
		void DisablePowerUps(
            PowerUpWidget.State bomb, 
            PowerUpWidget.State DoubleGuess, 
            PowerUpWidget.State skip);
	}
}
