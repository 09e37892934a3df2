/*
 * Shows a newly won category character. Awake builds a per-category table of cloned animations,
 * names and border colours, parks the clones under one holder and hides the modal. Show fills the
 * title, name and border, reveals one clone, plays a sound and returns a fresh close signal.
 * Closing goes through the popup display handler's close transition, and the close signal fires
 * only after that transition emits. Setup must supply the SoundPlayer before Show is called. The
 * back action reuses the proceed button, so both paths close the same way.
 */
using System.Collections.Generic;
using System.Linq;
using Garvotor.Fenix.ClassicMode.UnityDelivery.Widgets;
using Garvotor.Fenix.Shared.Core.Domain;
using Garvotor.Fenix.Shared.UnityDelivery;
using Garvotor.Fenix.Shared.UnityDelivery.Modals;
using Garvotor.Fenix.Shared.UnityDelivery.Translation;
using Garvotor.Fenix.Utils;
using Garvotor.UnityTranslationClient;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Garvotor.Fenix.ClassicMode.UnityDelivery.Modals
{
    public class CharacterWonModal : MonoBehaviour, BackAble

    {
        /// <summary>
        /// Per-category display record built once in Awake; animation holds the instantiated copy,
        /// not the serialized field.
        /// </summary>
        public struct CharacterWonData
        {
            public SkeletonGroup animation;
            public string characterName;
            public string screenTitle;
            public Color color;
        }

        [SerializeField]
        private PopupDisplayHandler popupDisplayHandler;

        [SerializeField]
        private Button proceedButton;

        [SerializeField]
        private ParameterizedLocalizedTextMeshPro screenTitle;

        [SerializeField]
        private TextMeshProUGUI characterName;

        [SerializeField]
        private AudioClip showSound;

        [SerializeField]
        private SkeletonGroup history;

        [SerializeField]
        private SkeletonGroup geography;

        [SerializeField]
        private SkeletonGroup arts;

        [SerializeField]
        private SkeletonGroup sports;

        [SerializeField]
        private SkeletonGroup entertainment;

        [SerializeField]
        private SkeletonGroup science;

        [SerializeField]
        private Color historyColor;

        [SerializeField]
        private Color geographyColor;

        [SerializeField]
        private Color artsColor;

        [SerializeField]
        private Color sportsColor;

        [SerializeField]
        private Color entertainmentColor;

        [SerializeField]
        private Color scienceColor;

        [SerializeField]
        private Image borderImage;

        [SerializeField]
        private GameObject characterHolder;


        private Dictionary<Category, CharacterWonData> characters;
        private SoundPlayer soundPlayer;

        /// <summary>
        /// Replaced with a new Subject on every Show, so each caller only hears the close that
        /// follows its own Show.
        /// </summary>
        private ISubject<Unit> onClose;

        private void Awake()
        {
            // The handler gets this GameObject before anything else so that Close has a target for
            // its transition.
            popupDisplayHandler.Setup(gameObject);

            // Instantiate clones each serialized SkeletonGroup, so the table and every later hide
            // or show act on the copies and leave the referenced originals untouched. Only these
            // six categories are keys; Show or ShowCharacter with any other category throws
            // KeyNotFoundException from the dictionary indexer.
            characters = new Dictionary<Category, CharacterWonData>
            {
                {
                    Category.History, new CharacterWonData
                    {
                        animation = Instantiate(history),
                        characterName = "HECTOR",
                        screenTitle = "¡HAS GANADO EL PERSONAJE DE HISTORIA!",
                        color = historyColor
                    }
                },
                {
                    Category.Geography, new CharacterWonData
                    {
                        animation = Instantiate(geography),
                        characterName = "TITO",
                        screenTitle = "¡HAS GANADO EL PERSONAJE DE GEOGRAFÍA!",
                        color = geographyColor
                    }
                },
                {
                    Category.Arts, new CharacterWonData
                    {
                        animation = Instantiate(arts),
                        characterName = "TINA",
                        screenTitle = "¡HAS GANADO EL PERSONAJE DE ARTE!",
                        color = artsColor
                    }
                },
                {
                    Category.Sports, new CharacterWonData
                    {
                        animation = Instantiate(sports),
                        characterName = "BONZO",
                        screenTitle = "¡HAS GANADO EL PERSONAJE DE DEPORTES!",
                        color = sportsColor
                    }
                },
                {
                    Category.Entertainment, new CharacterWonData
                    {
                        animation = Instantiate(entertainment),
                        characterName = "POP",
                        screenTitle = "¡HAS GANADO EL PERSONAJE DE ENTRETENIMIENTO!",
                        color = entertainmentColor
                    }
                },
                {
                    Category.Science, new CharacterWonData
                    {
                        animation = Instantiate(science),
                        characterName = "AL",
                        screenTitle = "¡HAS GANADO EL PERSONAJE DE CIENCIA!",
                        color = scienceColor
                    }
                }
            };

            // Must follow the dictionary build, because GetAnimations reads the clones from it.
            InitializeAnimations();
            Hide();

            proceedButton.onClick.AddListener(Close);
        }

        private void InitializeAnimations()
        {
            GetAnimations().ForEach(characterAnimation =>
            {
                HideAnimation(characterAnimation.gameObject);
                SetAnimationParent(characterAnimation.gameObject);
            });
        }

        private void SetAnimationParent(GameObject characterAnimation)
        {
            // worldPositionStays false keeps each clone's local transform values, so it sits in
            // the holder as authored.
            characterAnimation.transform.SetParent(characterHolder.transform, false);
        }

        public void Setup(SoundPlayer aSoundPlayer)
        {
            soundPlayer = aSoundPlayer;
        }

        /// <summary>
        /// Wraps the category key as {#key}, so a key K becomes the string {#K}, and passes it to
        /// RefreshByPosition. The name and border colour come from the table.
        /// </summary>
        public virtual IObservable<Unit> Show(Category category)
        {
            var title = $"{{#{CategoryKeys.GetKey(category)}}}";
            screenTitle.RefreshByPosition(title);
            characterName.text = characters[category].characterName;
            borderImage.color = characters[category].color;
            HideAllCharacters();
            ShowCharacter(category);

            // A fresh subject for each Show. It is never completed here, so subscribers get one
            // value per close and stay subscribed unless they end the subscription themselves.
            onClose = new Subject<Unit>();

            gameObject.SetActive(true);
            // soundPlayer is only assigned in Setup, so Setup must have run before this call.
            soundPlayer.Play(showSound);

            return onClose;
        }

        /// <summary>
        /// The close signal waits until the handler's close observable emits, so listeners run
        /// after the closing transition has produced its value.
        /// </summary>
        private void Close()
        {
            popupDisplayHandler.Close("close").Subscribe(_ => { onClose.OnNext(Unit.Default); });
        }

        public virtual void Hide()
        {
            gameObject.SetActive(false);
        }

        private void ShowCharacter(Category character)
        {
            // Reset is applied to the clone before it is switched on again.
            characters[character].animation.Reset();
            characters[character].animation.gameObject.SetActive(true);
        }

        private void HideAllCharacters()
        {
            GetAnimations().ForEach(
                characterAnimation => { HideAnimation(characterAnimation.gameObject); });
        }

        private List<SkeletonGroup> GetAnimations()
        {
            return characters.Values.Select(characterWonData => characterWonData.animation).ToList();
        }

        private static void HideAnimation(GameObject animation)
        {
            animation.SetActive(false);
        }

        /// <summary>
        /// Routes back navigation through the proceed button, so it triggers the same Close path
        /// and the same close signal.
        /// </summary>
        public void OnBack()
        {
            proceedButton.SimulateClick();
        }
    }
}
