// Stand-in for Garvotor.I18n (texts for shared modules): only the members this game calls.
namespace Garvotor.I18n
{
    public interface I18nTexts
    {
        string GetText(string key);

        string GetText(string key, params object[] replaceObj);
    }

    /// <summary>Holds the texts source that shared modules read their texts from.</summary>
    public static class I18N
    {
        public static I18nTexts Texts { get; private set; }

        public static void Init(I18nTexts texts)
        {
            Texts = texts;
        }
    }
}
