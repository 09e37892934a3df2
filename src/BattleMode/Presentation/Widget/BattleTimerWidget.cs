/*
 * Timer display set up with a Translator; it can be shown, hidden, or set to a number of seconds
 * as a float.
 */
using Garvotor.Translation;

namespace Garvotor.Fenix.BattleMode.Presentation.Widget
{
    public interface BattleTimerWidget
    {
        void Setup(Translator translator);
        void Show();
        void SetTime(float seconds);
        void Hide();
    }
}
