/*
 * Body for email registration: the email plus a user_device payload that is omitted when null.
 */
using Newtonsoft.Json;

namespace Garvotor.Fenix.Authentication.Core.Infrastructure.Request {
  class RegisterEmailRequest {
    [JsonProperty("email")]
    public string email;

    [JsonProperty("user_device", NullValueHandling = NullValueHandling.Ignore)]
    public RegisterDeviceRequest deviceRequest;

  }

}
