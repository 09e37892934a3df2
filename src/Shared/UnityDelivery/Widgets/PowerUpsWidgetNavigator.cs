/*
 * Fans calls out to three PowerUpWidget children and relays each child's click as its own event.
 * Setup must run once before clicks are relayed. Stock, cost, state and lock calls go straight to
 * the matching child, which redraws itself.
 */
using System;
using UnityEngine;

namespace Garvotor.Fenix.Shared.UnityDelivery.Widgets
{
    /// <summary>
    /// The power-up bar of the question screen: one button each for bomb, double guess and skip.
    /// </summary>
    public class PowerUpsWidgetNavigator : MonoBehaviour, PowerUpsWidget
    {
        [SerializeField] private PowerUpWidget bomb;
        [SerializeField] private PowerUpWidget doubleGuess;
        [SerializeField] private PowerUpWidget skip;

        /// <summary>
        /// Each event starts with an empty handler, so raising it needs no null check.
        /// </summary>
        public event Action OnBombPowerUp = () => { };
        public event Action OnDoubleGuessPowerUp = () => { };
        public event Action OnSkipPowerUp = () => { };

        public void Setup(SoundPlayer soundPlayer)
        {
            bomb.Setup(soundPlayer);
            doubleGuess.Setup(soundPlayer);
            skip.Setup(soundPlayer);
            // The lambdas read the navigator's event when a click happens, so handlers added after
            // Setup still receive it; calling Setup again would relay each click twice.
            bomb.OnClick += () => OnBombPowerUp();
            doubleGuess.OnClick += () => OnDoubleGuessPowerUp();
            skip.OnClick += () => OnSkipPowerUp();
        }

        public void Show()
        {
            // Only the bar is activated; each child keeps the active state that its own SetState
            // or Lock gave it.
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        public void SetPowerUpsStock(int bombCount, int doubleGuessCount, int skipCount)
        {
            bomb.SetStock(bombCount);
            doubleGuess.SetStock(doubleGuessCount);
            skip.SetStock(skipCount);
        }

        /// <summary>
        /// Changes only the bomb stock; the other two keep theirs.
        /// </summary>
        public void SetBombAmount(int bombAmount)
        {
            bomb.SetStock(bombAmount);
        }

        public void SetBombState(PowerUpWidget.State state)
        {
            bomb.SetState(state);
        }

        public void SetDoubleGuessState(PowerUpWidget.State state)
        {
            doubleGuess.SetState(state);
        }

        public void SetSkipState(PowerUpWidget.State state)
        {
            skip.SetState(state);
        }

        public void SetPowerUpsGoldCosts(int bombCost, int doubleGuessCost, int skipCost)
        {
            bomb.SetCost(bombCost);
            doubleGuess.SetCost(doubleGuessCost);
            skip.SetCost(skipCost);
        }

        public void LockBombFeature()
        {
            bomb.Lock();
        }

        public void LockDoubleGuessFeature()
        {
            doubleGuess.Lock();
        }

        public void LockSkipFeature()
        {
            skip.Lock();
        }

        public void DisablePowerUps(PowerUpWidget.State bombState, PowerUpWidget.State doubleGuessState,
            PowerUpWidget.State skipState)
        {
            // The states are applied as given, so passing Active makes a button clickable again.
            bomb.SetState(bombState);
            doubleGuess.SetState(doubleGuessState);
            skip.SetState(skipState);
        }
    }
}
