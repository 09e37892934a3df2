/*
 * Computes the cost of the next another-chance offer by multiplying the classic-mode unit cost
 * from app settings by the count held in the uses repository, and returns both numbers together;
 * for example, a cost of 50 with a count of 3 gives a price of 150, and a count of 0 gives 0.
 */
using Garvotor.Fenix.AnotherChance.Core.Domain;
using Garvotor.Fenix.AppSettings.Core.Domain.Services;
using Garvotor.Fenix.Shared.Core;

namespace Garvotor.Fenix.AnotherChance.Core.Actions
{
    public class GetAnotherChancePrice
    {
        private readonly AnotherChanceUsesRepository anotherChanceUsesRepository;
        private readonly AppSettingsService appSettingsService;

        protected GetAnotherChancePrice()
        {
        }

        public GetAnotherChancePrice(AnotherChanceUsesRepository anotherChanceUsesRepository,
            AppSettingsService appSettingsService)
        {
            this.anotherChanceUsesRepository = anotherChanceUsesRepository;
            this.appSettingsService = appSettingsService;
        }

        public virtual AnotherChancePrice Execute()
        {
            var timesUsed = anotherChanceUsesRepository.Get();
            var price = appSettingsService.Get().ClassicMode.AnotherChanceConfig.Cost * timesUsed;

            return new AnotherChancePrice(price, timesUsed);
        }
    }
}
