/*
 * Wraps a device registration request so it serializes under a "user_device" key, giving a body
 * shaped like {"user_device": {...}}.
 */
using Garvotor.Fenix.Authentication.Core.Infrastructure.Request;
using Newtonsoft.Json;

namespace Garvotor.Fenix.Authentication.Core.Infrastructure.Response
{
    public class UserRequest
    {
        [JsonProperty("user_device")]
        public RegisterDeviceRequest userDevice;

        public UserRequest(RegisterDeviceRequest registerDeviceRequest)
        {
            userDevice = registerDeviceRequest;
        }
    }
}
