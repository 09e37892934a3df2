using Garvotor.Fenix.Minishop.Presentation;
using Garvotor.Fenix.Shared.Core.Domain;
using UniRx;

namespace Garvotor.Fenix.BattleMode.Presentation.BattleCategory
{
    /// <summary>
    /// Popup introducing the chosen category before a battle question streak.
    /// </summary>
    public interface BattleCategoryModal
    {
        /// <summary>
        /// Emits on each tap of proceed.
        /// </summary>
        IObservable<Unit> Open(Category category, bool isCategoryWinning);

        IObservable<Unit> OnClose();

        void Hide();

        MinishopWidget GetMinishopWidget();
    }
}
