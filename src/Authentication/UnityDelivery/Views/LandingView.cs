/*
 * Shows the landing screen with its login choices and a title image chosen for the player's
 * language. LocalizedImage pairs one language code with one image, and LandingView holds a list of
 * these pairs. On Show, it hides all of them before showing a single one. Start connects the
 * Facebook and email buttons to events and connects the terms button to an external page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Garvotor.Fenix.Authentication.Core;
using Functional.Maybe;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Serializable so the inspector can fill the list of language and image pairs.
/// </summary>
[Serializable]
public class LocalizedImage
{
    [SerializeField] private LanguageCode languageCode;
    [SerializeField] private Image titleImage;

    public bool LocalizationIs(LanguageCode aLanguageCode)
    {
        return aLanguageCode.Equals(languageCode);
    }

    public void Show()
    {
        titleImage.gameObject.SetActive(true);
    }

    public void Hide()
    {
        titleImage.gameObject.SetActive(false);
    }
}

namespace Garvotor.Fenix.Authentication.UnityDelivery.Views
{
    public class LandingView : MonoBehaviour
    {
        [SerializeField] private Button facebookLogInButton;
        [SerializeField] private Button emailLogInButton;
        [SerializeField] private Button termsAndConditionsButton;
        [SerializeField] private List<LocalizedImage> localizedTitleImages;
        public event Action OnLogInWithEmailRequested;
        public event Action OnLogInWithFacebook;

        private void Start()
        {
            facebookLogInButton.onClick.AddListener(() => { OnLogInWithFacebook(); });
            emailLogInButton.onClick.AddListener(() => { OnLogInWithEmailRequested(); });
            termsAndConditionsButton.onClick.AddListener(() =>
                Application.OpenURL("http://company.example//terms"));
        }

        /// <summary>
        /// The image is chosen in this order: the first image whose language matches, otherwise the
        /// English one, otherwise the first in the list. For a language with no entry, when an
        /// English entry exists, the English image is shown.
        /// </summary>
        public virtual void Show(LanguageCode languageToDisplay)
        {
            gameObject.SetActive(true);
            localizedTitleImages.ForEach(localizedImage => localizedImage.Hide());
            localizedTitleImages.Where(localizedImage => localizedImage.LocalizationIs(languageToDisplay))
                .FirstMaybe()
                .Do(localizedImage => localizedImage.Show())
                .DoWhenAbsent(ShowDefaultTitleImage);
        }

        private void ShowDefaultTitleImage()
        {
            localizedTitleImages.Where(localizedImage => localizedImage.LocalizationIs(LanguageCode.en))
                .FirstMaybe()
                .Do(localizedImage => localizedImage.Show())
                .DoWhenAbsent(localizedTitleImages.First().Show);
        }

        public virtual void Hide()
        {
            gameObject.SetActive(false);
        }
    }
}
