/*
 * Implements an on/off switch whose value is stored only in the Animator's "SliderOn" bool, so the
 * value and the animation cannot disagree. Each button click flips that bool and raises OnToggle
 * with the new value. SetValue changes it without raising the event.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Garvotor.Fenix.Shared.UnityDelivery.Widgets
{
    [RequireComponent(typeof(Animator), typeof(Button))]
    public class AnimatedToggle : MonoBehaviour
    {
        private const string Key = "SliderOn";

        public event Action<bool> OnToggle;

        private void Awake()
        {
            GetComponent<Button>().onClick.AddListener(() =>
            {
                Toggle();
                OnToggle(GetValue());
            });
        }

        public bool GetValue()
        {
            return GetComponent<Animator>().GetBool(Key);
        }

        public void SetValue(bool value)
        {
            GetComponent<Animator>().SetBool(Key, value);
        }

        private void Toggle()
        {
            SetValue(!GetValue());
        }
    }
}
