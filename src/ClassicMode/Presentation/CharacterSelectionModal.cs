/*
 * Declares the category character picker. ToggleCategoryButtons takes the categories to enable,
 * and a selection raises OnSelect with its Category. The play and back buttons raise their own
 * events and can be toggled. Focus, unfocus and the two transition methods move between the
 * selection view and a single category, and the picker exposes a minishop that can be toggled.
 */
using System;
using System.Collections.Generic;
using Garvotor.Fenix.Shared.Core.Domain;
using Garvotor.Fenix.Minishop.Presentation;
using Garvotor.Translation;

namespace Garvotor.Fenix.ClassicMode.Presentation
{
    public interface CharacterSelectionModal
    {
        event Action<Category> OnSelect;
        event Action OnPlayAction;
        event Action OnBackAction;

        void Setup(Translator translator);
        void ToggleCategoryButtons(List<Category> activeCategories);
        void Show();
        void Hide();
        void TogglePlayButton(bool active);
        void ToggleBackButton(bool active);
        void FocusCategoryCharacter(Category categoryToFocus);
        void SetCategoryData(Category category);
        void TransitionToCategory();
        void UnfocusCategoryCharacters();
        void TransitionToSelection();
        void TogglePowerUpsMinishop(bool isActive);
        MinishopWidget GetMinishopWidget();
    }
}
