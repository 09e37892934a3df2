/*
 * Runs the category and character picker popup. Awake builds a category-to-data map from the
 * serialized array and wires each category button to raise OnSelect with its own category. It also
 * wires the play and back buttons to OnPlayAction and OnBackAction, then hides the object until
 * Show opens the popup. Setup needs that map, so it must come after Awake, and it must come before
 * SetCategoryData, which also uses the translator. ToggleCategoryButtons stores a per-category
 * active flag that UnfocusCategoryCharacters reads later. This restores button states after
 * FocusCategoryCharacter has disabled every button.
 */
using System;
using System.Collections.Generic;
using Garvotor.Fenix.ClassicMode.Presentation;
using Garvotor.Fenix.Shared.Core.Domain;
using Garvotor.Fenix.Shared.UnityDelivery.Modals;
using Garvotor.Fenix.Utils;
using Garvotor.Fenix.Minishop.Presentation;
using Garvotor.Fenix.Minishop.UnityDelivery;
using Garvotor.Fenix.ClassicMode.UnityDelivery.Widgets;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Garvotor.Fenix.ClassicMode.UnityDelivery.Modals {
    public class UnityCharacterSelectionModal : MonoBehaviour, CharacterSelectionModal, BackAble {
        [SerializeField] PopupDisplayHandler popup;
        [SerializeField] Animator popupAnimator;
        [SerializeField] TextMeshProUGUI categoryLabel;
        [SerializeField] TextMeshProUGUI characterLabel;
        [SerializeField] Button playButton;
        [SerializeField] Button backButton;
        [SerializeField] Material greyedOutMaterial;
        [SerializeField] Material activeMaterial;
        [SerializeField] UnityMinishopWidget powerUpsMiniShop;
        [SerializeField] GameObject temporaryTitle;
        [SerializeField] CategoryData[] categories;

        Translation.Translator translator;

        public event Action<Category> OnSelect;
        public event Action OnPlayAction;
        public event Action OnBackAction;
        Dictionary<Category, CategoryData> categoryDict;
        
        void Awake() {
            InitializeCategories();
            // The popup handler gets this game object before it is deactivated, so that Open and
            // Close can later show and hide it.
            popup.Setup(gameObject);
            playButton.onClick.AddListener(() => OnPlayAction());
            backButton.onClick.AddListener(() => OnBackAction());
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Stores the translator and fills every category label at once, using the map that Awake
        /// has already built.
        /// </summary>
        public virtual void Setup(Translation.Translator translator) {
            this.translator = translator;
            InitializeLabels();
        }

        void InitializeCategories() {
            categoryDict = new Dictionary<Category, CategoryData>();

            // A category that appears twice in the serialized array makes Dictionary.Add throw, so
            // each category must be listed only once.
            foreach (var selection in categories) {
                var category = selection.category;
                categoryDict.Add(category, selection);
                // The lambda captures the local category, so each button raises OnSelect with its
                // own entry and not with the last one in the loop.
                selection.button.onClick.AddListener(() => OnSelect(category));
            }
        }
        
        void InitializeLabels() {
            foreach (var category in categoryDict.Keys) {
                categoryDict[category].label.text = translator.Translate(categoryDict[category].categoryTid);
            }
        }

        public virtual void TogglePlayButton(bool active) {
            playButton.interactable = active;
        }

        public virtual void ToggleBackButton(bool active) {
            backButton.interactable = active;
        }

        /// <summary>
        /// Every category not in the list is disabled. For example, with a list holding only
        /// History, each other button turns non-interactable and grey, and its animation is frozen.
        /// </summary>
        public virtual void ToggleCategoryButtons(List<Category> activeCategories) {
            foreach (var category in categoryDict.Keys) {
                var isActive = activeCategories.Contains(category);
                categoryDict[category].active = isActive;
                categoryDict[category].button.interactable = isActive;
                // The check icon is shown for the categories that are not in the active list and
                // hidden for the active ones.
                categoryDict[category].checkIcon.SetActive(!isActive);
                // A timescale of 0 freezes the character's animation, which goes with the
                // greyed-out material for inactive categories.
                categoryDict[category].character.SetTimescale(isActive ? 1 : 0);
                categoryDict[category].character.SetMaterial(isActive ? activeMaterial : greyedOutMaterial);
            }
        }

        public virtual void Show() {
            popup.Open().Subscribe();
        }

        public virtual void Hide() {
            popup.Close().Subscribe();
        }

        /// <summary>
        /// Every button is disabled while one character is in focus. The focused category's
        /// animator gets "show" and all the others get "close".
        /// </summary>
        public virtual void FocusCategoryCharacter(Category categoryToFocus) {
            foreach (var category in categoryDict.Keys) {
                categoryDict[category].button.interactable = false;
                categoryDict[category].animator.SetTrigger(category == categoryToFocus ? "show" : "close");
            }
        }

        public virtual void UnfocusCategoryCharacters() {
            foreach (var category in categoryDict.Keys) {
                // Interactability comes back from the flag stored by ToggleCategoryButtons. Until
                // that has run, the flag is false, so the buttons stay disabled.
                categoryDict[category].button.interactable = categoryDict[category].active;
                categoryDict[category].animator.SetTrigger("revert");
            }
        }

        /// <summary>
        /// The indexer throws for a category that has no entry in the serialized array.
        /// </summary>
        public virtual void SetCategoryData(Category category) {
            categoryLabel.text = translator.Translate(categoryDict[category].categoryTid);
            characterLabel.text = translator.Translate(categoryDict[category].characterTid);

            characterLabel.color = categoryDict[category].color;
        }

        /// <summary>
        /// These triggers go to the popup-level animator, not to the per-category animators used by
        /// the focus methods.
        /// </summary>
        public virtual void TransitionToCategory()
            => popupAnimator.SetTrigger("characterSelected");

        public virtual void TransitionToSelection()
            => popupAnimator.SetTrigger("characterUnselected");

        public MinishopWidget GetMinishopWidget() => powerUpsMiniShop;

        /// <summary>
        /// Showing the minishop also hides the temporary title. Hiding the minishop does not show
        /// the title again.
        /// </summary>
        public virtual void TogglePowerUpsMinishop(bool isActive) {
            powerUpsMiniShop.gameObject.SetActive(isActive);
            if (isActive) {
                temporaryTitle.SetActive(false);
            }
        }

        /// <summary>
        /// Back navigation goes through the back button's SimulateClick and does not raise
        /// OnBackAction directly.
        /// </summary>
        public void OnBack()
            => backButton.SimulateClick();
    }

    /// <summary>
    /// Per-category settings assigned in the inspector: the translation ids, the button, the
    /// animator, the label, the color, the character skeleton and the check icon.
    /// </summary>
    [Serializable]
    public class CategoryData {
        public Category category;
        public string categoryTid;
        public string characterTid;
        public Button button;
        public Animator animator;
        public TextMeshProUGUI label;
        public Color color;
        public SkeletonGroup character;
        public GameObject checkIcon;
        /// <summary>
        /// Hidden from the inspector because only ToggleCategoryButtons sets it, at runtime.
        /// </summary>
        [HideInInspector]
        public bool active;
    }
}
