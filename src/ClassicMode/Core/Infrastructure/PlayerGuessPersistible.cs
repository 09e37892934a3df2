/*
 * Flat JSON form of a PlayerGuess: it copies the guess fields one by one and stores its power-ups
 * as a plain item list, and it rebuilds a guess through PlayerGuess.Guess.
 */
using System.Collections.Generic;
using Garvotor.Fenix.ClassicMode.Core.Actions.Messages;
using Garvotor.Fenix.ClassicMode.Core.Domain;
using Garvotor.Fenix.Shared.Core.Domain;
using Newtonsoft.Json;

namespace Garvotor.Fenix.ClassicMode.Core.Infrastructure
{
    public class PlayerGuessPersistible
    {
        [JsonProperty("gameId")]
        public long GameId;
        
        [JsonProperty("questionId")]
        public long QuestionId;
        
        [JsonProperty("category")]
        public Category Category;
        
        [JsonProperty("answerIndex")]
        public int AnswerIndex;

        [JsonProperty("stepType")]
        public string StepType;
        
        [JsonProperty("powerUpsItems")]
        public List<PowerUpItem> PowerUps;

        /// <summary>
        /// Lets the JSON reader create an empty instance and fill the fields from the stored keys.
        /// </summary>
        public PlayerGuessPersistible()
        {
        }

        public PlayerGuessPersistible(PlayerGuess playerGuess)
        {
            GameId = playerGuess.GameId;
            QuestionId = playerGuess.QuestionId;
            Category = playerGuess.Category;
            AnswerIndex = playerGuess.AnswerIndex;
            StepType = playerGuess.StepType;
            // Power-ups are flattened into their item list so they can be written as JSON.
            PowerUps = playerGuess.PowerUps.GetItems();
        }

        public PlayerGuess ToPlayerGuess()
        {
            // Stored data without "powerUpsItems" leaves PowerUps null; it is replaced with an
            // empty list so the power-up collection below is still built.
            if (PowerUps == null) PowerUps = new List<PowerUpItem>();
            
            // Always rebuilds through PlayerGuess.Guess with the stored AnswerIndex, whichever
            // factory created the original guess.
            return PlayerGuess.Guess(GameId, QuestionId, Category, AnswerIndex, new PowerUpsCollection(PowerUps), StepType);
        }
    }
}
