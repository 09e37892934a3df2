/*
 * Parses a registration reply's JSON and reduces it to the id and username that
 * RegisteredUserDetail carries.
 */
using Garvotor.Fenix.Authentication.Core.Actions.Messages;
using Newtonsoft.Json;
using System.ComponentModel;

namespace Garvotor.Fenix.Authentication.Core.Infrastructure.Response
{
    public class RegisterUserResponse
    {
        [JsonProperty("id")]
        public long Id;

        [JsonProperty("email")]
        public string Email;

        [JsonProperty("username")]
        public string Username;

        [JsonProperty("has_pass")]
        public bool HasPassword;

        /// <summary>
        /// Populate with DefaultValue(false) makes an absent "is_new_user" key yield false.
        /// </summary>
        [JsonProperty("is_new_user", DefaultValueHandling = DefaultValueHandling.Populate)]
        [DefaultValue(false)]
        public bool IsNewUser;

        public static RegisterUserResponse Deserialize(string json)
        {
            return JsonConvert.DeserializeObject<RegisterUserResponse>(json);
        }

        /// <summary>
        /// Email, HasPassword and IsNewUser are parsed but do not go into the returned detail.
        /// </summary>
        public RegisteredUserDetail GetRegisteredDetail()
        {
            return new RegisteredUserDetail(Id, Username);
        }
    }
}
