/*
 * Connects the social module as the given user, passing the numeric id as a string together with
 * the session cookie.
 */
using Garvotor.Fenix.Social.Core;
using SocialModule.Presentation;

namespace Garvotor.Fenix.Social.Infrastructure {
  public class SocialModuleAuthenticator : TeamsAuthenticator {
    public void Connect(long userId, string sessionCookie) {
      SocialModule.Presentation.SocialModule.Connect(userId.ToString(), sessionCookie);
    }
  }
}
