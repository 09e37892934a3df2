/*
 * Waits for the player's country, which may come from memory or from the server. It then builds
 * the account settings from the stored profile and e-mail.
 */
using System;
using Garvotor.Fenix.Authentication.Core;
using Garvotor.Fenix.PlayerSettings.Core.Actions.Messages;
using Functional.Maybe;
using UniRx;

namespace Garvotor.Fenix.PlayerSettings.Core.Actions
{
    /// <summary>
    /// Joins the stored user name and e-mail with the player's country for the account screen.
    /// </summary>
    public class RetrieveAccountSettings
    {
        private readonly RetrieveUserLocation retrieveUserLocation;
        private readonly PlayerDetails playerDetails;

        protected RetrieveAccountSettings()
        {
        }

        public RetrieveAccountSettings(RetrieveUserLocation retrieveUserLocation, PlayerDetails playerDetails)
        {
            this.retrieveUserLocation = retrieveUserLocation;
            this.playerDetails = playerDetails;
        }

        public virtual IObservable<UserAccountSettings> Execute()
        {
            // The profile and e-mail are read only when the country arrives, not when Execute is
            // called. A player without a profile gets an empty user name.
            return retrieveUserLocation.Execute()
                .Select(country => new UserAccountSettings(
                    playerDetails.GetProfile().Select(profile => profile.Username).OrElse(string.Empty),
                    playerDetails.GetEmail(),
                    country));
        }
    }
}
