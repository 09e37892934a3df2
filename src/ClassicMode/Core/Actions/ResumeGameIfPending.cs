/*
 * Decides whether a locally saved pending game should be resumed and what the player still owes in
 * it. The pending game is checked against the given summaries and, while still live, fetched again
 * from the gateway. It becomes a pending rate when guesses were recorded, or a pending spin when
 * none were. A pending game that is no longer live is removed from the repository.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Garvotor.Fenix.ClassicMode.Core.Actions.Messages;
using Garvotor.Fenix.ClassicMode.Core.Domain;
using Garvotor.Fenix.ClassicMode.Core.Domain.Services;
using Garvotor.Fenix.Shared.Core;
using Garvotor.Fenix.Shared.Core.Service;
using Functional.Maybe;
using UniRx;

namespace Garvotor.Fenix.ClassicMode.Core.Actions
{
    public class ResumeGameIfPending
    {
        private readonly PendingGameRepository pendingGameRepository;
        private readonly ClassicModeGateway classicModeGateway;
        private readonly StepQuestionFinder stepQuestionFinder;
        private readonly IObserver<Exception> errorPublisher;
        private readonly Func<bool> isLivesEnabled;

        protected ResumeGameIfPending()
        {
        }

        public ResumeGameIfPending(PendingGameRepository pendingGameRepository, ClassicModeGateway classicModeGateway,
            StepQuestionFinder stepQuestionFinder, FeatureChecker featureChecker, IObserver<Exception> errorPublisher
        )
        {
            this.pendingGameRepository = pendingGameRepository;
            this.classicModeGateway = classicModeGateway;
            this.stepQuestionFinder = stepQuestionFinder;
            isLivesEnabled = featureChecker.IsLivesEnabled;
            this.errorPublisher = errorPublisher;
        }

        /// <summary>
        /// SelectOrElse maps the Maybe from Find: the first lambda handles a stored pending game,
        /// and the fallback emits NoPendingGame at once.
        /// </summary>
        public virtual IObservable<PendingGameResumed> Execute(IEnumerable<GameSummary> gameSummaries)
        {
            return pendingGameRepository.Find().SelectOrElse(pendingGame => ResumePendingGame(pendingGame, gameSummaries),
                () => Observable.Return(PendingGameResumed.NoPendingGame()));
        }

        private IObservable<PendingGameResumed> ResumePendingGame(PendingGame pendingGame,
            IEnumerable<GameSummary> gameSummaries)
        {
            if (PendingGameMustBeResumed(pendingGame, gameSummaries))
            {
                // The game is fetched again to learn its current step and state. If lives have run
                // out, the result is NoPendingGame. Only this branch passes errors through
                // PublishError.
                return ResumeGame(pendingGame.GameId)
                    .SelectMany(resumedGame =>
                    {
                        PendingGameResumed ret = null;
                        resumedGame
                            .IfPlayable((gameState, step) => { ret = GetPendingGame(pendingGame, step, gameState); })
                            .IfNotEnoughLives(() => { ret = PendingGameResumed.NoPendingGame(); });
                        return Observable.Return(ret);
                    })
                    .PublishError(errorPublisher);
            }

            // Runs as soon as Execute is called, not on subscription. A game that has ended or
            // left the player's turn is dropped even if the result is never subscribed.
            pendingGameRepository.Clear();
            return Observable.Return(PendingGameResumed.NoPendingGame());
        }

        private PendingGameResumed GetPendingGame(PendingGame pendingGame, Step step, GameState gameState)
        {
            return pendingGame.HasPendingGuesses()
                ? GetGameWithPendingRate(step, pendingGame)
                : GetGameWithPendingSpin(gameState, step);
        }

        /// <summary>
        /// Example: for pending game 42, a summary with Id 42, no end reason and MyTurn true
        /// returns true. If 42 is missing, has ended or waits on the opponent, the result is false,
        /// and an empty summary list always gives false.
        /// </summary>
        private static bool PendingGameMustBeResumed(PendingGame pendingGame, IEnumerable<GameSummary> gameSummaries)
        {
            var gameId = pendingGame.GameId;
            return gameSummaries.Any(summary =>
                summary.Id == gameId && summary.Outcome.EndReason.IsNothing() && summary.RoundSummary.MyTurn);
        }

        private PendingGameResumed GetGameWithPendingSpin(GameState resumedState, Step resumedStep)
        {
            // A pending spin is offered only with the lives feature on; otherwise the game is not
            // treated as pending.
            if (!isLivesEnabled()) return PendingGameResumed.NoPendingGame();

            return PendingGameResumed.PendingSpin(resumedState, resumedStep);
        }

        private PendingGameResumed GetGameWithPendingRate(Step resumedGameStep, PendingGame pendingGame)
        {
            // Last() cannot meet an empty list here, because GetPendingGame calls this only when
            // HasPendingGuesses is true. The rate concerns the most recent guess.
            var lastPlayerGuess = pendingGame.Guesses.Last();
            var stepQuestion = FindStepQuestion(resumedGameStep, lastPlayerGuess);

            return PendingGameResumed.PendingRate(stepQuestion, lastPlayerGuess.StepType,
                lastPlayerGuess.GameId, lastPlayerGuess.IsCorrect(stepQuestion.CorrectAnswer));
        }

        private Shared.Core.Domain.Question FindStepQuestion(Step resumedGameStep,
            PlayerGuess lastPlayerGuess)
        {
            return stepQuestionFinder.FindQuestionOrDefault(resumedGameStep, lastPlayerGuess.QuestionId,
                lastPlayerGuess.Category);
        }

        private IObservable<GameInMyTurn> ResumeGame(long gameId)
        {
            return classicModeGateway.GetGameInMyTurn(gameId);
        }
    }
}
