using System.Globalization;

namespace Garvotor.Fenix.PlayerSettings.Core.Actions
{
    /// <summary>
    /// Gives the English name of a country from its ISO 3166 alpha-2 code.
    /// </summary>
    public class RetrieveCountryNames
    {
        public virtual string Execute(string countryCode)
        {
            return new RegionInfo(countryCode).EnglishName;
        }
    }
}
