/*
 * Builds the nine streaks-mode actions once from shared dependencies and exposes them as read-only
 * properties. The shared instances are what link the actions. Every action that reads or changes
 * the game gets the same GameRepository, which StartGame and SendGuesses fill. Guess and TimeUp
 * share one PowerUpsUsed. TryToUseAnotherChance adds spent gold to the ConsumablesRepository that
 * SendGuesses takes from, and StartGame resets the AnotherChanceUsesRepository that
 * TryToUseAnotherChance counts with.
 */
using Garvotor.Fenix.ClassicMode.Core.Domain;
using Garvotor.Fenix.Inventory.Core;
using Garvotor.Fenix.StreaksMode.Core.Actions;
using Garvotor.Fenix.Shared.Core;
using Garvotor.Fenix.Shared.Core.Service;
using Garvotor.Fenix.Shared.Infrastructure;
using Garvotor.Fenix.StreaksMode.Infrastructure;
using UniRx;

namespace Garvotor.Fenix.StreaksMode.Core
{
    public class StreaksModeActionProvider
    {
        public TryToUseAnotherChance TryToUseAnotherChance { get; private set; }
        public GetCurrentQuestion GetCurrentQuestion { get; private set; }
        public GetCurrentStreak GetCurrentStreak { get; private set; }
        public GetCurrentGoal GetCurrentGoal { get; private set; }
        public GetChallenge GetChallenge { get; private set; }
        public SendGuesses SendGuesses { get; private set; }
        public StartGame StartGame { get; private set; }
        public TimeUp TimeUp { get; private set; }
        public Guess Guess { get; private set; }
        
        public StreaksModeActionProvider(
            GameRepository gameRepository,
            StreaksModeGateway gateway,
            IObserver<System.Exception> errorPublisher,
            PowerUpsUsed powerUpsUsed,
            ConsumablesRepository consumablesRepository,
            AnotherChanceUsesRepository anotherChanceUsesRepository,
            GameLanguageService gameLanguageService,
            Inventory.Core.Actions.HasEnoughCurrency hasEnoughCurrency,
            Inventory.Core.Actions.SubstractCurrency substractCurrency,
            Metrics metrics)
        {
            // Passing different repository instances to these constructors would split the state.
            // For example, a game stored by StartGame would then not be seen by Guess or
            // TryToUseAnotherChance.
            TryToUseAnotherChance = new TryToUseAnotherChance(gameRepository, consumablesRepository, hasEnoughCurrency,
                                                              substractCurrency, anotherChanceUsesRepository, metrics);
            GetCurrentQuestion = new GetCurrentQuestion(gameRepository);
            GetCurrentStreak = new GetCurrentStreak(gameRepository);
            GetCurrentGoal = new GetCurrentGoal(gameRepository);
            GetChallenge = new GetChallenge(gateway);
            SendGuesses = new SendGuesses(gateway, gameRepository, consumablesRepository, errorPublisher, gameLanguageService);
            StartGame = new StartGame(gateway, gameRepository, errorPublisher, anotherChanceUsesRepository, gameLanguageService, metrics);
            TimeUp = new TimeUp(gameRepository, powerUpsUsed);
            Guess = new Guess(gameRepository, powerUpsUsed);
        }
    }
}
