/*
 * Builds BattleContentPresenter instances that all share the PlayerDetails given at construction,
 * while each call supplies its own widget and the parent's Disposer, which receives that
 * presenter's animation subscriptions.
 */
using Garvotor.Fenix.Authentication.Core;
using Garvotor.Utilities.Rx;

namespace Garvotor.Fenix.BattleMode.Presentation.BattleContent
{
    public class BattleContentPresenterFactory
    {
        private readonly PlayerDetails playerDetails;

        // for mocks
        protected BattleContentPresenterFactory(){}

        public BattleContentPresenterFactory(PlayerDetails playerDetails)
        {
            this.playerDetails = playerDetails;
        }

        public virtual BattleContentPresenter Create(BattleContentWidget battleContentWidget, Disposer parentSubscriptions)
        {
            return new BattleContentPresenter(battleContentWidget, playerDetails, parentSubscriptions);
        }
    }
}
