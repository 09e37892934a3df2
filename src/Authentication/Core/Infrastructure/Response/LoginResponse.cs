/*
 * Parses a successful login reply's JSON and turns it into a success LoginDetail.
 */
using Garvotor.Fenix.Authentication.Core.Actions.Messages;
using Newtonsoft.Json;
using System.ComponentModel;

namespace Garvotor.Fenix.Authentication.Core.Infrastructure.Response
{
    internal class LoginResponse
    {
        [JsonProperty("id")]
        public long Id;

        [JsonProperty("username")]
        public string Username;

        [JsonProperty("has_pass")]
        public bool HasPasword;

        /// <summary>
        /// With Populate and DefaultValue(false), a missing "is_new_user" key sets IsNewUser to
        /// false.
        /// </summary>
        [JsonProperty("is_new_user", DefaultValueHandling = DefaultValueHandling.Populate)]
        [DefaultValue(false)]
        public bool IsNewUser;

        public static LoginResponse Deserialize(string json)
        {
            return JsonConvert.DeserializeObject<LoginResponse>(json);
        }

        /// <summary>
        /// Only Id, Username and IsNewUser go into the detail.
        /// </summary>
        public LoginDetail GetLoginDetail()
        {
            return LoginDetail.Success(Id, Username, IsNewUser);
        }
    }
}
