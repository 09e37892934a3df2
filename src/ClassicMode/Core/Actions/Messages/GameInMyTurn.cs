/*
 * Tells whether a game in the player's turn can be played now or is blocked for lack of lives.
 * Playable and NotEnoughLives are the two factories. IfPlayable and IfNotEnoughLives each run
 * their action only for the matching status and return the same instance for chaining.
 */
using System;
using Garvotor.Fenix.ClassicMode.Core.Domain;

namespace Garvotor.Fenix.ClassicMode.Core.Actions.Messages
{
    public class GameInMyTurn
    {
        private GameInMyTurn(GameState state, Step currentStep, Status status)
        {
            this.state = state;
            this.currentStep = currentStep;
            this.status = status;
        }

        /// <summary>
        /// Available in both statuses, unlike currentStep, which is reached only through
        /// IfPlayable.
        /// </summary>
        public GameState GetState()
        {
            return this.state;
        }

        public static GameInMyTurn Playable(GameState state, Step currentStep)
        {
            return new GameInMyTurn(state, currentStep, Status.Playable);
        }

        public static GameInMyTurn NotEnoughLives(GameState state, Step currentStep)
        {
            return new GameInMyTurn(state, currentStep, Status.NotEnoughLives);
        }

        public GameInMyTurn IfPlayable(Action<GameState, Step> doSomething)
        {
            if (status == Status.Playable)
            {
                doSomething(state, currentStep);
            }

            return this;
        }

        public GameInMyTurn IfNotEnoughLives(Action doSomething)
        {
            if (status == Status.NotEnoughLives)
            {
                doSomething();
            }

            return this;
        }

        private readonly GameState state;
        private readonly Step currentStep;
        private readonly Status status;

        private enum Status
        {
            Playable,
            NotEnoughLives
        }
    }
}
