using Garvotor.Fenix.PowerUps;
using Newtonsoft.Json;

namespace Garvotor.Fenix.ClassicMode.Core.Domain
{
    /// <summary>
    /// One power-up used in a step, in the form stored with a pending guess.
    /// </summary>
    public class PowerUpItem
    {
        [JsonProperty("powerUp")]
        public readonly PowerUp PowerUp;

        public PowerUpItem(PowerUp powerUp)
        {
            PowerUp = powerUp;
        }
    }
}
