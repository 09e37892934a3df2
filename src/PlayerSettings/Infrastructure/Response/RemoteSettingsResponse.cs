/*
 * Reads the three remote setting flags from a JSON body and turns them into a RemoteSettings, in
 * the order mail news, Facebook name, Facebook picture.
 */
using Garvotor.Fenix.PlayerSettings.Core.Domain;
using Newtonsoft.Json;

namespace Garvotor.Fenix.PlayerSettings.Infrastructure.Response
{
    public class RemoteSettingsResponse
    {
        /// <summary>
        /// A key missing from the JSON leaves its flag false.
        /// </summary>
        [JsonProperty("mail_news")]
        public bool mailNews;

        [JsonProperty("show_facebook_name")]
        public bool showFacebookName;

        [JsonProperty("show_facebook_picture")]
        public bool showFacebookPicture;

        public static RemoteSettingsResponse Deserialize(string json)
        {
            return JsonConvert.DeserializeObject<RemoteSettingsResponse>(json);
        }

        public RemoteSettings ToRemoteSettings()
        {
            return new RemoteSettings(mailNews, showFacebookName, showFacebookPicture);
        }
    }
}
