// Stand-in for the PreciseLocale plugin (the device's language id): reads this machine's culture.
using System.Globalization;

public static class PreciseLocale
{
    public static string GetLanguageID()
    {
        var name = CultureInfo.CurrentUICulture.Name;
        return string.IsNullOrEmpty(name) ? "en_US" : name.Replace('-', '_');
    }
}
