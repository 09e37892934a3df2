/*
 * Fans a list of minishop items out to five PowerUpWidget slots. Each item's currency picks its
 * slot, and the matching argument gives that slot's enabled flag. A slot's click raises
 * OnPowerUpButtonPressed with the item it was shown with, so a listener learns which item was
 * pressed without tracking slots.
 */
using System;
using System.Collections.Generic;
using Garvotor.Fenix.Inventory.Core.Domain;
using Garvotor.Fenix.Minishop.Core.Domain;
using Garvotor.Fenix.Minishop.Presentation;
using UnityEngine;
using UnityEngine.UI;

namespace Garvotor.Fenix.Minishop.UnityDelivery {
    public class UnityMinishopWidget : MonoBehaviour, MinishopWidget {
        [SerializeField] private PowerUpWidget doubleGuess;
        [SerializeField] private PowerUpWidget skip;
        [SerializeField] private PowerUpWidget extraTime;
        [SerializeField] private PowerUpWidget bomb;
        [SerializeField] private PowerUpWidget gold;
        
        public event Action<MinishopItem> OnPowerUpButtonPressed;
        
        public void Show(List<MinishopItem> powerUps, bool bombEnabled, bool skipEnabled, bool doubleGuessEnabled, bool extraTimeEnabled, bool goldEnabled) {
            // Slots with no item in the list keep what they showed last; if two items share a
            // currency, the later one wins because PowerUpWidget.Show replaces the listener.
            powerUps.ForEach((item) => {
                PreparePowerUps(item, bombEnabled, skipEnabled, doubleGuessEnabled, extraTimeEnabled, goldEnabled);
            }); 
        }
        
        private void PreparePowerUps(MinishopItem item, bool bombEnabled, bool skipEnabled, bool doubleGuessEnabled, bool extraTimeEnabled, bool goldEnabled) {
            if (item.Currency == Currency.Bombs) {
                // The lambda captures this call's item, so each slot reports its own item, and the
                // event is read at click time, so subscribers added after Show still receive it.
                bomb.Show(item.Balance, () => { OnPowerUpButtonPressed.Invoke(item); }, bombEnabled);
            }
            else if (item.Currency == Currency.Skips) {
                skip.Show(item.Balance, () => { OnPowerUpButtonPressed.Invoke(item); }, skipEnabled);
            }
            else if (item.Currency == Currency.ExtraTimes) {
                extraTime.Show(item.Balance, () => { OnPowerUpButtonPressed.Invoke(item); }, extraTimeEnabled);
            }
            else if (item.Currency == Currency.DoubleGuesses) {
                doubleGuess.Show(item.Balance, () => { OnPowerUpButtonPressed.Invoke(item); }, doubleGuessEnabled);
            }
            else if (item.Currency == Currency.Gold) {
                gold.Show(item.Balance, () => { OnPowerUpButtonPressed.Invoke(item); }, goldEnabled);
            }
        }
    }
}
