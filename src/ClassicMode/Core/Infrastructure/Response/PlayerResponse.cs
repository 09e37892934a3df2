/*
 * Holds one player's state in a game: charges and crowns. Crowns starts empty and a JSON null is
 * ignored, so it stays a list and counting it never meets null.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Garvotor.Fenix.ClassicMode.Core.Infrastructure.Response
{
    public class PlayerResponse
    {
        [JsonProperty("charges")]
        public int Charges;

        [JsonProperty("crowns", NullValueHandling = NullValueHandling.Ignore)]
        public List<string> Crowns = new List<string>();
        public PlayerResponse()
        {
        }
    }
}
