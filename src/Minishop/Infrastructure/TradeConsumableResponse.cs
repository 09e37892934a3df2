/*
 * Deserialization target for the trade reply: a success flag and an inventory payload, which
 * ToInventory turns into the domain Inventory message.
 */
using Garvotor.Fenix.Inventory.Core.Actions.Messages;
using Garvotor.Fenix.Inventory.Infrastructure.Response;
using Newtonsoft.Json;

namespace Garvotor.Fenix.Minishop.Infrastructure
{
    using Inventory = Garvotor.Fenix.Inventory.Core.Actions.Messages.Inventory;

    public class TradeConsumableResponse
    {
        [JsonProperty("success")] public bool success;

        /// <summary>
        /// Private, but filled by Newtonsoft through its JsonProperty attribute.
        /// </summary>
        [JsonProperty("inventory")] private InventoryResponse inventory;

        public static TradeConsumableResponse Deserialize(string json)
        {
            return JsonConvert.DeserializeObject<TradeConsumableResponse>(json);
        }

        public Inventory ToInventory()
        {
            return inventory.ToInventory();
        }
    }
}
