/*
 * Builds contract-test requests against a classic mode gateway, either creating a game or
 * submitting a deliberately wrong guess. GuessWrong reads the playable game's current step twice:
 * once to pick the step type and once to pick the default question. It derives an answer that
 * differs from the correct one and sends it with no consumables and a neutral rating. Every call
 * returns the gateway's observable, so nothing happens until a test subscribes to it.
 */
using System.Collections.Generic;
using System.Linq;
using Garvotor.Fenix.ClassicMode.Core;
using Garvotor.Fenix.ClassicMode.Core.Actions.Messages;
using Garvotor.Fenix.ClassicMode.Core.Domain;
using static Garvotor.Fenix.Inventory.Core.ConsumablesRepository;
using Garvotor.Fenix.Shared.Core;
using Garvotor.Fenix.Shared.Core.Domain;
using UniRx;

namespace Garvotor.Fenix.Test.Contract.ClassicMode.Infrastructure
{
    public class RequestMother
    {
        private const string Language = "ES";

        private readonly ClassicModeGateway api;

        public RequestMother(ClassicModeGateway api)
        {
            this.api = api;
        }

        public IObservable<GameInMyTurn> Game(string language = Language)
        {
            return api.CreateGame(language);
        }

        public IObservable<GameInMyTurn> GameAgainstOpponent(string language = Language, long opponentId = 4L)
        {
            return api.CreateGameAgainstOpponent(language, opponentId);
        }

        public IObservable<GameAdvanced> GuessWrong(GameInMyTurn game)
        {
            // Assigned only inside the IfPlayable callback, so if that callback does not run, null
            // is returned.
            IObservable<GameAdvanced> result = null;
            game.IfPlayable((gameState, step) =>
            {
                var stepType = GetStepType(game);
                var gameId = gameState.Id;
                var playerGuesses = new List<PlayerGuess>
                {
                    GetWrongGuess(GetQuestionFromGame(game), gameId, stepType)
                };
                const QuestionRate rate = QuestionRate.Neutral;
                result = api.GuessAndGetNextStep(gameId, playerGuesses, new List<ConsumableUsed>(), rate, stepType);
            });
            return result;
        }

        private PlayerGuess GetWrongGuess(Question question, long gameId, string stepType)
        {
            // Shifts the correct index by one, wrapping within three answers: index 0 gives 1,
            // index 2 gives 0, so it never matches an index from 0 to 2.
            var wrongAnswerOrdinal = (question.CorrectAnswer.ToIndex() + 1)%3;
            var powerUps = new PowerUpsCollection();
            return PlayerGuess.Guess(gameId, question.Id, question.Category, wrongAnswerOrdinal, powerUps, stepType);
        }

        private static Question GetQuestionFromGame(GameInMyTurn game)
        {
            Question question = null;
            game.IfPlayable((gameState, step) =>
            {
                // On a crown step, the question comes from whichever category the map's Values
                // enumerates first.
                step.IfNormal(line => question = line.DefaultQuestion)
                    .IfCrown(questionsByCategory => question = questionsByCategory.Values.First().DefaultQuestion);
            });
            return question;
        }

        private static string GetStepType(GameInMyTurn game)
        {
            // Stays "NORMAL" when the game is not playable or the step is neither normal nor
            // crown.
            string stepType = "NORMAL";
            game.IfPlayable((gameState, step) =>
            {
                step.IfNormal(_ => stepType = "NORMAL")
                    .IfCrown(_ => stepType = "CROWN");
            });
            return stepType;
        }
    }
}
