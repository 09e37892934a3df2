/*
 * Shows the category modal for a battle round: per-category colours, the character name, an
 * attacking or defending character, and the power-up minishop. Awake hides it, so it stays
 * inactive until Open. Open fills in and activates the modal and returns the proceed button's
 * click stream. OnClose gives the back button's clicks, and the caller decides what each click
 * does, including calling Hide. Setup must run before Open, because Open translates the character
 * name with the stored translator.
 */
using System;
using Garvotor.Fenix.ClassicMode.UnityDelivery.Widgets;
using Garvotor.Fenix.Minishop.UnityDelivery;
using Garvotor.Fenix.Shared.Core.Domain;
using Garvotor.Fenix.Shared.UnityDelivery.Translation;
using Garvotor.Translation;
using Garvotor.UI;
using Garvotor.UnityTranslationClient;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using BattleCategoryModal = Garvotor.Fenix.BattleMode.Presentation.BattleCategory.BattleCategoryModal;

namespace Garvotor.Fenix.BattleMode.UnityDelivery.BattleCategory
{
    public class UnityBattleCategoryModal : MonoBehaviour, BattleCategoryModal
    {
        /// <summary>
        /// Inspector settings for one of the six categories; GetByCategory picks one by Category.
        /// </summary>
        [Serializable]
        private class CategoryProperty
        {
            [SerializeField] public SkeletonGroup animation;
            [SerializeField] public Color backgroundColor;
            [SerializeField] public Color nameColor;
            [SerializeField] public Color glowColor;
            [SerializeField] public string characterTid;
            [SerializeField] public GameObject characterAttack;
            [SerializeField] public GameObject characterDefend;    
        }

        private Translator translator;

        [SerializeField] private Button proceedButton;
        [SerializeField] private Button backButton;
        [SerializeField] private ParameterizedLocalizedTextMeshPro screenTitle;
        [SerializeField] private TextMeshProUGUI characterName;
        [SerializeField] private CategoryProperty history;
        [SerializeField] private CategoryProperty geography;
        [SerializeField] private CategoryProperty arts;
        [SerializeField] private CategoryProperty sports;
        [SerializeField] private CategoryProperty entertainment;
        [SerializeField] private CategoryProperty science;
        [SerializeField] private Image background;
        [SerializeField] private ImageMirror glow;
        [SerializeField] private UnityMinishopWidget powerUpsMiniShop;

        public void Setup(Translator translator)
        {
            this.translator = translator;
        }

        private void Awake()
        {
            Hide();
        }

        public virtual IObservable<Unit> Open(Category category, bool isCategoryWinning)
        {
            // Every category's characters are switched off first, so after UpdateCharacter only
            // the chosen category's character stays visible.
            HidelAllCategories();
            screenTitle.RefreshByPositionWithKey(CategoryKeys.GetKey(category));
            
            var property = GetByCategory(category);
            
            characterName.text = translator.Translate(property.characterTid);
            background.color = property.backgroundColor;
            characterName.color = property.nameColor;
            glow.color = property.glowColor;
            gameObject.SetActive(true);
            UpdateCharacter(isCategoryWinning, property);
            // A subscription to this stream stays bound to the button until it is disposed, so one
            // left over from an earlier Open also fires on later clicks.
            return proceedButton.OnClickAsObservable();
        }

        /// <summary>
        /// A winning category shows the defending character and a losing one shows the attacking
        /// character; the other character is always switched off.
        /// </summary>
        private static void UpdateCharacter(bool isCategoryWinning, CategoryProperty property)
        {
            if (isCategoryWinning)
            {
                property.characterAttack.SetActive(false);
                property.characterDefend.SetActive(true);    
            }
            else
            {
                property.characterAttack.SetActive(true);
                property.characterDefend.SetActive(false);    
            }
            
        }

        /// <summary>
        /// Back clicks are only reported; the modal does not hide itself when they happen.
        /// </summary>
        public virtual IObservable<Unit> OnClose()
        {
            return backButton.OnClickAsObservable();
        }

        public virtual void Hide()
        {
            gameObject.SetActive(false);
        }

        private void HidelAllCategories()
        {
            Hide(Category.Arts);
            Hide(Category.Entertainment);
            Hide(Category.Geography);
            Hide(Category.History);
            Hide(Category.Science);
            Hide(Category.Sports);
        }

        /// <summary>
        /// Compares the value against each of the six categories in turn and returns null for any
        /// other value.
        /// </summary>
        private CategoryProperty GetByCategory(Category category)
        {
            CategoryProperty categoryProperty = null;
            
            if (category.Equals(Category.Arts))
            {
                categoryProperty = arts;
            }
            
            if (category.Equals(Category.Sports))
            {
                categoryProperty = sports;
            }
            
            if (category.Equals(Category.Science))
            {
                categoryProperty = science;
            }
            
            if (category.Equals(Category.History))
            {
                categoryProperty = history;
            }
            
            if (category.Equals(Category.Geography))
            {
                categoryProperty = geography;
            }
            
            if (category.Equals(Category.Entertainment))
            {
                categoryProperty = entertainment;
            }

            return categoryProperty;
        }

        /// <summary>
        /// Shows or hides only the minishop object; the rest of the modal keeps its state.
        /// </summary>
        public virtual void TogglePowerUpsMinishop(bool isActive)
        {
            powerUpsMiniShop.gameObject.SetActive(isActive);
        }
        
        /// <summary>
        /// Returns the same component that TogglePowerUpsMinishop switches, typed as the
        /// presentation-side widget interface.
        /// </summary>
        public Minishop.Presentation.MinishopWidget GetMinishopWidget()
        {
            return powerUpsMiniShop;
        }

        /// <summary>
        /// Switches off both characters of one category; HidelAllCategories calls it for each of
        /// the six.
        /// </summary>
        private void Hide(Category category)
        {
            GetByCategory(category).characterAttack.SetActive(false);
            GetByCategory(category).characterDefend.SetActive(false);    
        }
    }
}
