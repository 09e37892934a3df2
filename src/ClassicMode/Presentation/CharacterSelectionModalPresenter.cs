/*
 * Drives the classic-mode character picker through its states. Present opens the modal in
 * selection state, showing only the given categories' buttons. A click (OnClick) moves it to one
 * category and turns Play and Back on. Back returns it to the selection, and Play passes the last
 * clicked category to the callback given to Present, then hides the modal. The view's select, play
 * and back events, and the minishop presenter, are all set up in the callback passed to view.Get.
 */
using Garvotor.Fenix.ClassicMode.UnityDelivery.Modals;
using Garvotor.Fenix.Loader.UnityDelivery;
using Garvotor.Fenix.Minishop.Presentation;
using Garvotor.Fenix.Shared.Core.Domain;
using Garvotor.Fenix.Shared.Core.Service;
using Garvotor.Fenix.Shared.Presentation;
using Garvotor.Translation;
using System;
using System.Collections.Generic;

namespace Garvotor.Fenix.ClassicMode.Presentation {
    public class CharacterSelectionModalPresenter : Hideable {
        private readonly LazyInit<UnityCharacterSelectionModal> view;
        private readonly Translator translator;
        private readonly MinishopWidgetPresenterFactory minishopPresenterFactory;
        /// <summary>
        /// Holds FeatureChecker.IsMiniShopEnabled as a delegate, so the flag is read on every
        /// category click rather than once at construction.
        /// </summary>
        private readonly Func<bool> isPowerUpsMinishopEnabled;

        private Category selectedCategory;
        private Action<Category> onPickCallback;
        /// <summary>
        /// Created from the view's minishop widget in GetView's setup; ToggleMinishop reaches it
        /// only after OnClick has already called GetView.
        /// </summary>
        private MinishopWidgetPresenter minishopPresenter;

        protected CharacterSelectionModalPresenter() { }

        public CharacterSelectionModalPresenter(LazyInit<UnityCharacterSelectionModal> view, Translator translator, MinishopWidgetPresenterFactory minishopPresenterFactory, FeatureChecker featureChecker) {
            this.view = view;
            this.translator = translator;
            this.minishopPresenterFactory = minishopPresenterFactory;

            isPowerUpsMinishopEnabled = featureChecker.IsMiniShopEnabled;
        }

        public UnityCharacterSelectionModal GetView() {
            return view.Get(view => {
                view.Setup(translator);
                view.OnSelect += OnClick;
                view.OnPlayAction += OnPlayAction;
                view.OnBackAction += OnBackAction;
                minishopPresenter = minishopPresenterFactory.Create(view.GetMinishopWidget());
            });
        }

        /// <summary>
        /// Stores onPick for the later Play action; a second Present replaces the earlier callback.
        /// </summary>
        public virtual void Present(List<Category> categoriesToShow, Action<Category> onPick) {
            onPickCallback = onPick;

            GetView().ToggleCategoryButtons(categoriesToShow);
            GetView().TogglePlayButton(false);
            GetView().ToggleBackButton(false);
            GetView().Show();
        }

        private void ToggleMinishop(Category category)
        {
            bool showMinishop = isPowerUpsMinishopEnabled();
            GetView().TogglePowerUpsMinishop(showMinishop);
            if (showMinishop) {
                minishopPresenter.PresentForClassicMode(true, category);
            }
        }

        public virtual void Hide() {
            if (view.IsInstantiated()) {
                GetView().Hide();
            }
        }

        public Type GetViewType() {
            return typeof(UnityCharacterSelectionModal);
        }

        public void OnClick(Category category) {
            selectedCategory = category;
            GetView().SetCategoryData(category);
            GetView().FocusCategoryCharacter(category);
            GetView().TransitionToCategory();
            GetView().TogglePlayButton(true);
            GetView().ToggleBackButton(true);
            ToggleMinishop(category);
        }

        public void OnPlayAction() {
            // selectedCategory is whatever OnClick last stored; Back doesn't clear it.
            onPickCallback(selectedCategory);
            Hide();
        }

        public void OnBackAction() {
            GetView().UnfocusCategoryCharacters();
            GetView().TransitionToSelection();
            GetView().TogglePlayButton(false);
            GetView().ToggleBackButton(false);
        }
    }
}
