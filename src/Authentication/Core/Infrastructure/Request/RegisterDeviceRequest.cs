/*
 * Device payload sent with most account calls. courier_service_type and notification_id are
 * omitted when null; account_type, device and installation_id are always written.
 */
using Newtonsoft.Json;

namespace Garvotor.Fenix.Authentication.Core.Infrastructure.Request {
  public class RegisterDeviceRequest {
		
    [JsonProperty("account_type")]
    public string accountType;
    
    [JsonProperty("courier_service_type", NullValueHandling = NullValueHandling.Ignore)]
    public string courierServiceType;
    
    [JsonProperty("device")]
    public string device;
    
    [JsonProperty("installation_id")]
    public string installationId;
    
    [JsonProperty("notification_id", NullValueHandling = NullValueHandling.Ignore)]
    public string notificationId;
  }
}
