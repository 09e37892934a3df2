/*
 * Chains one gateway request with side effects in Do, so the gold credit and the metric happen for
 * each emitted reward before the subscriber receives it. Failures are passed to the error observer
 * and still reach the subscriber.
 */
using Garvotor.Fenix.Inventory.Core.Actions;
using Garvotor.Fenix.Inventory.Core.Domain;
using Garvotor.Fenix.Shared.Core;
using Garvotor.Fenix.Shared.Infrastructure;
using UniRx;

namespace Garvotor.Fenix.RewardRoulette.Core.Domain.Actions
{
    /// <summary>
    /// Asks the server for the reward of a game's roulette and credits the gold it gives.
    /// </summary>
    public class SpinRoulette
    {
        private readonly RouletteGateway rouletteApi;
        private readonly AddCurrency addCurrency;
        private readonly Metrics metrics;
        private readonly IObserver<Exception> errorPublisher;

        public SpinRoulette(RouletteGateway rouletteApi, AddCurrency addCurrency, Metrics metrics,
            IObserver<Exception> errorPublisher)
        {
            this.rouletteApi = rouletteApi;
            this.addCurrency = addCurrency;
            this.metrics = metrics;
            this.errorPublisher = errorPublisher;
        }

        public virtual IObservable<Reward> Execute(long gameId, int spinNumber, bool isVideoRoulette)
        {
            return rouletteApi.RequestRouletteReward(gameId)
                .Do(reward =>
                {
                    // Only gold rewards are credited, as won-game income; an empty reward credits
                    // nothing.
                    if (reward.Type == RewardType.Gold)
                        addCurrency.Execute(Currency.Gold, reward.Quantity, AddCurrency.Concept.WonGame);
                    // The metric is sent for every reward, empty ones included; spinNumber and
                    // isVideoRoulette are used only here.
                    metrics.RouletteRewardReceived(reward.Type, reward.Quantity, spinNumber, isVideoRoulette);
                })
                .PublishError(errorPublisher);
        }
    }
}
