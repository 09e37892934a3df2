/*
 * Sends a claim for contributions to the item-request backend as an HTTP POST with a JSON body. It
 * turns the reply into the number of lives claimed. The request and the raw result are logged. A
 * reply whose success flag is false, or a reply with no value at all, becomes a single 0. Errors
 * from the HTTP layer are passed through unchanged.
 */
using System.Collections.Generic;
using Garvotor.HTTP;
using SocialModule.Core.Service;
using UnityEngine;
using UniRx;

namespace SocialModule.Core.Infrastructure
{
    internal class ItemRequestConfirmationRestService : ItemRequestConfirmationService
    {
        /// <summary>
        /// Passed straight to Send as the request's timeout.
        /// </summary>
        private const int REQUEST_TIMEOUT = 30;

        private readonly string endpoint;

        public ItemRequestConfirmationRestService(string endpoint)
        {
            this.endpoint = endpoint;
        }

        public IObservable<int> ConfirmPartialItemRequest(string userId, List<string> contributionIds, string itemRequestId, string itemId)
        {
            // The endpoint is concatenated without a separator check, so it must not end with a
            // slash.
            var url = endpoint + "/item-request/contribution/claim";
            var body = JsonUtility.ToJson(ClaimItemRequestContributionAttemptDto.From(userId, itemId, itemRequestId, contributionIds));
            var request = HttpBuilder
                .Post(url, body)
                .AddHeader("Content-Type", "application/json");

            Debug.Log("Claim request " + body + " url=" + url);
            // Nothing is sent until the observable is subscribed. DefaultIfEmpty only replaces an
            // empty completion, so a failed success flag yields 0. An exception from Send or from
            // JSON parsing still reaches the subscriber as an error.
            return request
                .Send(REQUEST_TIMEOUT)
                .Do(result => { Debug.Log("Claim request result=" + result); })
                .Select(response => JsonUtility.FromJson<ClaimItemRequestContributionResultDto>(response.Body))
                .Where(resultDto => resultDto.success)
                .Select(resultDto => resultDto.content.claimed)
                .DefaultIfEmpty(0);
        }
    }
}
