/*
 * Holds the lazy views of one module and loads them as a unit. Load starts every view's
 * asynchronous instantiation at once, and ContainsView lets the loader find the group that owns a
 * view type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Garvotor.Fenix.Loader.UnityDelivery;
using UniRx;

namespace Garvotor.Fenix.Loader.Infraestructure
{
    public class ModuleViews
    {
        private readonly List<ILazyInitAsync> views;

        public ModuleViews(params ILazyInitAsync[] views)
        {
            this.views = new List<ILazyInitAsync>(views);
        }

        public void Add(ILazyInitAsync view)
        {
            views.Add(view);
        }

        public IObservable<Unit> Load()
        {
            // Zip emits once each InstantiateAsync has emitted, so the group counts as loaded only
            // when its slowest view is.
            return Observable.Zip(views.Select(v => v.InstantiateAsync())).AsUnitObservable();
        }

        public bool ContainsView(Type viewType)
        {
            // Uses ==, so only an exact type match counts, not a base type or interface.
            return views.Any(lazyView => lazyView.GetViewType() == viewType);
        }
    }
}
