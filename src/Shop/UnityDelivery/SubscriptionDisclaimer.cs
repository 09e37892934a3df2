/*
 * Switches a subscription disclaimer between an Android layout and an iOS layout that is either
 * truncated or expanded. Awake always starts in the Android layout. The iOS toggle shows either
 * the truncated text with a cover image, or the full text with the terms and privacy buttons. It
 * also rewires the show-all button so each click flips between the two. Both paths force an
 * immediate layout rebuild so the vertical layout resizes in the same frame.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace Garvotor.Fenix.Shop.UnityDelivery
{
    public class SubscriptionDisclaimer : MonoBehaviour
    {
        [SerializeField]
        private VerticalLayoutGroup layoutGroup;
        [SerializeField]
        private Button showAllDisclaimerButton;
        [SerializeField]
        private TextMeshProUGUI androidDisclaimer;
        [SerializeField]
        private TextMeshProUGUI iOSDisclaimerTruncatedText;
        [SerializeField]
        private TextMeshProUGUI iOSDisclaimerText;
        [SerializeField]
        private Button termsAndConditionsButton;
        [SerializeField]
        private Button privacyPolicyButton;
        [SerializeField]
        private Image coverBottomImage;
        [SerializeField]
        private LayoutElement elementToExpand;

        private void Awake()
        {
            ShowForAndroid();
        }

        private void ToggleCompleteDisclaimerForIos(bool isActive)
        {
            // Clearing old listeners before adding the new one keeps exactly one handler. For
            // example, a call with false makes the next click pass true, and that call makes the
            // following click pass false again.
            showAllDisclaimerButton.onClick.RemoveAllListeners();
            showAllDisclaimerButton.onClick.AddListener(() =>
            {
                ToggleCompleteDisclaimerForIos(!isActive);
            });
            androidDisclaimer.gameObject.SetActive(false);
            iOSDisclaimerTruncatedText.gameObject.SetActive(!isActive);
            coverBottomImage.gameObject.SetActive(!isActive);

            termsAndConditionsButton.gameObject.SetActive(isActive);
            privacyPolicyButton.gameObject.SetActive(isActive);
            iOSDisclaimerText.gameObject.SetActive(isActive);

            LayoutRebuilder.ForceRebuildLayoutImmediate(layoutGroup.GetComponent<RectTransform>());
        }

        private void ShowForAndroid()
        {
            androidDisclaimer.gameObject.SetActive(true);
            termsAndConditionsButton.gameObject.SetActive(false);
            privacyPolicyButton.gameObject.SetActive(false);
            iOSDisclaimerTruncatedText.gameObject.SetActive(false);
            coverBottomImage.gameObject.SetActive(false);
            iOSDisclaimerText.gameObject.SetActive(false);

            LayoutRebuilder.ForceRebuildLayoutImmediate(layoutGroup.GetComponent<RectTransform>());
        }
    }
}
