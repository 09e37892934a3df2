/*
 * A category element that shows or hides either instantly or with an animation that emits Unit,
 * and reports its Category.
 */
using Garvotor.Fenix.Shared.Core.Domain;
using UniRx;

namespace Garvotor.Fenix.BattleMode.UnityDelivery.BattleContent
{
    public interface AnimableCategory
    {
        void Show();
        void Hide();
        IObservable<Unit> ShowAnimated();
        IObservable<Unit> HideAnimated();
        Category Category();
    }
}
