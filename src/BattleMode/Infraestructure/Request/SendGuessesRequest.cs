/*
 * The body of the PUT that UpdateGame sends. It holds the battle mode and category as enum member
 * names, the language, the consumables converted by ConsumablesRequest, and the answers converted
 * one by one through BattleAnswerRequest. The private fields are serialized through their
 * JsonProperty attributes.
 */
using System.Collections.Generic;
using System.Linq;
using Garvotor.Fenix.BattleMode.Core.Domain;
using static Garvotor.Fenix.Inventory.Core.ConsumablesRepository;
using Garvotor.Fenix.PowerUps.Infraestructure.Request;
using Garvotor.Fenix.Shared.Core.Domain;
using Newtonsoft.Json;

namespace Garvotor.Fenix.BattleMode.Infraestructure.Request
{
    internal class SendGuessesRequest
    {
        [JsonProperty("battle_mode")] private string battleMode;

        [JsonProperty("category_id")] private string categoryId;

        [JsonProperty("language")] private string language;

        /// <summary>
        /// If ToConsumablesRequest gives null, the consumables key is left out of the JSON instead
        /// of being sent as null.
        /// </summary>
        [JsonProperty("consumables", NullValueHandling = NullValueHandling.Ignore)]
        public ConsumablesRequest consumables;
        
        [JsonProperty("answers")] private List<BattleAnswerRequest> answers;

        public SendGuessesRequest(BattleMatchMode battleMode, Category category, string language,
            List<BattleAnswer> answers,
            List<ConsumableUsed> consumables)
        {
            this.battleMode = battleMode.ToString();
            categoryId = category.ToString();
            this.language = language;
            this.consumables = ConsumablesRequest.ToConsumablesRequest(consumables);
            // answers must not be null, or Select throws. Their order is kept.
            this.answers = answers.Select(BattleAnswerRequest.ToRequest).ToList();
        }
    }
}
