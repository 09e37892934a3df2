/*
 * Gives a UI button press feedback by shrinking it while held and tweening back on release, plus
 * an optional default click sound. A press stores the current scale. It then tweens over 0.15 s
 * with cubic ease-out, to 85% for buttons whose scaled size is at most 200 by 200 and to 95%
 * otherwise. Release cancels that tween and tweens back to the stored scale.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using Functional.Maybe;
using Garvotor.Utilities.Rx;
using Garvotor.Utilities;
using UnityEngine.EventSystems;

namespace Garvotor.Fenix.Shared.UnityDelivery
{
    public class ButtonClickFeedback : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        private const float ScaleForBigButtons = 0.95f;
        private const float ScaleForSmallButons = 0.85f;
        private const float TweenDuration = 0.15F;
        private const int SmallButtonsSize = 200;

        [SerializeField] private bool playSound = true;
        
        private Button button;
        private Vector3 idleScale;
        private bool isPressed;
        private bool isTweening;
        private IDisposable tween;
        private SoundEffectsEmmiter soundEffectsEmmiter;

        private void Start()
        {
            button = GetComponent<Button> ();
            button.ToMaybe ().Do (btn => {
                button.onClick.AddListener(PlaySound);
            });
            soundEffectsEmmiter = UnityInfrastructureFactory.SoundEffectsEmmiter();
        }

        public void OnPointerDown (PointerEventData eventData)
        {
            // Ignoring presses during the release tween keeps idleScale from being captured at a
            // half-restored scale.
            if(!IsPressable ()) return;

            idleScale = transform.localScale;
            isPressed = true;
            var toScale = GetToScale();
            Tween(transform.localScale,toScale);
        }

        Vector3 GetToScale()
        {
            // Example: a 150 by 180 button at scale 1 shrinks to 0.85; a 300 by 100 button exceeds
            // the width limit and shrinks to 0.95.
            return IsSmallButton (button) 
                ? transform.localScale * ScaleForSmallButons 
                : transform.localScale * ScaleForBigButtons;
        }

        private static bool IsSmallButton(Button button)
        {
            var rect = button.GetComponent<RectTransform>();
            // Size includes the button's own local scale but not its parents'.
            var width = rect.rect.width * rect.localScale.x;
            var height = rect.rect.height * rect.localScale.y;
            return width <= SmallButtonsSize && height <= SmallButtonsSize;
        }

        private void PlaySound()
        {
            if(!playSound) return;

            UnityInfrastructureFactory.DefaultButtonClickSound().ToMaybe()
                .Do(soundEffectsEmmiter.PlaySound)
                .DoWhenAbsent (() => {
                    Debug.LogError("Button default sound isn't loaded!");
                }
            );
        }

        public void OnPointerUp (PointerEventData eventData)
        {
            // Skips releases with no accepted press, such as one that began mid-tween.
            if (!isPressed) return;

            isPressed = false;
            // Cancelling first keeps the press tween from fighting the release tween over
            // localScale.
            StopTween ();
            Tween (transform.localScale, idleScale);
        }

        void StopTween ()
        {
            if (tween != null) {
                tween.Dispose ();
            }
        }

        bool IsPressable ()
        {
            return button != null && button.enabled && button.IsInteractable () && !isTweening;
        }

        void Tween (Vector3 initialScale, Vector3 finalScale)
        {
            tween = RxTween.Make (initialScale, finalScale, TweenDuration, Easings.CubicOut)
                .TakeWhile (_ => transform != null)
                .DoOnSubscribe (() => {
                    isTweening = true;
                })
                .Finally (() => {
                    isTweening = false;
                })
                .Subscribe (UpdateScale);
        }

        void UpdateScale (Vector3 scale)
        {
            scale.ToMaybe ().Do (newScale => {
                transform.ToMaybe ().Do (buttonTransform => {
                    buttonTransform.localScale = newScale;
                });
            });
        }
    }
}
