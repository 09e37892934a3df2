/*
 * Describes one spin: its type (GameResponse checks for "NORMAL", "CROWN" and "DUEL"), whether a
 * second chance may be offered, and its question groups. GetStep uses only the first group of a
 * NORMAL spin and all groups of a CROWN spin.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Garvotor.Fenix.ClassicMode.Core.Infrastructure.Response
{
    public class SpinResponse
    {
        [JsonProperty("type")]
        public string Type;
        [JsonProperty("second_chance_available")]
        public bool SecondChanceAvailable;
        [JsonProperty("questions")]
        public List<StepQuestionsResponse> Questions;

        public SpinResponse()
        {
        }
    }
}
