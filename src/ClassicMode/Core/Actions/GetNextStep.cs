/*
 * Sends the stored guesses of the pending game to the server and applies the rewards or penalties
 * of the result locally. Execute reads the pending game from PendingGameRepository, reports the
 * rating metric, takes the used consumables and calls ClassicModeGateway.GuessAndGetNextStep. The
 * pending game is cleared only once a result arrives. The returned GameAdvanced is then dispatched
 * to private handlers that add crowns, take a life, reset the another-chance counter and send
 * game-won metrics. A missing pending game yields a CannotResumeGame error instead of a request.
 */
using System;
using Garvotor.Fenix.ClassicMode.Core.Actions.Errors;
using Garvotor.Fenix.ClassicMode.Core.Actions.Messages;
using Garvotor.Fenix.ClassicMode.Core.Domain;
using Garvotor.Fenix.Inventory.Core;
using Garvotor.Fenix.Inventory.Core.Actions;
using Garvotor.Fenix.Inventory.Core.Domain;
using Garvotor.Fenix.PowerUps;
using Garvotor.Fenix.Shared.Core;
using Garvotor.Fenix.Shared.Core.Domain;
using Garvotor.Fenix.Shared.Core.Service;
using Garvotor.Fenix.Shared.Infrastructure;
using Functional.Maybe;
using UniRx;

namespace Garvotor.Fenix.ClassicMode.Core.Actions
{
    public class GetNextStep
    {
        private const string Crown = "CROWN";
        private readonly AddCurrency addCurrency;
        private readonly AddCrowns addCrowns;
        private readonly SubstractCurrency substractCurrency;
        private readonly PendingGameRepository pendingGameRepository;
        private readonly ClassicModeGateway apiGateway;
        /// <summary>
        /// Holds the feature check itself rather than its result, so lives are checked again at
        /// each lost guess and not once at construction.
        /// </summary>
        private readonly Func<bool> isLivesEnabled;
        private readonly Metrics metrics;
        private readonly ConsumablesRepository consumablesRepository;
        private readonly AnotherChanceUsesRepository anotherChanceUsesRepository;
        private readonly IObserver<Exception> errorPublisher;

        /// <summary>
        /// Leaves every dependency null, so an instance made this way only works through a subclass
        /// that overrides Execute.
        /// </summary>
        protected GetNextStep()
        {
        }

        public GetNextStep(ClassicModeGateway apiGateway, PendingGameRepository pendingGameRepository,
            Metrics metrics,
            AddCurrency addCurrency, AddCrowns addCrowns, SubstractCurrency substractCurrency,
            ConsumablesRepository consumablesRepository,
            FeatureChecker featureChecker, AnotherChanceUsesRepository anotherChanceUsesRepository,
            IObserver<Exception> errorPublisher)
        {
            this.apiGateway = apiGateway;
            this.pendingGameRepository = pendingGameRepository;
            this.metrics = metrics;
            this.addCurrency = addCurrency;
            this.addCrowns = addCrowns;
            this.substractCurrency = substractCurrency;
            this.consumablesRepository = consumablesRepository;
            this.anotherChanceUsesRepository = anotherChanceUsesRepository;
            this.errorPublisher = errorPublisher;
            this.isLivesEnabled = featureChecker.IsLivesEnabled;
        }

        public virtual IObservable<GameAdvanced> Execute(long gameId, QuestionRate rate, bool isCorrectGuess)
        {
            // Without a pending game there are no guesses to send, so the repository is cleared
            // and the stream fails with CannotResumeGame without calling the gateway.
            if (!pendingGameRepository.Find().HasValue)
            {
                pendingGameRepository.Clear();
                return Observable.Throw<GameAdvanced>(new CannotResumeGame(gameId)).PublishError(errorPublisher);
            }

            var guesses = pendingGameRepository.Find().Value.Guesses;
            // The step type comes from the first stored guess, and an empty guess list goes to the
            // Error.PlayerNeverGuessed fallback. A step type equal to "CROWN" marks the step as a
            // spin for the metric below.
            var stepType = guesses.FirstMaybe().OrElse(Error.PlayerNeverGuessed).StepType;
            var isSpin = stepType == Crown;
            
            metrics.QuestionRated(isCorrectGuess, rate, isSpin);
            // Taken before the request is made and sent along with the guesses, the rate and the
            // step type.
            var consumablesUsed = consumablesRepository.Take();

            // The pending game is cleared only after the gateway emits a result, so on an error it
            // stays stored.
            return apiGateway.GuessAndGetNextStep(gameId, guesses, consumablesUsed, rate, stepType)
                .Do(_ => pendingGameRepository.Clear())
                .Do(gameAdvanced =>
                {
                    // A GameAdvanced carries a single type, so at most one of these four handlers
                    // runs. A MyselfAdvances result has no handler here and changes nothing
                    // locally.
                    gameAdvanced
                        .IfMyselfWonGame(AddReward)
                        .IfMyselfWonThirdCharacterInFirstTurn(WonThirdCharacter)
                        .IfMyselfWonCharacter((_, __, ___) => WonCharacter())
                        .IfMyselfGuessedUnsuccessfully(GuessedUnsuccessfully);
                })
                .PublishError(errorPublisher);
        }

        private void GuessedUnsuccessfully()
        {
            SubstractLife();
            ResetAnotherChanceUses();
        }

        private void WonCharacter()
        {
            // Each character won is worth one crown, under the WonCharacter concept.
            addCrowns.Execute(AddCrowns.Concept.WonCharacter, 1);
        }

        /// <summary>
        /// Winning the game also wins its last character. For example, with CrownsReward 5 the
        /// player gets 1 crown as WonCharacter and then 5 as WonGame, 6 in total.
        /// </summary>
        private void AddReward(GameSummary summary, TimeSpan totalDuration)
        {
            WonCharacter();
            addCrowns.Execute(AddCrowns.Concept.WonGame, summary.CrownsReward);
            ResetAnotherChanceUses();
            SendGameWonMetric(summary, totalDuration);
        }

        /// <summary>
        /// Unlike an ordinary character win, this one also reports the turn as finished to metrics.
        /// </summary>
        private void WonThirdCharacter(GameState state, Category category)
        {
            WonCharacter();
            ResetAnotherChanceUses();
            metrics.TurnFinished(true);
        }

        private void SubstractLife()
        {
            // With lives turned off a lost guess costs nothing; otherwise exactly one life is
            // taken, recorded as ClassicModeLose.
            if (isLivesEnabled())
            {
                substractCurrency.Execute(Currency.Lives, 1, SubstractedAt.ClassicModeLose);
            }
        }

        private void SendGameWonMetric(GameSummary summary, TimeSpan totalDuration)
        {
            // Reports the round reached, the player's own score and whether the opponent was
            // random, together with the total game time.
            int rounds = summary.RoundSummary.Round;
            int crowns = summary.Score.Mine;
            bool random = summary.IsRandomOpponent;
            metrics.GameWon(totalDuration, rounds, crowns, random);
        }

        private void ResetAnotherChanceUses()
        {
            anotherChanceUsesRepository.Reset();
        }
    }

    /// <summary>
    /// Raised by GetNextStep.Execute when no pending game is stored; the message carries the game
    /// id.
    /// </summary>
    public class CannotResumeGame : Exception
    {
        public CannotResumeGame(long gameId) : base("Cannot resume game " + gameId)
        {
        }
    }
}
