/*
 * Maps power-up key strings to their integer costs, read from the items_cost object.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Garvotor.Fenix.AppSettings.Core.Infrastructure.Response
{
    public class PowerUpsResponse
    {
        [JsonProperty("items_cost")]
        public Dictionary<string, int> Items;
    }
}
