/*
 * Holds a game's spins. GameResponse reads only the first spin and treats a null or empty list as
 * not my turn.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Garvotor.Fenix.ClassicMode.Core.Infrastructure.Response
{
    public class SpinCollectionResponse
    {
        [JsonProperty("spins")]
        public List<SpinResponse> Spins;

        public SpinCollectionResponse()
        {
        }
    }
}
