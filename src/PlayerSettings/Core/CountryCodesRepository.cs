/*
 * Holds two fixed code lists and hands out fresh copies, so callers can change what they receive
 * without touching the lists. GetAll puts the 27 European Union codes first, then the 33 others.
 */
using System.Collections.Generic;

namespace Garvotor.Fenix.PlayerSettings.Core
{
    /// <summary>
    /// ISO 3166 alpha-2 codes, upper case: the countries a player can pick and the member states
    /// of the European Union.
    /// </summary>
    public class CountryCodesRepository
    {
        /// <summary>
        /// Also read by GetEuropeanUnionMembers. A code added here becomes selectable and also
        /// counts as a member state.
        /// </summary>
        private static readonly List<string> EuropeanUnion = new List<string>
        {
            "AT", "BE", "BG", "CY", "CZ", "DE", "DK", "EE", "ES", "FI", "FR", "GR", "HR", "HU",
            "IE", "IT", "LT", "LU", "LV", "MT", "NL", "PL", "PT", "RO", "SE", "SI", "SK"
        };

        private static readonly List<string> Others = new List<string>
        {
            "AR", "AU", "BO", "BR", "CA", "CH", "CL", "CN", "CO", "CR", "CU", "DO", "EC", "GB",
            "GT", "HN", "IN", "JP", "MX", "NI", "NO", "NZ", "PA", "PE", "PR", "PY", "RU", "SV",
            "TR", "US", "UY", "VE", "ZA"
        };

        public virtual List<string> GetAll()
        {
            // The European Union list is copied before the others are appended, so the static list
            // is not extended; the result has 60 codes.
            var all = new List<string>(EuropeanUnion);
            all.AddRange(Others);
            return all;
        }

        public virtual List<string> GetEuropeanUnionMembers()
        {
            return new List<string>(EuropeanUnion);
        }
    }
}
