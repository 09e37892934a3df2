/*
 * Serializable data objects for the claim endpoint of the item-request service. The attempt object
 * is written to the JSON request body. The result and content objects are filled from the response
 * JSON. The members are public fields, not properties, because Unity's JsonUtility only maps
 * public fields of [Serializable] classes.
 */
using System;
using System.Collections.Generic;

namespace SocialModule.Core.Infrastructure
{
    [Serializable]
    internal class ClaimItemRequestContributionAttemptDto
    {
        public string userId;
        public string itemId;
        public string itemRequestId;
        public List<string> contributionIds;

        /// <summary>
        /// Builds the attempt body. The list reference is stored as given, and its entries are only
        /// read when the object is serialized.
        /// </summary>
        public static ClaimItemRequestContributionAttemptDto From(string userId, string itemId, string itemRequestId,
            List<string> contributionIds)
        {
            return new ClaimItemRequestContributionAttemptDto
            {
                userId = userId,
                itemId = itemId,
                itemRequestId = itemRequestId,
                contributionIds = contributionIds
            };
        }
    }

    [Serializable]
    internal class ClaimItemRequestContributionResultDto
    {
        /// <summary>
        /// When this is false, the REST service ignores content and reports 0 lives.
        /// </summary>
        public bool success;
        public ClaimItemRequestContributionContentDto content;
    }

    [Serializable]
    internal class ClaimItemRequestContributionContentDto
    {
        public string userId;
        public string itemId;
        /// <summary>
        /// The number of lives confirmed for this claim; the REST service passes it to callers as
        /// the observable's value.
        /// </summary>
        public int claimed;
    }
}
