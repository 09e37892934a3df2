/*
 * Describes what is left to finish when a pending game is resumed: a spin, a question rating, or
 * nothing. Each factory sets the kind and only the fields that kind needs, and the others stay at
 * their defaults. IfPendingSpin, IfPendingRate and IfNoPendingGame each run their action only for
 * the matching kind and return the same instance, so a chain of all three calls exactly one.
 */
using System;
using Garvotor.Fenix.ClassicMode.Core.Domain;
using Garvotor.Fenix.Shared.Core.Domain;

namespace Garvotor.Fenix.ClassicMode.Core.Actions.Messages
{
    public class PendingGameResumed
    {
        private readonly PendingType type;
        private readonly string stepType;
        private readonly long gameId;
        private readonly Question question;
        private readonly bool isCorrectGuess;
        private readonly GameState gameState;
        private readonly Step step;

        /// <summary>
        /// Sets None explicitly; without it the field would hold Spin, the enum's first value.
        /// </summary>
        private PendingGameResumed()
        {
            type = PendingType.None;
        }

        private PendingGameResumed(GameState gameState, Step step)
        {
            this.gameState = gameState;
            this.step = step;

            type = PendingType.Spin;
        }

        private PendingGameResumed(Question question, string stepType, long gameId, bool isCorrectGuess)
        {
            this.question = question;
            this.stepType = stepType;
            this.gameId = gameId;
            this.isCorrectGuess = isCorrectGuess;

            type = PendingType.Rate;
        }

        /// <summary>
        /// Carries what a rating needs: the question, its step type, the game id and whether the
        /// guess was right.
        /// </summary>
        public static PendingGameResumed PendingRate(Question question, string stepType, long gameId,
            bool isCorrectGuess)
        {
            return new PendingGameResumed(question, stepType, gameId, isCorrectGuess);
        }

        public static PendingGameResumed PendingSpin(GameState gameState, Step step)
        {
            return new PendingGameResumed(gameState, step);
        }

        public static PendingGameResumed NoPendingGame()
        {
            return new PendingGameResumed();
        }

        public PendingGameResumed IfPendingSpin(Action<GameState, Step> doSomething)
        {
            if (type == PendingType.Spin)
            {
                doSomething(gameState, step);
            }

            return this;
        }

        public PendingGameResumed IfPendingRate(Action<Question, string, long, bool> doSomething)
        {
            if (type == PendingType.Rate)
            {
                doSomething(question, stepType, gameId, isCorrectGuess);
            }

            return this;
        }

        public PendingGameResumed IfNoPendingGame(Action doSomething)
        {
            if (type == PendingType.None)
            {
                doSomething();
            }

            return this;
        }

        private enum PendingType
        {
            Spin, Rate, None
        }
    }
}
