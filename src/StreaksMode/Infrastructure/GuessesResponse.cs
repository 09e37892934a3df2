/*
 * Turns the JSON reply to a guesses submission into a StageState. The optional challenge and game
 * objects become Maybe values, and the status string is mapped to a StageStatus before all four
 * parts are combined.
 */
using Garvotor.Fenix.StreaksMode.Core.Domain;
using Garvotor.Fenix.StreaksMode.Infrastructure.Response;
using Functional.Maybe;
using Newtonsoft.Json;

namespace Garvotor.Fenix.StreaksMode.Infrastructure
{
    public class GuessesResponse
    {
        [JsonProperty("status")]
        public string status = default(string);

        [JsonProperty("challenge", NullValueHandling = NullValueHandling.Ignore)]
        public ChallengeResponse challengeResponse;
        
        [JsonProperty("game", NullValueHandling = NullValueHandling.Ignore)]
        public GameResponse gameResponse;
        
        [JsonProperty("stage_unlocked", NullValueHandling = NullValueHandling.Ignore)]
        public bool stageUnlocked = default(bool);

        public static GuessesResponse Deserialize(string json)
        {
            return JsonConvert.DeserializeObject<GuessesResponse>(json);
        }

        public StageState ToStageState()
        {
            // When the challenge field is absent, challengeResponse stays null and the result is
            // Nothing, so ToChallenge is never called on it.
            var challenge = challengeResponse == null
                ? Maybe<Core.Domain.Challenge>.Nothing
                : challengeResponse.ToChallenge().ToMaybe();
            
            var game = gameResponse == null
                ? Maybe<Core.Domain.Game>.Nothing
                : gameResponse.ToGame().ToMaybe();

            // Only the exact, case-sensitive strings "win" and "lost" give a finished outcome. Any
            // other value, including null or "Win", is treated as InProgress.
            StageStatus state;
            
            if (status == "win")
            {
                state = StageStatus.Won;
            }
            else if (status == "lost")
            {
                state = StageStatus.Lost;
            }
            else
            {
                state = StageStatus.InProgress;
            }

            return new StageState(state, challenge, game, stageUnlocked);
        }
    }
}
