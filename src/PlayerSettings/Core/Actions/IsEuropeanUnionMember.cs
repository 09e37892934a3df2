/*
 * Checks the device's region code against the fixed European Union list. It uses the device's
 * regional settings, not the country saved for the player.
 */
namespace Garvotor.Fenix.PlayerSettings.Core.Actions
{
    /// <summary>
    /// Tells whether the device is in a member state of the European Union.
    /// </summary>
    public class IsEuropeanUnionMember
    {
        private readonly RetrieveDeviceLocation retrieveDeviceLocation;
        private readonly CountryCodesRepository countryCodesRepository;

        protected IsEuropeanUnionMember()
        {
        }

        public IsEuropeanUnionMember(RetrieveDeviceLocation retrieveDeviceLocation,
            CountryCodesRepository countryCodesRepository)
        {
            this.retrieveDeviceLocation = retrieveDeviceLocation;
            this.countryCodesRepository = countryCodesRepository;
        }

        public virtual bool Execute()
        {
            // The match is exact and case-sensitive. Both sides are upper-case two-letter codes,
            // so a device set to Germany gives "DE" and true.
            return countryCodesRepository.GetEuropeanUnionMembers().Contains(retrieveDeviceLocation.Execute());
        }
    }
}
