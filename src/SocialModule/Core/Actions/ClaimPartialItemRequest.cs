/*
 * Claims a player's share of contributions to an item request and credits the lives they were
 * worth. Execute reads the current player id. It calls the confirmation service with that id, the
 * contribution ids, the request id and the item id. Each positive count that comes back is added
 * to the Lives currency. If there is no player id, the returned observable completes without
 * emitting. If the service reports zero, nothing is credited and nothing is emitted.
 */
using System.Collections.Generic;
using Garvotor.Fenix.Authentication.Core;
using Garvotor.Fenix.Inventory.Core.Actions;
using Garvotor.Fenix.Inventory.Core.Domain;
using Functional.Maybe;
using SocialModule.Core.Service;
using UniRx;

namespace SocialModule.Core.Actions
{
    public class ClaimPartialItemRequest
    {
        private readonly ItemRequestConfirmationService itemRequestConfirmationService;
        private readonly AddCurrency addCurrency;
        private readonly PlayerDetails playerDetails;

        public ClaimPartialItemRequest(ItemRequestConfirmationService itemRequestConfirmationService, AddCurrency addCurrency, PlayerDetails playerDetails)
        {
            this.itemRequestConfirmationService = itemRequestConfirmationService;
            this.addCurrency = addCurrency;
            this.playerDetails = playerDetails;
        }

        /// <summary>
        /// The service is only called once the caller subscribes, because SelectOrElse only builds
        /// the observable. Observable.Empty is passed as a method group and used as the fallback
        /// factory.
        /// </summary>
        public IObservable<int> Execute(List<string> contributionIds, string itemRequestId, string itemId)
        {
            return playerDetails.GetId()
                .SelectOrElse(userId => ConfirmPartialItemRequest(contributionIds, itemRequestId, itemId, userId),
                    Observable.Empty<int>);
        }

        private IObservable<int> ConfirmPartialItemRequest(List<string> contributionIds, string itemRequestId, string itemId,
            long userId)
        {
            // The user id is sent as its decimal string. The filter drops the 0 that the REST
            // service emits for a failed claim. Do credits lives once per emitted value and passes
            // the value on unchanged, so subscribers see the credited amount.
            return itemRequestConfirmationService.ConfirmPartialItemRequest(userId.ToString(), contributionIds, itemRequestId, itemId)
                .Where(livesConfirmed => livesConfirmed > 0)
                .Do(livesConfirmed => { addCurrency.Execute(Currency.Lives, livesConfirmed, AddCurrency.Concept.ClaimedItemRequest); });
        }
    }
}
