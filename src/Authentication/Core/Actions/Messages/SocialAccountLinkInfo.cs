/*
 * Data describing a social account for linking: an optional email string held as a Maybe, plus the
 * social id, access token and full name.
 */
using Functional.Maybe;

namespace Garvotor.Fenix.Authentication.Core.Actions.Messages
{
    public class SocialAccountLinkInfo
    {
        public SocialAccountLinkInfo(Maybe<string> socialAccountAlreadyLinkedToEmail, string socialId, string accessToken, string fullName)
        {
            SocialAccountAlreadyLinkedToEmail = socialAccountAlreadyLinkedToEmail;
            SocialId = socialId;
            AccessToken = accessToken;
            FullName = fullName;
        }

        public Maybe<string> SocialAccountAlreadyLinkedToEmail { get; }
        public string SocialId { get; }
        public string AccessToken { get; }
        /// <summary>
        /// Unlike the other properties, FullName can be changed after construction.
        /// </summary>
        public string FullName { get; set; }
    }
}
