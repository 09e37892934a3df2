/*
 * Shows or hides its GameObject once, in Start, by comparing the screen's width-to-height ratio
 * with a configured width/height. The chosen AspectAction picks the direction, and later screen
 * changes are not checked again.
 */
using UnityEngine;

namespace Garvotor.Fenix.Shared.UnityDelivery
{
    public class OnAspectRatio : MonoBehaviour
    {
        [SerializeField] private int width;
        [SerializeField] private int height;
        [SerializeField] private AspectAction action;

        private void Start()
        {
            if (action.Equals(AspectAction.HideOnMoreWide))
            {
                HideOnMoreWide();
            }

            if (action.Equals(AspectAction.ShowOnMoreWide))
            {
                ShowOnMoreWide();
            }

            if (action.Equals(AspectAction.HideOnMoreTall))
            {
                HideOnMoreTall();
            }

            if (action.Equals(AspectAction.ShowOnMoreTall))
            {
                ShowOnMoreTall();
            }
        }

        private void ShowOnMoreTall()
        {
            SetActive(HasLowerAspect());
        }

        private void HideOnMoreTall()
        {
            SetActive(!HasLowerAspect());
        }

        private void ShowOnMoreWide()
        {
            SetActive(HasGreaterAspect());
        }

        private void HideOnMoreWide()
        {
            SetActive(!HasGreaterAspect());
        }

        private void SetActive(bool active)
        {
            gameObject.SetActive(active);
        }

        /// <summary>
        /// Both comparisons include equality, so a screen exactly at the configured ratio counts as
        /// both wider and taller. Example: a configured 9:16 gives 0.5625, and a 1125x2436 screen
        /// gives about 0.462, so HasLowerAspect is true and ShowOnMoreTall keeps the object active.
        /// </summary>
        private bool HasGreaterAspect()
        {
            return GetActualAspectRatio() >= GetSettedAspectRatio();
        }

        private bool HasLowerAspect()
        {
            return GetActualAspectRatio() <= GetSettedAspectRatio();
        }

        private float GetActualAspectRatio()
        {
            var currentWidth = Screen.width;
            var currentHeight = Screen.height;

            return (float) currentWidth / currentHeight;
        }

        private float GetSettedAspectRatio()
        {
            // A zero height makes this float division give infinity, or NaN when width is also
            // zero; NaN makes both comparisons false.
            return (float) width / height;
        }

        public enum AspectAction
        {
            HideOnMoreWide,
            ShowOnMoreWide,
            HideOnMoreTall,
            ShowOnMoreTall
        }
    }
}
