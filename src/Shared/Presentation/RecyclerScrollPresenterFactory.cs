/*
 * Each Create call returns a new RecyclerScrollPresenter, which configures the view and subscribes
 * to its cycle events.
 */
using System;
using Garvotor.Fenix.Shared.UnityDelivery.Widgets.Scroll;

namespace Garvotor.Fenix.Shared.Presentation
{
    public class RecyclerScrollPresenterFactory
    {
        public virtual RecyclerScrollPresenter<T> Create<T>(RecyclerViewScrollFenix view, Action<T, int, bool> paint)
        {
            return new RecyclerScrollPresenter<T>(view, paint);
        }
    }
}
