/*
 * Shows a card for one category's character. Setup supplies the translator. Awake hides every
 * character animation, moves each one under a single holder and hides the modal. Show fills the
 * title, name and colours from the matching CategoryProperty and then reveals only that category's
 * animation. The six CategoryProperty fields hold all per-category data: GetAll feeds the bulk
 * hide operations and GetByCategory feeds the lookups in Show. Show returns the proceed button's
 * click stream, and a listener added in Awake hides the modal on that same click. A power-up
 * minishop widget on the modal can be toggled or handed out.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Garvotor.Fenix.ClassicMode.UnityDelivery.Widgets;
using Garvotor.Fenix.Minishop.Presentation;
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

namespace Garvotor.Fenix.ClassicMode.UnityDelivery.Modals
{
    public class CategoryModal : MonoBehaviour
    {
        private Translator translator;

        [SerializeField]
        private Button proceedButton;

        [SerializeField]
        private GameObject characterHolder;

        [SerializeField]
        private ParameterizedLocalizedTextMeshPro screenTitle;

        [SerializeField]
        private TextMeshProUGUI characterName;

        [SerializeField]
        private CategoryProperty history;

        [SerializeField]
        private CategoryProperty geography;

        [SerializeField]
        private CategoryProperty arts;

        [SerializeField]
        private CategoryProperty sports;

        [SerializeField]
        private CategoryProperty entertainment;

        [SerializeField]
        private CategoryProperty science;

        [SerializeField]
        private Image background;

        [SerializeField]
        private ImageMirror glow;

        [SerializeField]
        private UnityMinishopWidget powerUpsMiniShop;

        /// <summary>
        /// Inspector-filled bundle of what Show needs for one category: the character animation to
        /// reveal, the background, name and glow colours, and a translation id for the character's
        /// displayed name.
        /// </summary>
        [Serializable]
        private class CategoryProperty
        {
            [SerializeField]
            public SkeletonGroup animation;

            [SerializeField]
            public Color backgroundColor;

            [SerializeField]
            public Color nameColor;

            [SerializeField]
            public Color glowColor;

            [SerializeField]
            public string characterTid;
        }
        
        /// <summary>
        /// Must run before the first Show, because Show passes characterTid through this
        /// translator.
        /// </summary>
        public void Setup(Translator translator)
        {
            this.translator = translator;
        }

        /// <summary>
        /// InitializeAnimations runs before Hide so all six animations start inactive and
        /// reparented. The Hide listener closes the modal on every proceed click, whether or not
        /// anyone subscribes to the stream Show returns.
        /// </summary>
        private void Awake()
        {
            InitializeAnimations();
            Hide();

            proceedButton.onClick.AddListener(Hide);
        }

        private void InitializeAnimations()
        {
            // These are the scene objects the fields reference, not copies. SetParent with
            // worldPositionStays false keeps their local position, rotation and scale relative to
            // characterHolder.
            GetAnimations().ForEach(characterAnimation =>
            {
                HideAnimation(characterAnimation.gameObject);
                SetAnimationParent(characterAnimation.gameObject);
            });
        }

        private List<SkeletonGroup> GetAnimations()
        {
            return GetAll().Select(character => character.animation).ToList();
        }

        /// <summary>
        /// Returns the proceed button's raw click stream, which emits on every later click rather
        /// than once; a caller that wants a single result must limit it.
        /// </summary>
        public virtual IObservable<Unit> Show(Category category)
        {
            // The title text comes from the category's key through CategoryKeys, not from
            // CategoryProperty.
            screenTitle.RefreshByPositionWithKey(CategoryKeys.GetKey(category));

            var categoryProperty = GetByCategory(category);
            characterName.text = translator.Translate(categoryProperty.characterTid);
            background.color = categoryProperty.backgroundColor;
            characterName.color = categoryProperty.nameColor;
            glow.color = categoryProperty.glowColor;

            // Hiding all first clears the character left visible by an earlier Show before the new
            // one is switched on.
            HideAllCharacters();
            ShowCharacter(category);
            gameObject.SetActive(true);
            return proceedButton.OnClickAsObservable();
        }

        private void ShowCharacter(Category category)
        {
            GetByCategory(category).animation.gameObject.SetActive(true);
        }

        private void HideAllCharacters()
        {
            GetAnimations().ForEach(
                characterAnimation => { HideAnimation(characterAnimation.gameObject); });
        }

        public virtual void Hide()
        {
            gameObject.SetActive(false);
        }

        private void SetAnimationParent(GameObject characterAnimation)
        {
            characterAnimation.transform.SetParent(characterHolder.transform, false);
        }

        private static void HideAnimation(GameObject animation)
        {
            animation.SetActive(false);
        }

        private List<CategoryProperty> GetAll()
        {
            var characters = new List<CategoryProperty>();
            characters.Add(arts);
            characters.Add(sports);
            characters.Add(science);
            characters.Add(history);
            characters.Add(geography);
            characters.Add(entertainment);
            return characters;
        }

        /// <summary>
        /// Checks every category in turn with no early exit; each branch compares against a
        /// different value, so at most one assigns. A category outside these six leaves the result
        /// null.
        /// </summary>
        private CategoryProperty GetByCategory(Category category)
        {
            CategoryProperty character = null;

            if (category.Equals(Category.Arts)) character = arts;

            if (category.Equals(Category.Sports)) character = sports;

            if (category.Equals(Category.Science)) character = science;

            if (category.Equals(Category.History)) character = history;

            if (category.Equals(Category.Geography)) character = geography;

            if (category.Equals(Category.Entertainment)) character = entertainment;

            return character;
        }

        /// <summary>
        /// Only switches the widget's GameObject on or off; GetMinishopWidget hands out the same
        /// instance either way.
        /// </summary>
        public virtual void TogglePowerUpsMinishop(bool isActive)
        {
            powerUpsMiniShop.gameObject.SetActive(isActive);
        }

        public MinishopWidget GetMinishopWidget()
        {
            return powerUpsMiniShop;
        }
    }
}
