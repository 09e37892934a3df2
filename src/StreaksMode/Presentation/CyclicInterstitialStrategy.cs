/*
 * Shows an interstitial ad once every N calls to Advance, where N is set by Start. Start requests
 * the first ad ahead of its turn, and each ad that is shown triggers a request for the next one.
 */
using Garvotor.Fenix.Shared.UnityDelivery.Ads;
using UniRx;

namespace Garvotor.Fenix.StreaksMode.Presentation
{
    public class CyclicInterstitialStrategy
    {
        private readonly InterstitialService interstitialService;
        private int cycle;
        private int currentCounter;

        protected CyclicInterstitialStrategy()
        {}
        
        public CyclicInterstitialStrategy(InterstitialService interstitialService)
        {
            this.interstitialService = interstitialService;
        }
        
        public virtual void Start(int amountOfTimesPerCycle)
        {
            currentCounter = amountOfTimesPerCycle;
            cycle = amountOfTimesPerCycle;
            
            interstitialService.Request();
        }

        public virtual IObservable<Unit> Advance()
        {
            // With a cycle of 3, the counter goes 3, 2, 1, 0, so the third Advance shows an ad and
            // resets the counter to 3. Start must run first to set the counter.
            currentCounter--;

            if (currentCounter != 0)
            {
                return Observable.ReturnUnit();
            }
            currentCounter = cycle;

            return interstitialService.Show().Do(_ => interstitialService.Request());
        }
    }
}
