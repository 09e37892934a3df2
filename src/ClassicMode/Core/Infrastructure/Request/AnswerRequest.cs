/*
 * Builds the JSON body for one answered question. CreateFromGuessAndRate copies a player guess
 * into the serialized fields and turns the category and each power-up into fixed uppercase names
 * through two switch helpers. Fields left null (vote, powerUps) are dropped from the JSON, so a
 * neutral rating or a guess with no power-ups sends neither key. An enum value that no switch
 * handles throws ArgumentException instead of sending an unmapped name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Garvotor.Fenix.ClassicMode.Core.Actions.Messages;
using Garvotor.Fenix.PowerUps;
using Garvotor.Fenix.Shared.Core.Domain;
using Newtonsoft.Json;

namespace Garvotor.Fenix.ClassicMode.Core.Infrastructure.Request
{
    class AnswerRequest
    {
        [JsonProperty("id")]
        public long id;
        [JsonProperty("category")]
        public string category;
        [JsonProperty("answer")]
        public int answer;
        [JsonProperty("second_chance_question")]
        public bool secondChanceQuestion;
        [JsonProperty("vote", NullValueHandling = NullValueHandling.Ignore)]
        public string vote;
        [JsonProperty("power_ups", NullValueHandling = NullValueHandling.Ignore)]
        public List<string> powerUps;


        public AnswerRequest() { }

        /// <summary>
        /// rate defaults to Neutral, which yields "NEUTRAL", becomes a null vote and is left out of
        /// the JSON.
        /// </summary>
        public static AnswerRequest CreateFromGuessAndRate(PlayerGuess guess,
            bool isSecondChanceQuestion,
            QuestionRate rate = QuestionRate.Neutral)
        {
            // Vote names are the QuestionRate member names in upper case, so renaming or adding a
            // member changes what is sent.
            var voteName = rate.ToString().ToUpper();

            return new AnswerRequest
            {
                answer = guess.AnswerIndex,
                category = GetCategoryName(guess.Category),
                id = guess.QuestionId,
                powerUps = GetPowerUps(guess),
                vote = voteName == "NEUTRAL" ? null : voteName,
                secondChanceQuestion = isSecondChanceQuestion
            };
        }

        /// <summary>
        /// Returns null rather than an empty list so that the power_ups key is omitted for guesses
        /// without power-ups.
        /// </summary>
        private static List<string> GetPowerUps(PlayerGuess guess)
        {
            var powerUps = guess.PowerUps.GetPowerUps();

            return powerUps.Any() ? 
                powerUps.Select(GetPowerUpName).ToList() : 
                null;
        }

        /// <summary>
        /// Any PowerUp value without a case throws, so a new PowerUp member needs a matching case
        /// here.
        /// </summary>
        private static string GetPowerUpName(PowerUp powerUp)
        {
            switch (powerUp)
            {
                case PowerUp.Bomb:
                    return "BOMB";
                case PowerUp.DoubleGuess:
                    return "DOUBLE_CHANCE";
                case PowerUp.Skip:
                    return "SWAP_QUESTION";
                case PowerUp.ExtraTime:
                    return "EXTRA_TIME";
                default:
                    throw new ArgumentException("Unhandled powerUp: " + powerUp);
            }
        }

        /// <summary>
        /// Any Category value without a case throws, so a new Category member needs a matching case
        /// here.
        /// </summary>
        private static string GetCategoryName(Category category)
        {
            switch (category)
            {
                case Category.History:
                    return "HISTORY";
                case Category.Geography:
                    return "GEOGRAPHY";
                case Category.Arts:
                    return "ARTS";
                case Category.Sports:
                    return "SPORTS";
                case Category.Entertainment:
                    return "ENTERTAINMENT";
                case Category.Science:
                    return "SCIENCE";
                default:
                    throw new ArgumentException("Unhandled category: " + category);
            }
        }
    }
}
