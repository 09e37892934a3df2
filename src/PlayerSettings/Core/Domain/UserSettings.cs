/*
 * Carries the five toggle values that RetrieveSettings reads from the settings repository after
 * storing the server's values.
 */
namespace Garvotor.Fenix.PlayerSettings.Core.Domain
{
    /// <summary>
    /// Values shown by the settings toggles.
    /// </summary>
    public class UserSettings
    {
        /// <summary>
        /// All five parameters are booleans, so swapped arguments still compile. RetrieveSettings
        /// passes them as sound, notification sound, mail news, name and picture.
        /// </summary>
        public UserSettings(bool sound, bool notificationSound, bool mailNews, bool facebookShowMyName,
            bool facebookShowMyPhoto)
        {
            Sound = sound;
            NotificationSound = notificationSound;
            MailNews = mailNews;
            FacebookShowMyName = facebookShowMyName;
            FacebookShowMyPhoto = facebookShowMyPhoto;
        }

        public bool Sound { get; }
        public bool NotificationSound { get; }
        public bool MailNews { get; }
        public bool FacebookShowMyName { get; }
        public bool FacebookShowMyPhoto { get; }
    }
}
