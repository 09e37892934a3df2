/*
 * Runs a scripted tutorial overlay on top of the game's screens. Each public Show method builds a
 * deferred observable chain, and the chain does nothing until it is subscribed. Once running, a
 * step clears leftover tutorial visuals, activates the overlay and animates a character in with a
 * translated line. It may then copy a target's position and size onto a spotlight, arrow or proxy
 * button, and waits for a tap or a proxy click. The character then animates out and the overlay
 * hides. Steps aimed at a real control finish by invoking that control's click if it is
 * interactable. Screens supplying targets arrive through the SetView overloads, and SetUp must run
 * before any character is shown.
 */
using System.Collections.Generic;
using Garvotor.Fenix.AnotherChance.UnityDelivery;
using Garvotor.Fenix.ClassicMode.Presentation;
using Garvotor.Fenix.Home.Presentation;
using Garvotor.Fenix.Progress.UnityDelivery.Modals;
using Garvotor.Fenix.Shared.Core;
using Garvotor.Fenix.Shared.Presentation;
using Garvotor.Fenix.Tutorial.Presentation;
using Garvotor.Fenix.Utils;
using Garvotor.Translation;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Garvotor.Fenix.Tutorial.UnityDelivery.Views
{
    /// <summary>
    /// Tutorial view that drives the proxy visuals below, while the injected screens only supply
    /// the objects to highlight.
    /// </summary>
    public class UnityTutorialView : MonoBehaviour, TutorialView
    {
        /// <summary>
        /// Proxy button laid over the real target by ShowButton. A click on it completes
        /// OnClickButton, and it also counts as a tap for OnScreenTap.
        /// </summary>
        [SerializeField] private Button button;
        /// <summary>
        /// Button covering the screen, used to acknowledge steps that only need a tap anywhere.
        /// </summary>
        [SerializeField] private Button screen;
        /// <summary>
        /// Moved and resized onto whatever a step highlights.
        /// </summary>
        [SerializeField] private Image spotlight;
        
        /// <summary>
        /// Four character placements, one of which each step picks to show its speech.
        /// </summary>
        [SerializeField] private Willy willyMiddleLeft;
        [SerializeField] private Willy willyMiddleRight;
        [SerializeField] private Willy willyBottomLeft;
        [SerializeField] private Willy willyBottomRight;

        /// <summary>
        /// Pointers placed at a target's position without resizing; HideAll hides all four.
        /// </summary>
        [SerializeField] private Arrow arrowHorizontalLeft;
        [SerializeField] private Arrow arrowHorizontalRight;
        [SerializeField] private Arrow arrowRotatedLeft;
        [SerializeField] private Arrow arrowRotatedRight;
        
        /// <summary>
        /// Supplied through SetView; a step that reads one of these before it is set fails when its
        /// chain reaches that call.
        /// </summary>
        private BoardView boardView;
        private HomeView homeView;
        private QuestionView questionView;
        private ProgressCharacterModal characterView;
        private AnotherChanceModal anotherChanceModal;
        
        /// <summary>
        /// Indexes into the chosen Willy's images list, so that list must have an entry at the
        /// index passed.
        /// </summary>
        const int Willy_A = 0;
        const int Willy_B = 1;
        const int Willy_C = 2;
        const int Willy_D = 3;

        /// <summary>
        /// Must run before any Show method, because Willy.SetUp stores the translator and the
        /// resting position that Willy.Show offsets from.
        /// </summary>
        public void SetUp(Translator translator)
        {
            willyMiddleLeft.SetUp(translator);
            willyMiddleRight.SetUp(translator);
            willyBottomLeft.SetUp(translator);
            willyBottomRight.SetUp(translator);
        }
        
        /// <summary>
        /// The SetView overloads only store references; nothing is read from them until a step's
        /// chain runs.
        /// </summary>
        public void SetView(HomeView view)
        {
            homeView = view;
        }
        
        public void SetView(BoardView view)
        {
            boardView = view;
        }

        public void SetView(QuestionView view)
        {
            questionView = view;
        }
        
        public void SetView(ProgressCharacterModal view)
        {
            characterView = view;
        }
        
        /// <summary>
        /// Parameter shadows the field, hence the explicit this.
        /// </summary>
        public void SetView(AnotherChanceModal anotherChanceModal)
        {
            this.anotherChanceModal = anotherChanceModal;
        }

        /// <summary>
        /// Two-part welcome: first a greeting dismissed by a tap, then a prompt to press New Game.
        /// </summary>
        public IObservable<Unit> ShowWelcome()
        {
            // begin welcome
            
            var partA = Observable.ReturnUnit()
                                  .SelectMany(_ => ShowEntry(willyMiddleRight, Willy_A, "TID_fenix_tutorial_welcome"))
                                  .SelectMany(_ => OnScreenTap())
                                  .SelectMany(_ => ShowExit(willyMiddleRight));
            
            // The Do steps run only after the entry animation emits, so the spotlight, arrow and
            // proxy appear once the character has finished showing. The real click comes after the
            // exit, when the overlay is already hidden.
            var partB = Observable.ReturnUnit()
                                  .SelectMany(_ => ShowEntry(willyMiddleRight, Willy_B, "TID_fenix_tutorial_tap_here"))
                                  .Do(_ => ShowSpotlight(homeView.GetNewGameButtonSpotlight()))
                                  .Do(_ => ShowArrow(arrowRotatedLeft, homeView.GetNewGameButtonSpotlight()))
                                  .Do(_ => ShowButton(homeView.GetNewGameButton()))
                                  .SelectMany(_ => OnClickButton())
                                  .SelectMany(_ => ShowExit(willyMiddleRight))
                                  .Do(_ => DoRealClick(homeView.GetNewGameButton()));

            // SelectMany subscribes partB only after partA emits, so the second entry waits for
            // the first character's exit animation. partA's exit hides the overlay and partB's
            // entry shows it again.
            return partA.SelectMany(_ => partB); // end welcome
        }
        
        /// <summary>
        /// Opponent selection followed by the Play button; the second part has no character.
        /// </summary>
        public IObservable<Unit> ShowGameCreation()
        {
            // begin game creation
            
            var partA = Observable.ReturnUnit()
                                  .SelectMany(_ => ShowEntry(willyBottomLeft, Willy_A, "TID_fenix_tutorial_select_opponent"))
                                  .Do(_ => ShowSpotlight(boardView.GetRandomButtonSpotlight()))
                                  .Do(_ => ShowArrow(arrowHorizontalRight, boardView.GetRandomButtonSpotlight()))
                                  .Do(_ => ShowButton(boardView.GetRandomButton()))
                                  .SelectMany(_ => OnClickButton())
                                  .SelectMany(_ => ShowExit(willyBottomLeft));
        
            // Parameterless ShowEntry and ShowExit only clear visuals and toggle the overlay, so
            // this part shows just the spotlight, arrow and proxy.
            var partB = Observable.ReturnUnit()
                                  .SelectMany(_ => ShowEntry())
                                  .Do(_ => ShowSpotlight(boardView.GetPlayButtonSpotlight()))
                                  .Do(_ => ShowArrow(arrowRotatedRight, boardView.GetPlayButtonSpotlight()))
                                  .Do(_ => ShowButton(boardView.GetPlayButton()))
                                  .SelectMany(_ => OnClickButton())
                                  .SelectMany(_ => ShowExit())
                                  .Do(_ => DoRealClick(boardView.GetPlayButton()));
        
            return partA.SelectMany(_ => partB); // end game creation
        }

        /// <summary>
        /// Single step that sends the tap through to the real spin button.
        /// </summary>
        public IObservable<Unit> ShowBoard()
        {
            // begin spin wheel
            
            return Observable.ReturnUnit()
                             .SelectMany(_ => ShowEntry(willyBottomLeft, Willy_B, "TID_fenix_tutorial_spin_wheel"))
                             .Do(_ => ShowSpotlight(boardView.GetSpinButtonSpotlight()))
                             .Do(_ => ShowArrow(arrowRotatedLeft, boardView.GetSpinButtonSpotlight()))
                             .Do(_ => ShowButton(boardView.GetSpinButton()))
                             .SelectMany(_ => OnClickButton())
                             .SelectMany(_ => ShowExit(willyBottomLeft))
                             .Do(_ => DoRealClick(boardView.GetSpinButton())); // end spin wheel
        }
        
        /// <summary>
        /// Highlight only, with no proxy button prepared, so the step ends on a tap.
        /// </summary>
        public IObservable<Unit> ShowFullCrown()
        {
            // begin crown won
            
            return Observable.ReturnUnit()
                             .SelectMany(_ => ShowEntry(willyMiddleRight, Willy_A, "TID_fenix_tutorial_crown_won"))
                             .Do(_ => ShowSpotlight(boardView.GetCrownsBarSpotlight()))
                             .SelectMany(_ => OnScreenTap())
                             .SelectMany(_ => ShowExit(willyMiddleRight)); // end crown won
        }
        
        /// <summary>
        /// Offset 500 places the character 500 units above its resting local y, computed as
        /// initialPosition plus (0, 500). The spotlight goes on whichever answer correctAnswer
        /// names.
        /// </summary>
        public IObservable<Unit> ShowFreeHelp(AnswerOrdinal correctAnswer)
        {
            // begin free help

            return Observable.ReturnUnit()
                             .SelectMany(_ => ShowEntry(willyMiddleLeft, Willy_B, "TID_fenix_tutorial_help_you", 500))
                             .Do(_ => ShowSpotlight(GetAnswerSpotlight(correctAnswer)))
                             .SelectMany(_ => OnScreenTap())
                             .SelectMany(_ => ShowExit(willyMiddleLeft)); // end free help
        }
        
        /// <summary>
        /// Two characters in one chain: the second entry starts only after the first character's
        /// exit completes.
        /// </summary>
        public IObservable<Unit> ShowWinCharacters()
        {
            // begin win characters
            
            return Observable.ReturnUnit()
                             .SelectMany(_ => ShowEntry(willyMiddleLeft, Willy_B, "TID_fenix_tutorial_character_won"))
                             .Do(_ => ShowSpotlight(boardView.GetCharactersSpotlight()))
                             .SelectMany(_ => OnScreenTap())
                             .SelectMany(_ => ShowExit(willyMiddleLeft))
            
                             .SelectMany(_ => ShowEntry(willyBottomRight, Willy_B, "TID_fenix_tutorial_lets_see"))
                             .Do(_ => ShowSpotlight(boardView.GetSpinButtonSpotlight()))
                             .Do(_ => ShowArrow(arrowRotatedLeft, boardView.GetSpinButtonSpotlight()))
                             .Do(_ => ShowButton(boardView.GetSpinButton()))
                             .SelectMany(_ => OnClickButton())
                             .SelectMany(_ => ShowExit(willyBottomRight))
                             .Do(_ => DoRealClick(boardView.GetSpinButton())); // end win characters
        }
        
        /// <summary>
        /// Highlights the crowns bar and waits for a tap.
        /// </summary>
        public IObservable<Unit> ShowCrownCharge()
        {
            // begin crown charge
            
            return Observable.ReturnUnit()
                             .SelectMany(_ => ShowEntry(willyMiddleRight, Willy_B, "TID_fenix_tutorial_three_answers"))
                             .Do(_ => ShowSpotlight(boardView.GetCrownsBarSpotlight()))
                             .SelectMany(_ => OnScreenTap())
                             .SelectMany(_ => ShowExit(willyMiddleRight)); // end crown charge
        }
        
        /// <summary>
        /// Both parts target the character modal: first its header, then its collect button, whose
        /// real click runs last.
        /// </summary>
        public IObservable<Unit> ShowUnlockedLevel()
        {
            // begin trivies unlocked
            
            var partA = Observable.ReturnUnit()
                                  .SelectMany(_ => ShowEntry(willyMiddleLeft, Willy_B, "TID_fenix_tutorial_trivies"))
                                  .Do(_ => ShowSpotlight(characterView.GetHeaderSpotlight()))
                                  .SelectMany(_ => OnScreenTap())
                                  .SelectMany(_ => ShowExit(willyMiddleLeft));
            
            var partB = Observable.ReturnUnit()
                                  .SelectMany(_ => ShowEntry(willyMiddleRight, Willy_B, "TID_fenix_tutorial_reach_new_levels"))
                                  .Do(_ => ShowSpotlight(characterView.GetCollectButtonSpotlight()))
                                  .Do(_ => ShowButton(characterView.GetCollectButton()))
                                  .SelectMany(_ => OnClickButton())
                                  .SelectMany(_ => ShowExit(willyMiddleRight))
                                  .Do(_ => DoRealClick(characterView.GetCollectButton()));
            
            return partA.SelectMany(_ => partB); // end trivies unlocked
        }
        
        /// <summary>
        /// Highlights the home progress area and waits for a tap.
        /// </summary>
        public IObservable<Unit> ShowCollection()
        {
            // begin trivy collection
            
            return Observable.ReturnUnit()
                             .SelectMany(_ => ShowEntry(willyBottomLeft, Willy_C, "TID_fenix_tutorial_trivy_collection"))
                             .Do(_ => ShowSpotlight(homeView.GetProgressSpotlight()))
                             .SelectMany(_ => OnScreenTap())
                             .SelectMany(_ => ShowExit(willyBottomLeft)); // end trivy collection
        }
        
        /// <summary>
        /// Same pattern as the spin steps, aimed at the modal's continue button.
        /// </summary>
        public IObservable<Unit> ShowAnotherChance()
        {
            // begin another chance

            return Observable.ReturnUnit()
                             .SelectMany(_ => ShowEntry(willyMiddleRight, Willy_D, "TID_fenix_tutorial_another_chance"))
                             .Do(_ => ShowSpotlight(anotherChanceModal.GetContinueButtonSpotlight()))
                             .Do(_ => ShowArrow(arrowRotatedLeft, anotherChanceModal.GetContinueButtonSpotlight()))
                             .Do(_ => ShowButton(anotherChanceModal.GetContinueButton()))
                             .SelectMany(_ => OnClickButton())
                             .SelectMany(_ => ShowExit(willyMiddleRight))
                             .Do(_ => DoRealClick(anotherChanceModal.GetContinueButton())); // end another chance
        }

        /// <summary>
        /// Checks the four ordinals in order and returns the matching answer's spotlight object, or
        /// null when none match.
        /// </summary>
        private GameObject GetAnswerSpotlight(AnswerOrdinal correctAnswer)
        {
            if ( correctAnswer.Equals(AnswerOrdinal.First) )  return questionView.GetFirstAnswerSpotlight();
            if ( correctAnswer.Equals(AnswerOrdinal.Second) ) return questionView.GetSecondAnswerSpotlight();
            if ( correctAnswer.Equals(AnswerOrdinal.Third) )  return questionView.GetThirdAnswerSpotlight();
            if ( correctAnswer.Equals(AnswerOrdinal.Fourth) ) return questionView.GetFourthAnswerSpotlight();

            return null;
        }
        
        /// <summary>
        /// Positioned and sized before activation, so it never appears at its previous spot.
        /// </summary>
        private void ShowSpotlight(GameObject go)
        {
            SetPosition(spotlight.gameObject, go.gameObject); 
            SetSize(spotlight.gameObject, go.gameObject);
            
            spotlight.gameObject.SetActive(true);
        }

        /// <summary>
        /// Called at every step entry so nothing from the previous step stays visible. It does not
        /// touch the proxy button or the overlay itself.
        /// </summary>
        private void HideAll()
        {
            spotlight.gameObject.SetActive(false);
            
            willyMiddleLeft.HideAll();
            willyMiddleRight.HideAll();
            willyBottomLeft.HideAll();
            willyBottomRight.HideAll();
            
            arrowHorizontalLeft.Hide();
            arrowHorizontalRight.Hide();
            arrowRotatedLeft.Hide();
            arrowRotatedRight.Hide();
        }

        /// <summary>
        /// First makes the observable emit once and complete, so later proxy clicks don't advance
        /// the chain again.
        /// </summary>
        private IObservable<Unit> OnClickButton()
        {
            return button.OnClickAsObservable()
                         .First();
        }

        /// <summary>
        /// Either button ends the wait; First takes whichever fires first and drops both
        /// subscriptions.
        /// </summary>
        private IObservable<Unit> OnScreenTap()
        {
            return Observable.Merge(screen.OnClickAsObservable(), button.OnClickAsObservable())
                             .First();
        }

        /// <summary>
        /// The work sits inside Do, so the hiding and overlay activation happen on subscription
        /// rather than when this method is called.
        /// </summary>
        private IObservable<Unit> ShowEntry()
        {
            return Observable.ReturnUnit()
                             .Do(_ =>
                             {
                                HideAll();
                                ShowOverlay(); 
                             } );
        }
        
        /// <summary>
        /// Counterpart of the parameterless ShowEntry: no animation to wait on, so the overlay
        /// hides as soon as it is subscribed.
        /// </summary>
        private IObservable<Unit> ShowExit()
        {
            return Observable.ReturnUnit()
                             .Do(_ => HideOverlay() );
        }
        
        /// <summary>
        /// Runs HideAll and ShowOverlay when called; the steps call it inside SelectMany lambdas,
        /// so this still happens in chain order.
        /// </summary>
        private IObservable<Unit> ShowEntry(Willy willy, int imageIndex, string key, int offset = 0)
        {
            HideAll();
            ShowOverlay();

            return willy.Show(imageIndex, key, offset);
        }
        
        /// <summary>
        /// The overlay hides only after the hide animation emits.
        /// </summary>
        private IObservable<Unit> ShowExit(Willy willy)
        {
            return willy.Hide()
                        .Do(_ => HideOverlay() );
        }

        private void ShowArrow(Arrow arrow, GameObject button)
        {
            SetPosition(arrow.GetGameObject(), button.gameObject);
            arrow.Show();
        }

        private void ShowButton(Button realButton)
        {
            SetPosition(button.gameObject, realButton.gameObject);
            SetSize(button.gameObject, realButton.gameObject);
            
            button.gameObject.SetActive(true);
        }

        /// <summary>
        /// Copies world x and y while keeping the moved object's own z. For example, from at
        /// (0,0,5) and to at (120,40,0) gives (120,40,5).
        /// </summary>
        private void SetPosition(GameObject from, GameObject to)
        {
            var fromPosition = from.GetComponent<Transform>().position;
            var toPosition = to.GetComponent<Transform>().position;
            
            from.GetComponent<Transform>().position = new Vector3(toPosition.x, toPosition.y, fromPosition.z);
        }

        /// <summary>
        /// Assigns the target's rect size to sizeDelta, which equals the object's actual size only
        /// when its anchors meet at a single point.
        /// </summary>
        private void SetSize(GameObject from, GameObject to)
        {
            var toRect = to.GetComponent<RectTransform>().rect;
            from.GetComponent<RectTransform>().sizeDelta = new Vector2(toRect.width, toRect.height);
        }

        /// <summary>
        /// A non-interactable target is skipped without error, and the chain still completes.
        /// </summary>
        private void DoRealClick(Button realButton)
        {
            if (realButton.interactable)
                realButton.onClick.Invoke();
        }
        
        /// <summary>
        /// The overlay starts hidden, and ShowOverlay reactivates it when a step begins.
        /// </summary>
        private void Awake()
        {
            HideOverlay();
        }
        
        private void ShowOverlay()
        {
            gameObject.SetActive(true);
        }
        
        /// <summary>
        /// Public so other code can dismiss the overlay; deactivating this GameObject also hides
        /// all its child visuals.
        /// </summary>
        public void HideOverlay()
        {
            gameObject.SetActive(false);
        }
        
        /// <summary>
        /// One character placement: an animator to slide in and out, alternative images, and a
        /// speech label.
        /// </summary>
        [System.Serializable]
        class Willy
        {
            [SerializeField] private Animator animator;
            [SerializeField] private List<Image> images;
            [SerializeField] private TextMeshProUGUI speech;

            private Translator translator;
            /// <summary>
            /// Captured in SetUp so each Show sets an absolute offset from it, and offsets never
            /// add up across steps.
            /// </summary>
            private Vector3 initialPosition;

            public void SetUp(Translator translator)
            {
                this.translator = translator;
                this.initialPosition = animator.gameObject.GetComponent<RectTransform>().localPosition;
            }

            /// <summary>
            /// The position is set as soon as Show is called. The text, image and animator
            /// activation wait for subscription, and the result emits when the show trigger's wait
            /// completes.
            /// </summary>
            public IObservable<Unit> Show(int imageIndex, string key, int offset)
            {
                SetPosition(offset);
                
                return Observable.ReturnUnit()
                                 .Do(_ =>
                                 {
                                     speech.text = translator.Translate(key);
                                     
                                     // Hide leaves the image active; HideAll, which every entry
                                     // calls first, clears them so only the requested image shows.
                                     images[imageIndex].gameObject.SetActive(true);
                                     animator.gameObject.SetActive(true);
                                 })
                                 .SelectMany(_ => animator.SetTriggerAndWaitCompletition("show", 1f));
            }

            private void SetPosition(int offset)
            {
                animator.gameObject.GetComponent<RectTransform>().localPosition = initialPosition + new Vector3(0, offset);
            }

            /// <summary>
            /// The animator object is deactivated only after the hide trigger's wait completes, so
            /// the exit animation can play.
            /// </summary>
            public IObservable<Unit> Hide()
            {
                return Observable.ReturnUnit()
                                 .SelectMany(_ => animator.SetTriggerAndWaitCompletition("hide", 1f))
                                 .Do(_ => animator.gameObject.SetActive(false));
            }

            /// <summary>
            /// Deactivates every image and the animator object immediately, with no animation.
            /// </summary>
            public void HideAll()
            {
                images.ForEach(image => image.gameObject.SetActive(false));
                animator.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Thin wrapper exposing an arrow's GameObject for positioning and toggling.
        /// </summary>
        [System.Serializable]
        class Arrow
        {
            [SerializeField] private Animator animator;

            public void Show()
            {
                animator.gameObject.SetActive(true);
            }

            public void Hide()
            {
                animator.gameObject.SetActive(false);
            }

            public GameObject GetGameObject()
            {
                return animator.gameObject;
            }
        }
    }
}
