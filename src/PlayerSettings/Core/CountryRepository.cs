using Functional.Maybe;

namespace Garvotor.Fenix.PlayerSettings.Core
{
    /// <summary>
    /// Keeps the player's country code in memory once it is known, so it is asked from the server
    /// only once per run.
    /// </summary>
    public class CountryRepository
    {
        private Maybe<string> country = Maybe<string>.Nothing;

        public virtual Maybe<string> Get()
        {
            return country;
        }

        public virtual void Save(string countryCode)
        {
            country = countryCode.ToMaybe();
        }
    }
}
