/*
 * Copies the current player's display name into the social module. Execute reads the profile and
 * sets its display name as the username only when a profile is present; with no profile nothing
 * happens.
 */
using Garvotor.Fenix.Authentication.Core;
using Functional.Maybe;
using SocialModule.Presentation.Services;

namespace Garvotor.Fenix.Social.Core.Actions
{
    public class AddUserNameIntoSocialModule
    {
        private readonly PlayerDetails playerDetails;

        protected AddUserNameIntoSocialModule()
        {
        }

        public AddUserNameIntoSocialModule(PlayerDetails playerDetails)
        {
            this.playerDetails = playerDetails;
        }

        public virtual void Execute()
        {
            playerDetails.GetProfile().Do(profile => { SocialModule.Presentation.SocialModule.SetUsername(profile.DisplayName); });
        }
    }
}
