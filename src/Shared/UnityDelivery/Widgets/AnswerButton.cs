/*
 * Wraps one answer's button, label, background and Animator. SetInteractable switches the Button
 * component itself on or off, and DoClick checks that same flag, so programmatic clicks obey it.
 * Re-enabling plays the "idle" trigger to reset the look, and Bomb plays "bomb".
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Garvotor.Fenix.Shared.UnityDelivery.Widgets
{
    [Serializable]
    [RequireComponent(typeof(Animator))]
    public class AnswerButton : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI label;
        [SerializeField] private Button button;
        [SerializeField] private Image background;

        public void SetInteractable(bool active)
        {
            button.enabled = active;
            if(active)
                GetComponent<Animator>().SetTrigger("idle");
        }

        public void SetText(string text)
        {
            label.text = text;
        }

        public void SetBackgroundColor(Color color)
        {
            background.color = color;
        }

        public void SetLabelColor(Color color)
        {
            label.color = color;
        }
        
        public void Bomb()
        {
            GetComponent<Animator>().SetTrigger("bomb");
        }

        public void AddClickListener(UnityAction callback)
        {
            button.onClick.AddListener(callback);
        }

        public void DoClick()
        {
            if (button.enabled)
                button.onClick.Invoke();
        }
    }
}
