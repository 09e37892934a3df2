/*
 * Progress bar for one task. SetProgress writes "current/total" as text and sets the slider's
 * maximum to total and its value to current, so 3 and 5 give the text 3/5 and slider value 3 with
 * maximum 5. Show and Hide toggle the whole object.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Garvotor.Fenix.Missions.UnityDelivery.Views
{
    public class ProgressContainer : MonoBehaviour
    {
        #pragma warning disable 649
        [SerializeField] private Slider progressSlider;
        [SerializeField] private TMPro.TextMeshProUGUI progressText;
        #pragma warning restore 649


        public void Hide()
        {
            gameObject.SetActive(false);
        }

        public void Show()
        {
            gameObject.SetActive(true);
        }

        public void SetProgress(int current, int total)
        {
            progressText.text = string.Format("{0}/{1}", current, total);
            progressSlider.maxValue = total;
            progressSlider.value = current;
        }
    }
}
