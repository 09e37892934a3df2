using Garvotor.Fenix.Notifications.Core;
using UnityEngine;

namespace Garvotor.Fenix.Notifications.Infrastructure
{
    /// <summary>
    /// No campaign service is reached from here, so the login is only logged.
    /// </summary>
    public class AppboyLogin : CampaingLogin
    {
        public void Login(string userId, string email)
        {
            Debug.Log("Campaign login: " + userId);
        }
    }
}
