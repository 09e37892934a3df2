/*
 * Switches screens by loading a presenter's view module and then presenting it. Navigate first
 * hides every registered presenter, while NavigatePopUp leaves the current screen visible.
 */
using System;
using Garvotor.Fenix.Loader.Infraestructure;
using UniRx;

namespace Garvotor.Fenix.Shared.Presentation.Navigation
{
    public class Navigator
    {
        private readonly IModuleLoader moduleLoader;

        public Navigator(IModuleLoader moduleLoader)
        {
            this.moduleLoader = moduleLoader;
        }

        /// <summary>
        /// Must be assigned before any navigation, since presenters are looked up here by type.
        /// </summary>
        public PresenterContext PresenterContext { get; set; }

        public IObservable<Unit> Navigate<T>(Action<T> presentAction) where T : Hideable
        {
            var presenter = GetPresenter<T>();
            // Hiding runs before presenting, so the target presenter is hidden along with the rest
            // and then shown by presentAction.
            return moduleLoader.Load(presenter.GetViewType())
                .Do(_ => HideAll())
                .Do(_ => presentAction((T) presenter));
        }

        public IObservable<Unit> NavigatePopUp<T>(Action<T> presentAction) where T : Hideable
        {
            var presenter = GetPresenter<T>();
            return moduleLoader.Load(presenter.GetViewType())
                .Do(_ => presentAction((T) presenter));
        }

        private void HideAll()
        {
            PresenterContext.GetAll().ForEach(presenter => presenter.Hide());
        }

        private Hideable GetPresenter<T>() where T : Hideable
        {
            return PresenterContext.Provide<T>();
        }
    }
}
