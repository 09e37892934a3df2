/*
 * Turns a PendingGuess into an object that can be stored as JSON and back again. The keys are
 * snake_case. From copies the five domain values through the private constructor, and
 * ToPendingGuess rebuilds the domain object from the same fields. The public parameterless
 * constructor lets Newtonsoft.Json create an empty instance when reading and then fill the public
 * fields by their JsonProperty names.
 */
using Garvotor.Fenix.BattleMode.Core.Domain;
using Garvotor.Fenix.Shared.Core.Domain;
using Newtonsoft.Json;

namespace Garvotor.Fenix.BattleMode.Infraestructure.AntiCheat
{
    public class PendingGuessPersistible
    {
        [JsonProperty("battle_id")]
        public long BattleId;

        [JsonProperty("battle_match_mode")]
        public BattleMatchMode BattleMatchMode;

        /// <summary>
        /// The domain Category is stored under guess_category. If this key is renamed, JSON written
        /// before the change reads back with the enum's default value, because Newtonsoft leaves a
        /// field untouched when its key is absent.
        /// </summary>
        [JsonProperty("guess_category")]
        public Category GuessCategory;

        [JsonProperty("language")]
        public string Language;

        [JsonProperty("question_id")]
        public long QuestionId;

        /// <summary>
        /// Needed by the JSON deserializer, which has no access to the private constructor.
        /// </summary>
        public PendingGuessPersistible()
        {
        }

        private PendingGuessPersistible(long pendingGuessBattleId, BattleMatchMode pendingGuessBattleMatchMode, Category pendingGuessCategory, string pendingGuessLanguage, long pendingGuessQuestionId)
        {
            BattleId = pendingGuessBattleId;
            BattleMatchMode = pendingGuessBattleMatchMode;
            GuessCategory = pendingGuessCategory;
            Language = pendingGuessLanguage;
            QuestionId = pendingGuessQuestionId;
        }

        public static PendingGuessPersistible From(PendingGuess pendingGuess)
        {
            return new PendingGuessPersistible(pendingGuess.BattleId, pendingGuess.BattleMatchMode, pendingGuess.Category, pendingGuess.Language, pendingGuess.QuestionId);
        }

        public PendingGuess ToPendingGuess()
        {
            return new PendingGuess(BattleId, BattleMatchMode, GuessCategory, Language, QuestionId);
        }
    }
}
