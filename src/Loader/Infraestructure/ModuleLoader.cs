/*
 * Groups lazily created views by module and loads a whole module when one of its views is
 * requested. The constructor gives every Module value an empty ModuleViews, and Add puts views
 * into those groups. Load finds the first group that holds the requested view type, instantiates
 * all of that group's views together and keeps the spinner shown meanwhile. A type found in no
 * group yields a single Unit, which still passes through the spinner.
 */
using System;
using Garvotor.Fenix.Loader.Presentation;
using Garvotor.Fenix.Loader.UnityDelivery;
using Garvotor.Fenix.Shared.Core;
using Garvotor.Collections;
using UniRx;
using Functional.Maybe;

namespace Garvotor.Fenix.Loader.Infraestructure
{
    public class ModuleLoader : IModuleLoader
    {
        private readonly SpinnerLoaderView spinnerLoaderView;
        private readonly Map<Module, ModuleViews> viewsByModule;

        public ModuleLoader(SpinnerLoaderView spinnerLoaderView)
        {
            this.spinnerLoaderView = spinnerLoaderView;
            viewsByModule = Map.Empty<Module, ModuleViews>();
            // Every enum value gets a group up front, so Add and Load can index any module
            // directly.
            foreach (var module in EnumEx.GetValues<Module>())
            {
                viewsByModule.Put(module, new ModuleViews());
            }
        }

        public void Add(Module module, ILazyInitAsync view)
        {
            viewsByModule[module].Add(view);
        }

        public IObservable<Unit> Load(Type viewType)
        {
            // Observable.ReturnUnit is passed as a factory, so the empty result is built only when
            // no group matches.
            return GetModuleForView(viewType)
                .SelectOrElse(module => module.Load(), Observable.ReturnUnit)
                .ShowLoading(spinnerLoaderView);
        }

        private Maybe<ModuleViews> GetModuleForView(Type viewType)
        {
            // If a view type was added to several modules, whichever group the map yields first is
            // loaded.
            return viewsByModule.Values().FirstMaybe(module => module.ContainsView(viewType));
        }
    }
}
