namespace Garvotor.Fenix.PlayerSettings.Core.Actions.Messages
{
    /// <summary>
    /// Data for the account screen; Country is a country code, empty when the player has none.
    /// </summary>
    public class UserAccountSettings
    {
        public UserAccountSettings(string username, string email, string country)
        {
            Username = username;
            Email = email;
            Country = country;
        }

        public string Username { get; }
        public string Email { get; }
        public string Country { get; }
    }
}
