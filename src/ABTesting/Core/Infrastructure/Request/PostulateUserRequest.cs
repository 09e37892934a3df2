/*
 * Request body for the postulation call; Json.NET serializes the private readonly fields under
 * their JsonProperty names, which gives snake_case keys such as app_version and is_new_user.
 */
using Newtonsoft.Json;

namespace Garvotor.Fenix.ABTesting.Core.Infrastructure.Request
{
    public class PostulateUserRequest
    {
        [JsonProperty("app_version")] 
        private readonly string appVersion;

        [JsonProperty("is_new_user")] 
        private readonly bool isNewUser;
        
        [JsonProperty("operative_system")] 
        private readonly string operativeSystem;
        
        [JsonProperty("language")] 
        private readonly string language;
        
        [JsonProperty("country")] 
        private readonly string country;
        
        /// <summary>
        /// language and country fall back to "Any" when omitted; HttpABTestingGateway passes only
        /// the first three arguments, so its requests send "Any" for both.
        /// </summary>
        public PostulateUserRequest(string appVersion, bool isNewUser, string operativeSystem, string language = "Any", string country = "Any")
        {
            this.appVersion = appVersion;
            this.isNewUser = isNewUser;
            this.operativeSystem = operativeSystem;
            this.language = language;
            this.country = country;
        }
    }
}
