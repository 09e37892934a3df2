/*
 * Claims a player's contribution to an item request and reacts to the result. Execute runs the
 * claim with the contribution's ids and retries it after errors. On success it shows a reward
 * popup with the confirmed amount in the social module's popup container. A failure that outlasts
 * the retries is logged with its stack trace and passed to the error reporter. The returned
 * subscription lets the caller cancel a pending claim.
 */
using System;
using Garvotor.Fenix.Shared.Infrastructure;
using ItemRequests.Presentation.Model;
using SocialModule.Core.Actions;
using SocialModule.Presentation.Popups;
using UniRx;
using UnityEngine;

namespace Garvotor.Fenix.Social.Core.Actions
{
    public class ClaimItemRequestContribution
    {
        private readonly SocialModulePopupContainer socialModulePopupContainer;
        private readonly ClaimPartialItemRequest claimPartialItemRequest;
        private readonly ErrorReporter errorReporter;
        private readonly string errorMessage;

        public ClaimItemRequestContribution(SocialModulePopupContainer socialModulePopupContainer, ClaimPartialItemRequest claimPartialItemRequest,
            ErrorReporter errorReporter, string errorMessage)
        {
            this.socialModulePopupContainer = socialModulePopupContainer;
            this.claimPartialItemRequest = claimPartialItemRequest;
            this.errorReporter = errorReporter;
            this.errorMessage = errorMessage;
        }

        public IDisposable Execute(ItemRequestContributionView contribution)
        {
            return claimPartialItemRequest
                .Execute(contribution.Ids, contribution.ItemRequestId, contribution.ItemId)
                .Retry(2)
                .Subscribe(amountConfirmed => { ItemRequestRewardPopup.Show(socialModulePopupContainer.GetPopupContainer(), contribution, amountConfirmed); },
                    error =>
                    {
                        Debug.Log("Item request error: " + error.StackTrace);
                        errorReporter.ReportCapturedError(error);
                    });
        }
    }
}
