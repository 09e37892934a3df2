/*
 * Shows how many crown slots are filled by playing one of four animator triggers, chosen by the
 * charge.
 */
using Garvotor.Fenix.Utils;
using System.Collections;
using UniRx;
using UnityEngine;

namespace Garvotor.Fenix.ClassicMode.UnityDelivery.Widgets
{
    public class CrownBar : MonoBehaviour
    {
        [SerializeField] private Animator crownIconAnimator = null;


        public IObservable<Unit> SetFill(int charge)
        {
            ArrayList chargeToLayer = new ArrayList();
            chargeToLayer.Add("showEmpty");
            chargeToLayer.Add("showFirst");
            chargeToLayer.Add("showSecond");
            chargeToLayer.Add("showThird");

            // The charge indexes the list directly, so only 0 to 3 are valid and any other value
            // throws. For example, a charge of 2 selects showSecond.
            var animationName = chargeToLayer[charge].ToString();

            crownIconAnimator.SetTrigger(animationName);

            return crownIconAnimator.SetTriggerAndWaitCompletition(animationName, 1);
        }
    }
}
