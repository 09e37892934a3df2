/*
 * Streaks-mode button that publishes clicks as a Unit stream and switches between a playable
 * button and a locked variant that shows a message and a tooltip.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using TMPro;

namespace Garvotor.Fenix.Home.UnityDelivery.Widgets
{
    public class StreaksButtonWidget : MonoBehaviour
    {
        [SerializeField] private Button button;
        [SerializeField] private Button featureLockedButton;
        [SerializeField] private TextMeshProUGUI featureLockedText;
        [SerializeField] private TextMeshProUGUI featureLockedTooltipText;

        /// <summary>
        /// Public subject; subscribers receive one Unit for each click on the playable button.
        /// </summary>
        public ISubject<Unit> OnClick = new Subject<Unit>();

        private void Awake()
        {
            button.onClick.AddListener(() => OnClick.OnNext(Unit.Default));
        }

        public void Show(bool featureEnabled, string message, string tooltip)
        {
            gameObject.SetActive(true);
            // Exactly one of the two buttons is active; both texts are set even when the feature
            // is enabled.
            button.gameObject.SetActive(featureEnabled);
            featureLockedButton.gameObject.SetActive(!featureEnabled);

            featureLockedText.text = message;
            featureLockedTooltipText.text = tooltip;
        }
    }
}
