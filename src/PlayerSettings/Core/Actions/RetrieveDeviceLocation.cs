using System.Globalization;

namespace Garvotor.Fenix.PlayerSettings.Core.Actions
{
    /// <summary>
    /// Gives the device's country as an upper-case ISO 3166 alpha-2 code, from its regional
    /// settings.
    /// </summary>
    public class RetrieveDeviceLocation
    {
        public virtual string Execute()
        {
            return RegionInfo.CurrentRegion.TwoLetterISORegionName.ToUpperInvariant();
        }
    }
}
