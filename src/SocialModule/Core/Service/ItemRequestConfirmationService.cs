using System.Collections.Generic;

namespace SocialModule.Core.Service
{
    /// <summary>
    /// Claims teammates' contributions to an item request; emits the number of items granted.
    /// </summary>
    public interface ItemRequestConfirmationService
    {
        IObservable<int> ConfirmPartialItemRequest(string userId, List<string> contributionIds, string itemRequestId, string itemId);
    }
}
