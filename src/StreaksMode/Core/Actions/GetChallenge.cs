/*
 * Fetches the current challenge from the streaks-mode gateway as an observable, with no caching or
 * state of its own. The protected constructor leaves the gateway unset, so a subclass that uses it
 * must override Execute.
 */
using Garvotor.Fenix.StreaksMode.Core.Domain;
using Garvotor.Fenix.StreaksMode.Infrastructure;
using UniRx;

namespace Garvotor.Fenix.StreaksMode.Core.Actions
{
    public class GetChallenge
    {
        private readonly StreaksModeGateway streaksModeGateway;

        protected GetChallenge(){}
        
        public GetChallenge(StreaksModeGateway streaksModeGateway)
        {
            this.streaksModeGateway = streaksModeGateway;
        }

        public virtual IObservable<Challenge> Execute()
        {
            return streaksModeGateway.GetChallenge();
        }
    }
}
