/*
 * Connects the current player to the teams authenticator. Authenticate does nothing without a
 * player id. Otherwise it reads the stored session and passes the part after the '=' to Connect
 * together with the id. A session that does not split into exactly two parts is reported as a
 * generic error metric instead.
 */
using Garvotor.Fenix.Authentication.Core;
using Garvotor.Fenix.Shared.Infrastructure;
using Functional.Maybe;

namespace Garvotor.Fenix.Social.Core.Domain
{
    public class TeamsAuthenticationService
    {
        private readonly TeamsAuthenticator teamsAuthenticator;
        private readonly SessionStore sessionStore;
        private readonly PlayerDetails playerDetails;
        private readonly Metrics metrics;

        public TeamsAuthenticationService()
        {
        }

        public TeamsAuthenticationService(TeamsAuthenticator teamsAuthenticator, SessionStore sessionStore, PlayerDetails playerDetails, Metrics metrics)
        {
            this.teamsAuthenticator = teamsAuthenticator;
            this.sessionStore = sessionStore;
            this.playerDetails = playerDetails;
            this.metrics = metrics;
        }

        public virtual void Authenticate()
        {
            playerDetails.GetId().Do(userId =>
            {
                var session = sessionStore.GetSession();
                // For example, "sid=abc" splits into "sid" and "abc", and "abc" is sent. A session
                // of "abc" or "a=b=c" gives one or three parts and takes the error branch.
                var splittedSession = session.Split('=');
                if (splittedSession.Length != 2)
                {
                    metrics.GenericError("Cookie not set", "Error connecting with teams authenticator for userId: " + userId);
                }
                else
                {
                    teamsAuthenticator.Connect(userId, splittedSession[1]);
                }
            });
        }
    }
}
