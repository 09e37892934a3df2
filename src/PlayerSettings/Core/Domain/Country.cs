namespace Garvotor.Fenix.PlayerSettings.Core.Domain
{
    /// <summary>
    /// One entry of the country selector: the ISO 3166 alpha-2 code in upper case and its name.
    /// </summary>
    public class Country
    {
        public Country(string code, string name)
        {
            Code = code;
            Name = name;
        }

        public string Code { get; }
        public string Name { get; }
    }
}
