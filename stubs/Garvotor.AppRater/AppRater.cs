// Stand-in for Garvotor.AppRater (the store rating prompt): only the members this game calls; it logs the prompt.
namespace Garvotor.AppRater.Domain
{
    public class AppRater
    {
        private readonly int attemptsToShow;
        private readonly string message;
        private int attempts;

        private AppRater(int attemptsToShow, string message)
        {
            this.attemptsToShow = attemptsToShow;
            this.message = message;
        }

        public static AppRater CreateForAndroidWith(int attemptsToShow, string message, string title, string yes,
            string later, string no)
        {
            return new AppRater(attemptsToShow, title + ": " + message + " [" + yes + "|" + later + "|" + no + "]");
        }

        public void Show()
        {
            attempts++;
            if (attempts >= attemptsToShow)
                UnityEngine.Debug.Log("AppRater: " + message);
        }
    }
}
