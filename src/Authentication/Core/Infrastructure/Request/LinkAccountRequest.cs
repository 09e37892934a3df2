/*
 * Body for linking a social account: the device payload is wrapped in a UserRequest under "user",
 * with id, access_token and network beside it. SocialLink always passes "facebook" as the network.
 */
using Garvotor.Fenix.Authentication.Core.Infrastructure.Response;
using Newtonsoft.Json;

namespace Garvotor.Fenix.Authentication.Core.Infrastructure.Request {
  public class LinkAccountRequest {
    [JsonProperty("user")]
    public UserRequest user;

    [JsonProperty("id")]
    public string id;

    [JsonProperty("access_token")]
    public string accessToken;
    
    [JsonProperty("network")]
    public string network;

    public LinkAccountRequest(RegisterDeviceRequest userDevice, string id, string accessToken, string network) {
      user = new UserRequest(userDevice);
      this.id = id;
      this.accessToken = accessToken;
      this.network = network;
    }
  }
}
