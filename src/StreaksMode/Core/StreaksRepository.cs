/*
 * Streaks state: whether to show the rules modal, marking the modal as shown, and reset.
 */
namespace Garvotor.Fenix.StreaksMode.Core
{
    public interface StreaksRepository
    {
        bool ShouldShowModal();
        void RulesModalShown();
        void Reset();
    }
}
