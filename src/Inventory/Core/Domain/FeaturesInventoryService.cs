/*
 * Answers feature-flag queries from the feature map last stored in InventoryService, and takes the
 * unlock level of main features from app settings. Consumable checks map a currency to its feature
 * key, and main-feature checks map an enum value to its name. Both read the flags afresh on each
 * call, so results follow the most recent inventory sync.
 */
using System;
using System.Linq;
using Garvotor.Fenix.AppSettings.Core.Domain.Services;
using Garvotor.Fenix.Inventory.Core.Actions;
using Garvotor.Fenix.Inventory.Core.Actions.Messages;
using Garvotor.Fenix.PowerUps;
using Garvotor.Fenix.PowerUps.Infraestructure.Request;
using Functional.Maybe;

namespace Garvotor.Fenix.Inventory.Core.Domain
{
    public class FeaturesInventoryService : FeaturesService
    {
        private readonly AppSettingsService appSettingsService;
        private readonly Func<Actions.Messages.Features> features;
        private readonly ConsumableMapper consumableMapper;

        /// <summary>
        /// Each instance gets its own mapper; the public constructor chains here through this().
        /// </summary>
        private FeaturesInventoryService()
        {
            consumableMapper = new ConsumableMapper();
        }

        public FeaturesInventoryService(InventoryService inventoryService, AppSettingsService appSettingsService) : this()
        {
            this.appSettingsService = appSettingsService;
            // Holds the getter rather than a value, so each query reads the features currently
            // stored, not a copy taken at construction.
            this.features = inventoryService.GetFeatures;
        }


        public virtual bool IsBombEnabled()
        {
            return IsConsumableFeatureEnabled(Currency.Bombs);
        }

        public virtual bool IsDoubleGuessEnabled()
        {
            return IsConsumableFeatureEnabled(Currency.DoubleGuesses);
        }

        public virtual bool IsSkipQuestionEnabled()
        {
            return IsConsumableFeatureEnabled(Currency.Skips);
        }

        public virtual bool IsExtraTimeEnabled()
        {
            return IsConsumableFeatureEnabled(Currency.ExtraTimes);
        }

        public virtual MainFeature MissionFeature()
        {
            return MainFeature(MainFeatures.Missions);
        }

        public virtual MainFeature StreakModeFeature()
        {
            return MainFeature(MainFeatures.StreaksMode);
        }

        private MainFeature MainFeature(MainFeatures mainFeature)
        {
            var featureName = MainFeaturesMapper.MapToValue(mainFeature);
            // First throws InvalidOperationException when settings hold no main-feature entry with
            // this name.
            var enableAtLevel = appSettingsService.Get().FeaturesConfig.Main.First(feature => feature.Name == featureName)
                .EnableAtLevel;
            return new MainFeature(IsMainFeatureEnabled(featureName), enableAtLevel);
        }

        private bool IsConsumableFeatureEnabled(Currency currency)
        {
            // A currency with no entry counts as DISABLED. The check is a substring match, so
            // ENABLED gives true and DISABLED gives false.
            return features().ToMaybe().OrElse(new Actions.Messages.Features(null, null)).Consumables.Get(consumableMapper.MapToKey(currency)).OrElse("DISABLED").Contains("ENABLED");
        }

        private bool IsMainFeatureEnabled(string name)
        {
            var features = this.features().ToMaybe().OrElse(new Actions.Messages.Features(null, null));
            return features.Main.Get(name).OrElse("DISABLED").Contains("ENABLED");
        }
    }
}
