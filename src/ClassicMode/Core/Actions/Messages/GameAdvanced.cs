/*
 * Holds the result of a guess as one of five kinds, each built by its own static factory. Every
 * instance carries a single Type, and callers chain the If methods. Each one runs its action only
 * when the Type matches and returns the same instance, so at most one action fires in a chain. The
 * private constructors all forward to the six-argument one, filling the data a kind does not carry
 * with null, Category.History or TimeSpan.Zero.
 */
using System;
using Garvotor.Fenix.ClassicMode.Core.Domain;
using Garvotor.Fenix.Shared.Core.Domain;

namespace Garvotor.Fenix.ClassicMode.Core.Actions.Messages
{
    public class GameAdvanced
    {
        private readonly GameState state;
        private readonly GameSummary summary;
        private readonly Step nextStep;
        private readonly Category characterWon;
        private readonly TimeSpan totalDuration;
        private readonly Type type;

        protected GameAdvanced()
        {
        }

        /// <summary>
        /// Used only for MyselfGuessedUnsuccessfully, which carries no state, summary or step.
        /// </summary>
        private GameAdvanced(Type type) : this(null, null, type, null, Category.History, TimeSpan.Zero)
        {
        }

        /// <summary>
        /// Game-won form: state and nextStep stay null, and only the summary, the last character
        /// and the duration are set.
        /// </summary>
        private GameAdvanced(GameSummary summary, Type type, Category characterWon, TimeSpan totalDuration) : this(
            null, summary, type, null, characterWon, totalDuration)
        {
        }

        private GameAdvanced(GameState state, Type type) : this(state, null, type, null, Category.History, TimeSpan.Zero)
        {
        }

        private GameAdvanced(GameState state, Type type, Category characterWon) : this(state, null, type, null,
            characterWon, TimeSpan.Zero)
        {
        }

        private GameAdvanced(GameState state, Type type, Step nextStep) : this(state, null, type, nextStep,
            Category.History, TimeSpan.Zero)
        {
        }

        private GameAdvanced(GameState state, Type type, Step nextStep, Category characterWon) : this(state, null, type,
            nextStep, characterWon, TimeSpan.Zero)
        {
        }

        private GameAdvanced(GameState state, GameSummary summary, Type type, Step nextStep, Category characterWon,
            TimeSpan totalDuration)
        {
            this.state = state;
            this.summary = summary;
            this.type = type;
            this.characterWon = characterWon;
            this.totalDuration = totalDuration;
            this.nextStep = nextStep;
        }

        public static GameAdvanced MyselfAdvances(GameState state, Step nextStep)
        {
            return new GameAdvanced(state, Type.MyselfAdvances, nextStep);
        }

        public static GameAdvanced MyselfWonCharacter(GameState state, Step nextStep, Category characterWon)
        {
            return new GameAdvanced(state, Type.MyselfWonCharacter, nextStep, characterWon);
        }

        /// <summary>
        /// Built without a next step, so an action registered through
        /// IfMyselfWonThirdCharacterInFirstTurn receives only the state and the category.
        /// </summary>
        public static GameAdvanced MyselfWonThirdCharacterInFirstTurn(GameState state, Category characterWon)
        {
            return new GameAdvanced(state, Type.MyselfWonThirdCharacterInFirstTurn, characterWon);
        }

        /// <summary>
        /// This is the only kind that carries a GameSummary and a non-zero total duration.
        /// </summary>
        public static GameAdvanced MyselfWonGame(GameSummary summary, Category category, TimeSpan totalDuration)
        {
            return new GameAdvanced(summary, Type.MyselfWonGame, category, totalDuration);
        }
        
        public static GameAdvanced MyselfGuessedUnsuccessfully()
        {
            return new GameAdvanced(Type.MyselfGuessedUnsuccessfully);
        }
        
        /// <summary>
        /// Passes the state, characterWon and nextStep. For any other kind nothing is called and
        /// the chain continues on the same instance.
        /// </summary>
        public GameAdvanced IfMyselfWonCharacter(Action<GameState, Category, Step> doSomething)
        {
            if (type == Type.MyselfWonCharacter)
            {
                doSomething(state, characterWon, nextStep);
            }

            return this;
        }

        /// <summary>
        /// Adapter that drops the duration and reuses the two-argument overload, so both overloads
        /// test the same Type.
        /// </summary>
        public GameAdvanced IfMyselfWonGame(Action<GameSummary> doSomething)
        {
            return IfMyselfWonGame((theSummary, _) => { doSomething(theSummary); });
        }

        public GameAdvanced IfMyselfWonGame(Action<GameSummary, TimeSpan> doSomething)
        {
            if (type == Type.MyselfWonGame)
            {
                doSomething(summary, totalDuration);
            }

            return this;
        }
        
        public GameAdvanced IfMyselfWonThirdCharacterInFirstTurn(Action<GameState, Category> doSomething)
        {
            if (type == Type.MyselfWonThirdCharacterInFirstTurn)
            {
                doSomething(state, characterWon);
            }

            return this;
        }

        public GameAdvanced IfMyselfAdvances(Action<GameState, Step> doSomething)
        {
            if (type == Type.MyselfAdvances)
            {
                doSomething(state, nextStep);
            }

            return this;
        }

        public GameAdvanced IfMyselfGuessedUnsuccessfully(Action doSomething)
        {
            if (type == Type.MyselfGuessedUnsuccessfully)
            {
                doSomething();
            }

            return this;
        }

        /// <summary>
        /// MyselfWonCharacter is the first member and so the default value, which is what the
        /// protected constructor leaves in type.
        /// </summary>
        private enum Type
        {
            MyselfWonCharacter,
            MyselfWonGame,
            MyselfAdvances,
            MyselfWonThirdCharacterInFirstTurn,
            MyselfGuessedUnsuccessfully
        }
    }
}
