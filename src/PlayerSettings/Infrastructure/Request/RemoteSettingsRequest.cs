/*
 * Carries the three remote setting flags as the JSON body of a request, under the same snake_case
 * keys that RemoteSettingsResponse reads. The constructor copies them from a RemoteSettings, and
 * the private setters keep them fixed afterwards.
 */
using Garvotor.Fenix.PlayerSettings.Core.Domain;
using Newtonsoft.Json;

namespace Garvotor.Fenix.PlayerSettings.Infrastructure.Request
{
    public class RemoteSettingsRequest
    {
        public RemoteSettingsRequest(RemoteSettings remoteSettings)
        {
            MailNews = remoteSettings.MailNews;
            ShowFacebookName = remoteSettings.ShowMyFacebookName;
            ShowFacebookPicture = remoteSettings.ShowMyFacebookPicture;
        }

        [JsonProperty("mail_news")]
        public bool MailNews { get; private set; }

        [JsonProperty("show_facebook_name")]
        public bool ShowFacebookName { get; private set; }

        [JsonProperty("show_facebook_picture")]
        public bool ShowFacebookPicture { get; private set; }
    }
}
