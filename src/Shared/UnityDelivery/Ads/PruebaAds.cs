/*
 * Each isActive call decrements a counter starting at five; it returns true four times, then
 * false, logging each result.
 */
using UnityEngine;

namespace Garvotor.Fenix.Shared.UnityDelivery.Ads {
    class PruebaAds {

        private int cantInterstitials = 5;

        public PruebaAds()
        {
        }

        public bool isActive() {
            cantInterstitials--;
            bool result = cantInterstitials > 0;
            Debug.Log((result?string.Empty:"No ") + "ads");
            return result;
        }
    }
}
