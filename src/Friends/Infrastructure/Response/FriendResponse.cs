/*
 * Maps one friend entry of the JSON response; FriendsResponse turns it into a UserProfile.
 */
using Newtonsoft.Json;

namespace Garvotor.Fenix.Friends.Infrastructure.Response
{
    public class FriendResponse
    {
        [JsonProperty("id")] public long Id;
        [JsonProperty("username")] public string Username;
        /// <summary>
        /// Left null when missing, which marks the friend as not from Facebook.
        /// </summary>
        [JsonProperty("facebook_id", NullValueHandling = NullValueHandling.Ignore)] public string FacebookId;

        [JsonProperty("facebook_name", NullValueHandling = NullValueHandling.Ignore)]
        public string FacebookName;

        [JsonProperty("fb_show_name")] public bool FacebookShowName;
        [JsonProperty("fb_show_picture")] public bool FacebookShowPicture;

        /// <summary>
        /// When the key is absent, Populate fills in long.MaxValue, which sorts the friend last by
        /// activity.
        /// </summary>
        [JsonProperty("seconds_since_last_activity", DefaultValueHandling = DefaultValueHandling.Populate)]
        [System.ComponentModel.DefaultValue(long.MaxValue)]
        public long SecondsSinceLastActivity;
    };
}
