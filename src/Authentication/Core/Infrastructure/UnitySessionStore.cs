/*
 * Keeps a single session string in PlayerPrefs under one key; HasSession reports whether it has
 * been saved, and GetSession returns an empty string when it has not.
 */
using UnityEngine;

namespace Garvotor.Fenix.Authentication.Core.Infrastructure
{
    public class UnitySessionStore : SessionStore
    {
        private const string Session = "session";

        public bool HasSession()
        {
            return PlayerPrefs.HasKey(Session);
        }

        public string GetSession()
        {
            return PlayerPrefs.GetString(Session);
        }

        public void SaveSession(string aSession)
        {
            PlayerPrefs.SetString(Session, aSession);
        }
    }
}
