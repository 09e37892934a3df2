/*
 * Builds the minishop's offer list from app settings and the player's inventory. Each of the four
 * power-ups takes its amount and cost from the minishop config and its balance from the inventory.
 * A fixed gold entry ends the list, and GetBalance reads a single inventory count.
 */
using System.Collections.Generic;
using Garvotor.Fenix.AppSettings.Core.Domain.Services;
using Garvotor.Fenix.Inventory.Core.Domain;

namespace Garvotor.Fenix.Minishop.Core.Domain
{
    public class MinishopService
    {
        private readonly InventoryService inventoryService;
        private readonly AppSettingsService appSettingsService;

        protected MinishopService()
        {
        }

        public MinishopService(InventoryService inventoryService, AppSettingsService appSettingsService)
        {
            this.inventoryService = inventoryService;
            this.appSettingsService = appSettingsService;
        }

        public virtual List<MinishopItem> GetPowerUpsItems()
        {
            var items = new List<MinishopItem>();
            // Config and balances are read on each call, so every presentation shows current
            // values.
            var minishopConfig = appSettingsService.GetMinishopConfig();

            // The list order here (bombs, extra times, skips, double guesses, gold) is the order
            // handed to the widget.
            items.Add(GenerateItem(Currency.Bombs, minishopConfig));
            items.Add(GenerateItem(Currency.ExtraTimes, minishopConfig));
            items.Add(GenerateItem(Currency.Skips, minishopConfig));
            items.Add(GenerateItem(Currency.DoubleGuesses, minishopConfig));
            items.Add(GenerateGoldItem());

            return items;
        }

        private MinishopItem GenerateItem(Currency currency, AppSettings.Core.Domain.MinishopConfig minishopConfig)
        {
            var minishopItemConfig = minishopConfig.Items[currency];
            // The config's Cost becomes the item's Price, which is compared against gold before
            // trading.
            return new MinishopItem(currency, minishopItemConfig.Amount, minishopItemConfig.Cost,
                inventoryService.Get(currency));
        }

        private MinishopItem GenerateGoldItem()
        {
            // Gold is not read from config. Its amount and price are fixed at 1, and the presenter
            // opens the shop for it instead of trading.
            return new MinishopItem(Currency.Gold, 1, 1, inventoryService.Get(Currency.Gold));
        }

        public virtual int GetBalance(Currency currency)
        {
            return inventoryService.Get(currency);
        }
    }
}
