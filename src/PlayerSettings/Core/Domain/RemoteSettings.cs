namespace Garvotor.Fenix.PlayerSettings.Core.Domain
{
    /// <summary>
    /// The settings kept on the server: mail news and what other players see of the Facebook
    /// profile. Sound and notification sound stay on the device.
    /// </summary>
    public class RemoteSettings
    {
        public RemoteSettings(bool mailNews, bool showMyFacebookName, bool showMyFacebookPicture)
        {
            MailNews = mailNews;
            ShowMyFacebookName = showMyFacebookName;
            ShowMyFacebookPicture = showMyFacebookPicture;
        }

        public bool MailNews { get; }
        public bool ShowMyFacebookName { get; }
        public bool ShowMyFacebookPicture { get; }
    }
}
