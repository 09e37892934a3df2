/*
 * Wraps a batch of AnswerRequest entries with a type string. Callers fill the fields after
 * construction, and consumables is omitted from the JSON when null.
 */
using System.Collections.Generic;
using Garvotor.Fenix.PowerUps.Infraestructure.Request;
using Newtonsoft.Json;

namespace Garvotor.Fenix.ClassicMode.Core.Infrastructure.Request
{
    class AnswersRequest
    {
        [JsonProperty("answers")]
        public List<AnswerRequest> answers;
        
        [JsonProperty("type")]
        public string type;
        
        [JsonProperty("consumables", NullValueHandling = NullValueHandling.Ignore)]
        public ConsumablesRequest consumables;

        public AnswersRequest()
        {
        }
    }
}
