/*
 * Sends a trade to the backend as a POST to the user base URL plus "/trade-consumables". The body
 * is the JSON consumable name for the currency, and the reply is turned into an Inventory message.
 * Errors go through RethrowInvalidSession.
 */
using System;
using Garvotor.Collections;
using Garvotor.Fenix.Authentication.Core.Infrastructure;
using Garvotor.Fenix.Inventory.Core.Actions.Messages;
using Garvotor.Fenix.Inventory.Core.Domain;
using Garvotor.Fenix.Minishop.Core;
using Garvotor.Fenix.Shared.Core;
using Garvotor.HTTP;
using UniRx;

namespace Garvotor.Fenix.Minishop.Infrastructure
{
    using Inventory = Garvotor.Fenix.Inventory.Core.Actions.Messages.Inventory;

    public class HttpMinishopApiGateway : MinishopGateway
    {
        private readonly UrlResolver resolver;
        private readonly HttpGateway httpGateway;

        public HttpMinishopApiGateway(UrlResolver resolver, HttpGateway httpGateway)
        {
            this.resolver = resolver;
            this.httpGateway = httpGateway;
        }

        public IObservable<Inventory> TradeCurrency(Currency currency)
        {
            String url = resolver.UserBaseUrl() + "/trade-consumables";
            var body = new TradeConsumableRequest(currency);
            return httpGateway.Post(url, body)
                .Select(response => TradeConsumableResponse.Deserialize(response.Body).ToInventory()).RethrowInvalidSession();
        }
    }
}
