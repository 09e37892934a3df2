/*
 * Pairs every selectable code with its English name and sorts the pairs by that name, so the list
 * order follows names rather than codes.
 */
using System.Collections.Generic;
using System.Linq;
using Garvotor.Fenix.PlayerSettings.Core.Domain;

namespace Garvotor.Fenix.PlayerSettings.Core.Actions
{
    /// <summary>
    /// Lists the countries a player can pick, ordered by name.
    /// </summary>
    public class RetrieveCountries
    {
        private readonly CountryCodesRepository countryCodesRepository;
        private readonly RetrieveCountryNames retrieveCountryNames;

        protected RetrieveCountries()
        {
        }

        public RetrieveCountries(CountryCodesRepository countryCodesRepository, RetrieveCountryNames retrieveCountryNames)
        {
            this.countryCodesRepository = countryCodesRepository;
            this.retrieveCountryNames = retrieveCountryNames;
        }

        public virtual List<Country> Execute()
        {
            // GetAll supplies the European Union codes and the others together; e.g. "DE" becomes
            // Germany and sorts among the G entries. OrderBy compares names with the current
            // culture's string comparison.
            return countryCodesRepository.GetAll()
                .Select(code => new Country(code, retrieveCountryNames.Execute(code)))
                .OrderBy(country => country.Name)
                .ToList();
        }
    }
}
