/*
 * Configuration objects for app settings. AppSettings groups the initial bundle, classic and
 * streaks mode settings, the life refill cost, user progress, the minishop and feature unlocks.
 * Each holder is assigned once in its constructor through private setters. Only
 * MinishopItemConfig, and the lists and dictionaries held inside the others, stay mutable after
 * construction.
 */
using System.Collections.Generic;
using Garvotor.Fenix.Inventory.Core.Domain;
using Garvotor.Fenix.PowerUps;
using Newtonsoft.Json;

namespace Garvotor.Fenix.AppSettings.Core.Domain
{
    public class AppSettings
    {
        public AppSettings(InitialBundle initialBundle, ClassicModeConfig classicMode, StreaksModeConfig streaksMode, PayToRefillLivesConfig payToRefillLives, UserProgressConfig userProgressConfig, MinishopConfig minishopConfig, FeaturesConfig featuresConfig)
        {
            InitialBundle = initialBundle;
            ClassicMode = classicMode;
            StreaksMode = streaksMode;
            PayToRefillLives = payToRefillLives;
            UserProgressConfig = userProgressConfig;
            MinishopConfig = minishopConfig;
            FeaturesConfig = featuresConfig;
        }

        public InitialBundle InitialBundle { get; private set; }
        
        /// <summary>
        /// ClassicMode.AnotherChanceConfig.Cost is the per-use unit that GetAnotherChancePrice
        /// multiplies by the use count.
        /// </summary>
        public ClassicModeConfig ClassicMode { get; private set; }

        public StreaksModeConfig StreaksMode { get; private set; }
        
        public PayToRefillLivesConfig PayToRefillLives { get; private set; }
        
        public UserProgressConfig UserProgressConfig { get; private set; }
        
        public MinishopConfig MinishopConfig { get; private set; }
        public FeaturesConfig FeaturesConfig { get; private set; }
    }

    public class InitialBundle
    {
        public InitialBundle(int gold)
        {
            Gold = gold;
        }

        public int Gold { get; private set; }
    }
    
    /// <summary>
    /// Used by both ClassicModeConfig and StreaksModeConfig; the shown price computation reads only
    /// the classic-mode instance.
    /// </summary>
    public class AnotherChanceConfig
    {
        public AnotherChanceConfig(int cost)
        {
            Cost = cost;
        }

        public int Cost { get; private set; }
    }

    /// <summary>
    /// Maps each PowerUp to an integer; the dictionary is exposed as passed in, so its entries
    /// remain editable.
    /// </summary>
    public class PowerUpsConfig
    {
        public PowerUpsConfig(Dictionary<PowerUp, int> items)
        {
            this.items = items;
        }

        public Dictionary<PowerUp, int> items { get; private set; }
    }

    public class PayToRefillLivesConfig
    {
        public int Cost { get; private set; }

        public PayToRefillLivesConfig(int cost)
        {
            Cost = cost;
        }
    }
    
    /// <summary>
    /// Keyed by Currency, so each currency has at most one minishop item.
    /// </summary>
    public class MinishopConfig
    {
        public Dictionary<Currency, MinishopItemConfig> Items { get; private set; }

        public MinishopConfig(Dictionary<Currency, MinishopItemConfig> items)
        {
            Items = items;
        }
    }

    /// <summary>
    /// Public fields and no constructor, so values are assigned after construction; Amount and Cost
    /// stay 0 if never set.
    /// </summary>
    public class MinishopItemConfig
    {
        public int Amount;
        public int Cost;
        public Currency CostCurrency;
    }
    
    public class FeaturesConfig
    {
        public List<ConsumableFeatureConfig> Consumables { get; private set; }
        public List<MainFeatureConfig> Main { get; private set; }

        public FeaturesConfig(List<ConsumableFeatureConfig> consumables, List<MainFeatureConfig> main)
        {
            Consumables = consumables;
            Main = main;
        }
        
        /// <summary>
        /// Yields empty lists, so code that iterates Consumables or Main on an instance built this
        /// way does not meet null.
        /// </summary>
        public FeaturesConfig()
        {
            Consumables = new List<ConsumableFeatureConfig>();
            Main = new List<MainFeatureConfig>();
        }
    }
    
    public class ConsumableFeatureConfig
    {
        public string Consumable { get; private set; }
        public int EnableAtLevel { get; private set; }

        public ConsumableFeatureConfig(string consumable, int enableAtLevel)
        {
            Consumable = consumable;
            EnableAtLevel = enableAtLevel;
        }
    }

    public class MainFeatureConfig
    {
        public string Name { get; private set; }
        public int EnableAtLevel { get; private set; }

        public MainFeatureConfig(string name, int enableAtLevel)
        {
            Name = name;
            EnableAtLevel = enableAtLevel;
        }
    }
    
    /// <summary>
    /// Classic mode settings: the reward amounts, the another-chance unit cost and the power-up
    /// settings.
    /// </summary>
    public class ClassicModeConfig
    {
        public RewardsConfig RewardsConfig { get; private set; }
        public AnotherChanceConfig AnotherChanceConfig { get; private set; }
        public PowerUpsConfig PowerUpsConfig { get; private set; }

        public ClassicModeConfig(RewardsConfig rewardsConfig, AnotherChanceConfig anotherChanceConfig, PowerUpsConfig powerUpsConfig)
        {
            RewardsConfig = rewardsConfig;
            AnotherChanceConfig = anotherChanceConfig;
            PowerUpsConfig = powerUpsConfig;
        }
    }

    public class RewardsConfig
    {
        public int GoldWhenWonGame { get; private set; }

        public RewardsConfig(int goldWhenWonGame)
        {
            GoldWhenWonGame = goldWhenWonGame;
        }
    }
}
