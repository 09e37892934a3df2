/*
 * Language picker that keeps the chosen language on the first button and the rest below it. It
 * expands or collapses its list by animating a LayoutElement's preferred size. Setup stores the
 * translator and indexes the serialized languages by code, so it has to run before SelectLanguage
 * looks them up and translates their names. Every selection rewires all filled buttons, collapses
 * the list and raises OnLanguageSelected with the code actually applied.
 */
using System;
using System.Linq;
using Garvotor.Collections;
using Garvotor.Fenix.ClassicMode.Presentation;
using Garvotor.Localization;
using Garvotor.Translation;
using Garvotor.Utilities;
using Garvotor.Utilities.Rx;
using Functional.Maybe;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Garvotor.Fenix.ClassicMode.UnityDelivery.Widgets
{
    public class UnityLanguageSelectionWidget : MonoBehaviour, LanguageSelectionWidget
    {
        [Serializable]
        private class Language
        {
            public string code;
            public Sprite flag;
            public string tid;
        }

        [Serializable]
        private class LanguageButton
        {
            public Button button;
            public Image flag;
            public TextMeshProUGUI language;
        }

        /// <summary>
        /// Each entry's tid is passed to the translator to get the label shown on its button.
        /// </summary>
        [SerializeField] private Language[] languages;
        /// <summary>
        /// Needs at least as many entries as languages, since SelectLanguage fills one button per
        /// language.
        /// </summary>
        [SerializeField] private LanguageButton[] buttons;
        [SerializeField] private LayoutElement itemHolder;
        [SerializeField] private Button expandButton;
        [SerializeField] private Button collapseButton;
        [SerializeField] private Vector2 minSize;
        [SerializeField] private Vector2 maxSize;

        /// <summary>
        /// Holds the running size tween, so a new expand, collapse or forced size cancels it first.
        /// </summary>
        private readonly Disposer animationSubscription = new Disposer();
        private readonly Map<string, Language> languagesByCode = Map.Of<string, Language>();
        private Translator translator;

        void Awake()
        {
            expandButton.onClick.AddListener(() => Expand());
            collapseButton.onClick.AddListener(() => Collapse());
        }

        void OnEnable()
        {
            // Every activation snaps to the collapsed size without animating, cancelling any tween
            // left running.
            Collapse(true);
        }

        public event Action<string> OnLanguageSelected;

        public virtual void Setup(Translator theTranslator)
        {
            translator = theTranslator;
            foreach (var theLanguage in languages)
            {
                languagesByCode.Put(theLanguage.code, theLanguage);
            }
        }

        private void Expand()
        {
            MoveToSize(maxSize);
            expandButton.gameObject.SetActive(false);
            collapseButton.gameObject.SetActive(true);
        }

        private void Collapse(bool instantaneous = false)
        {
            if (instantaneous)
                ForceSize(minSize);
            else
                MoveToSize(minSize);
            expandButton.gameObject.SetActive(true);
            collapseButton.gameObject.SetActive(false);
        }

        public virtual void SelectLanguage(string selectedCode)
        {
            // An unknown code is replaced by the fallback, and it is that code, not the argument,
            // that is shown and reported.
            var sanitizedCode = GetFallbackLanguageWhenSelectedNotAvailable(selectedCode);

            SetLanguageToButton(sanitizedCode, 0);
            // Button 0 already holds the selection, so the other languages fill buttons 1 onward
            // in their serialized order, skipping the selected one. For example, with languages
            // en, es, pt and es selected, the buttons read es, en, pt.
            var buttonIndex = 1;
            foreach (var theLanguage in languages)
            {
                if (theLanguage.code == sanitizedCode)
                {
                    continue;
                }

                SetLanguageToButton(theLanguage.code, buttonIndex);
                buttonIndex++;
            }

            Collapse();
            OnLanguageSelected(sanitizedCode);
        }

        private string GetFallbackLanguageWhenSelectedNotAvailable(string selectedCode)
        {
            var languageCodeToSet = selectedCode;
            // Falls back to the first key the map yields when the selected code has no entry.
            var fallbackLanguageCode = languagesByCode.Keys.First();
            languagesByCode.Get(selectedCode).DoWhenAbsent(() => { languageCodeToSet = fallbackLanguageCode; });
            return languageCodeToSet;
        }

        private void SetLanguageToButton(string languageCode, int buttonIndex)
        {
            buttons[buttonIndex].flag.sprite = languagesByCode[languageCode].flag;
            buttons[buttonIndex].language.text = translator.Translate(languagesByCode[languageCode].tid);
            // Old listeners are removed so a button reused for another language doesn't also
            // select the previous one; the lambda captures this call's code.
            buttons[buttonIndex].button.onClick.RemoveAllListeners();
            buttons[buttonIndex].button.onClick.AddListener(() => SelectLanguage(languageCode));
        }

        private void ForceSize(Vector2 size)
        {
            animationSubscription.Dispose();
            SetSize(size);
        }

        private void SetSize(Vector2 size)
        {
            itemHolder.preferredWidth = size.x;
            itemHolder.preferredHeight = size.y;
        }

        private void MoveToSize(Vector2 size)
        {
            animationSubscription.Dispose();
            // Tweens from the current preferred size to the target over 0.3 s. The Vector2 values
            // are widened to Vector3 for the tween and narrowed back when passed to SetSize.
            var subscription = RxTween.Make((Vector3) new Vector2(itemHolder.preferredWidth, itemHolder.preferredHeight),
                    (Vector3) size, 0.3f, Easings.SineOut)
                .Subscribe(v => SetSize(v));
            animationSubscription.Add(subscription);
        }
    }
}
