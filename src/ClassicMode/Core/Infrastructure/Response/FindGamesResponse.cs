/*
 * Deserializes a game-list payload and turns every game that GameResponse.IsADuel does not mark as
 * a duel into a GameSummary; duels are dropped.
 */
using System.Collections.Generic;
using System.Linq;
using Garvotor.Fenix.ClassicMode.Core.Actions.Messages;
using Newtonsoft.Json;

namespace Garvotor.Fenix.ClassicMode.Core.Infrastructure.Response
{
    public class FindGamesResponse
    {
        /// <summary>
        /// A JSON null is ignored, so the field keeps 0.
        /// </summary>
        [JsonProperty("days_since_join", NullValueHandling = NullValueHandling.Ignore)]
        public int DaysSinceJoin;
        /// <summary>
        /// Starts as an empty list so GetGameSummaries still works when the payload has no "list"
        /// key.
        /// </summary>
        [JsonProperty("list")]
        public List<GameResponse> Games = new List<GameResponse>();
        public FindGamesResponse()
        {
        }

        public static FindGamesResponse Deserialize(string json)
        {
            return JsonConvert.DeserializeObject<FindGamesResponse>(json);
        }

        public List<GameSummary> GetGameSummaries()
        {
            return Games.Where(game => !game.IsADuel)
                .Select(game => game.GetGameSummary())
                .ToList();
        }
    }
}
