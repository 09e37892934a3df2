/*
 * Shows a count badge on a dock button, with one background for a seen count and another for an
 * unseen one. It turns itself on when shown and off when hidden.
 */
using TMPro;
using UnityEngine;

namespace Garvotor.Fenix.Dock.UnityDelivery
{
    public class Badge : MonoBehaviour
    {
        [SerializeField] private GameObject seenBackground;
        [SerializeField] private GameObject unseenBackground;
        [SerializeField] private TextMeshProUGUI text;

        public Badge() { }

        /// <summary>
        /// The count is written as plain text. Only one of the two backgrounds is active at a time,
        /// and the whole badge becomes visible.
        /// </summary>
        public void ShowAsUnseen(int count)
        {
            text.text = count.ToString();
            seenBackground.SetActive(false);
            unseenBackground.SetActive(true);
            gameObject.SetActive(true);
        }

        public void ShowAsSeen(int count)
        {
            text.text = count.ToString();
            seenBackground.SetActive(true);
            unseenBackground.SetActive(false);
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }
    }
}
