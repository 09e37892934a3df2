/*
 * Builds the app rating prompt from translated strings and wraps it in GarvotorAppRater, whose
 * virtual Show delegates to the underlying domain AppRater.
 */
using Garvotor.Translation;

namespace Garvotor.Fenix.AppRater
{
    public static class AppRaterFactory
    {
        private const int ATTEMPTS_TO_SHOW = 2;

        public static GarvotorAppRater Create(Translator translator)
        {
            var appName = translator.TranslateByPosition("TID_fenix_app_name");
            // The translated app name is passed as an argument to the message and title lookups so
            // that both strings can include it.
            var message = translator.TranslateByPosition("TID_rate_1", appName);
            var title = translator.TranslateByPosition("TID_please_rate", appName);
            var yes = translator.TranslateByPosition("TID_rate_now");
            var later = translator.TranslateByPosition("TID_later");
            var no = translator.TranslateByPosition("TID_no_thanks");

            return new GarvotorAppRater(Garvotor.AppRater.Domain.AppRater.CreateForAndroidWith(ATTEMPTS_TO_SHOW, message, title, yes, later, no));
        }
    }

    public class GarvotorAppRater
    {
        private readonly Garvotor.AppRater.Domain.AppRater appRater;

        /// <summary>
        /// Leaves appRater null, so Show on such an instance throws unless a subclass overrides it.
        /// </summary>
        public GarvotorAppRater()
        {
        }

        public GarvotorAppRater(Garvotor.AppRater.Domain.AppRater appRater)
        {
            this.appRater = appRater;
        }

        public virtual void Show()
        {
            appRater.Show();
        }
    }
}
