/*
 * Login body shared by email login and token refresh. Email and username are always written, as
 * null when unset, while password and user_device are dropped when null.
 */
using Newtonsoft.Json;

namespace Garvotor.Fenix.Authentication.Core.Infrastructure.Request {
  class LoginRequest {

    [JsonProperty("email")]
    public string email;
    
    [JsonProperty("username")]
    public string username;
    
    [JsonProperty("password", NullValueHandling = NullValueHandling.Ignore)]
    public string password;

    [JsonProperty("user_device", NullValueHandling = NullValueHandling.Ignore)]
    public RegisterDeviceRequest deviceRequest;

  }
}
