/*
 * Streaks-mode settings: power-up settings plus its own AnotherChanceConfig, separate from the
 * classic-mode one that GetAnotherChancePrice reads.
 */
namespace Garvotor.Fenix.AppSettings.Core.Domain
{
    public class StreaksModeConfig
    {
        public StreaksModeConfig(PowerUpsConfig powerUpsConfig, AnotherChanceConfig anotherChanceConfig)
        {
            PowerUpsConfig = powerUpsConfig;
            AnotherChanceConfig = anotherChanceConfig;
        }

        public PowerUpsConfig PowerUpsConfig { get; private set; }
        public AnotherChanceConfig AnotherChanceConfig { get; private set; }
    }
}
