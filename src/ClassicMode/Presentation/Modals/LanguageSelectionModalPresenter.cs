/*
 * Runs the classic-mode language picker. Present loads the supported languages and marks the
 * current classic-mode language, and Select changes only the pending choice. Accept saves that
 * choice as the classic-mode override, while closing without accepting discards it. Both Accept
 * and Close hide the modal and then raise OnClose.
 */
using System;
using Garvotor.Fenix.ClassicMode.UnityDelivery.Modals;
using Garvotor.Fenix.Loader.UnityDelivery;
using Garvotor.Fenix.Shared.Core.Service;
using Garvotor.Fenix.Shared.Presentation;

namespace Garvotor.Fenix.ClassicMode.Presentation.Modals
{
    public class LanguageSelectionModalPresenter : Hideable
    {
        /// <summary>
        /// Starts with an empty handler, so raising it works with no subscribers.
        /// </summary>
        public event Action OnClose = () => { };
        private readonly LazyInit<UnityLanguageSelectionModal> lazyView;
        private readonly GameLanguageService gameLanguageService;

        private string selectedCode;

        protected LanguageSelectionModalPresenter() { }

        public LanguageSelectionModalPresenter(LazyInit<UnityLanguageSelectionModal> lazyView,
            GameLanguageService gameLanguageService)
        {
            this.lazyView = lazyView;
            this.gameLanguageService = gameLanguageService;
        }

        public virtual void Present()
        {
            GetView().SetSupportedLanguages(gameLanguageService.SupportedLanguagesByCode());
            // Resetting the pending code from the service on each opening drops any choice left
            // from an earlier unaccepted session.
            selectedCode = gameLanguageService.GetForClassicMode();
            GetView().SetSelectedLanguage(selectedCode);
            GetView().Open();
        }

        public virtual LanguageSelectionModal GetView()
        {
            return lazyView.Get(unityView =>
            {
                LanguageSelectionModal view = unityView;
                view.OnSelect += Select;
                view.OnClose += Close;
                view.OnAccept += Accept;
            });
        }

        public virtual void Accept()
        {
            gameLanguageService.SetClassicModeOverride(selectedCode);
            Hide();
            OnClose();
        }

        private void Close()
        {
            Hide();
            OnClose();
        }

        public virtual void Select(string languageCode)
        {
            selectedCode = languageCode;
            GetView().SetSelectedLanguage(languageCode);
        }

        public virtual void Hide()
        {
            // Checks first so hiding doesn't go through GetView when no view has been made.
            if (lazyView.IsInstantiated())
            {
                GetView().Close();
            }
        }

        public virtual Type GetViewType()
        {
            return typeof(LanguageSelectionModal);
        }
    }
}
