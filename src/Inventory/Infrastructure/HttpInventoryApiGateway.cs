/*
 * Talks to the inventory HTTP endpoints under the user's base URL. GetInventory sends a GET and
 * maps the response body through InventoryResponse into the domain inventory. PayToRefillLives
 * sends a POST that spends gold to refill lives and only reports completion. Both pass their
 * results through RethrowInvalidSession.
 */
using System;
using Garvotor.Fenix.Authentication.Core.Infrastructure;
using Garvotor.Fenix.AppSettings.Core.Domain;
using Garvotor.Fenix.Inventory.Core.Actions.Messages;
using Garvotor.Fenix.Inventory.Core.Domain;
using Garvotor.Fenix.Inventory.Infrastructure.Response;
using Garvotor.Fenix.PowerUps.Infraestructure.Request;
using Garvotor.Fenix.Shared.Core;
using Garvotor.HTTP;
using Garvotor.Fenix.Inventory.Infrastructure.Request;
using Garvotor.Fenix.Inventory.Infrastructure.Response;
using Functional.Maybe;
using UniRx;
using UnityEngine;


namespace Garvotor.Fenix.Inventory.Infrastructure
{
	using Inventory = Garvotor.Fenix.Inventory.Core.Actions.Messages.Inventory;

	public class HttpInventoryApiGateway : InventoryGateway
	{
		private const string InventoryApiUrl = "/inventory";

		private readonly UrlResolver resolver;
		private readonly HttpGateway httpGateway;

		public HttpInventoryApiGateway(UrlResolver resolver, HttpGateway httpGateway)
		{
			this.resolver = resolver;
			this.httpGateway = httpGateway;
		}
		
		public IObservable<Inventory> GetInventory()
		{
			var url = resolver.UserBaseUrl() + InventoryApiUrl;
            var request = httpGateway.Get (url);

			return request
				.Select(response => InventoryResponse.Deserialize(response.Body).ToInventory())
				.RethrowInvalidSession();
		}

		public IObservable<Unit> PayToRefillLives(PayToRefillLivesConfig payToRefillLives)
		{
			var url = resolver.UserBaseUrl() + InventoryApiUrl + "/refill-lives";
			
			// The body names gold as the consumable and the configured refill cost as its amount;
			// for example, a cost of 100 posts gold with amount 100 to the base URL plus
			// "/inventory/refill-lives".
			var consumableRequest = new ConsumableRequest
			{
				Item = new ConsumableMapper().MapToKey(Currency.Gold),
				Amount = payToRefillLives.Cost
			};
			
			var request = httpGateway.Post(url, consumableRequest);

			// The response body is dropped, so callers only learn that the request finished.
			return request.AsUnitObservable().RethrowInvalidSession();
		}
	}
}
