/*
 * Turns game, login, shop, ad, navigation and error occurrences into named analytics events with
 * string-keyed properties, sent through one EventTagger built from an Amplitude tagger and a
 * Fabric tagger. Almost every public method builds a Properties bag, turning enums into fixed
 * lowercase strings through static dictionaries, per-instance Maps or maps built inside helper
 * methods, and passes it to the private LogEvent. LogEvent first refreshes the tagger's user id
 * and profile-derived user properties from PlayerDetails, and only then tags the event, so each
 * event goes out with the current identity attached. A few methods bypass LogEvent and call the
 * tagger directly: RegisterNewUser, LogRevenueEvent, and the level and balance setters that only
 * write user properties. The public constructor wires the taggers and their rule set once; every
 * later call relies on that state.
 */
using Garvotor.Analytics;
using Garvotor.Analytics.Data;
using Garvotor.Analytics.TagRules;
using Garvotor.Analytics.Taggers;
using Garvotor.Collections;
using Garvotor.Fenix.Authentication.Core;
using Garvotor.Fenix.Authentication.Core.Errors;
using Garvotor.Fenix.ClassicMode.Core;
using Garvotor.Fenix.Dock.Presentation;
using Garvotor.Fenix.Inventory.Core.Actions;
using Garvotor.Fenix.Inventory.Core.Domain;
using Garvotor.Fenix.Minishop.Core.Domain;
using Garvotor.Fenix.Missions.Core;
using Garvotor.Fenix.PowerUps;
using Garvotor.Fenix.RewardRoulette.Core.Domain;
using Garvotor.Fenix.Shared.Core;
using Garvotor.Fenix.Shared.Core.Domain;
using Garvotor.Fenix.Shared.Core.Service;
using Garvotor.Fenix.Shop.Domain;
using Garvotor.Fenix.Tutorial.Presentation;
using Functional.Maybe;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Garvotor.Fenix.Shared.Infrastructure
{
    /// <summary>
    /// Event names share prefixes (gpy_, cnv_, mon_, nav_, tec_, ecn_, soc_) that group related
    /// events, so a new event should follow the prefix of the methods around it.
    /// </summary>
    public class Metrics
    {
        /// <summary>
        /// Boolean attributes are mostly sent as these lowercase strings. Some events pass a raw
        /// bool instead (success, purchase_completed, is_featured, oponent_assigned, and
        /// is_crown_question in the minishop events), so the same kind of flag can reach the
        /// taggers with different value types.
        /// </summary>
        private const string True    = "true";
        private const string False   = "false";
        /// <summary>
        /// These three event names are used both as the names logged by AdError, GenericError and
        /// TranslatorKeyNotFound and as the keys of the RejectOnly rules set up in the constructor.
        /// Renaming one changes which events its rule matches.
        /// </summary>
        private const string AdErrorKey = "error_ads";
        private const string GenericErrorKey = "generic_error";
        private const string TranslatorKeyNotFoundKey = "translator_invalid_key";
        /// <summary>
        /// Default amount for CrownsEarned when the caller gives no explicit count.
        /// </summary>
        private const int OneCrown = 1;
        /// <summary>
        /// Turned into a referral string by AttibuteNameFor; every member has an entry there, and a
        /// value with no entry makes that lookup fail.
        /// </summary>
        public enum GameAgainstFriendLocation
        {
            DashboardFriendsList,
            SocialTab,
            Rematch
        }

        /// <summary>
        /// LinkSocialAccount sends the member name lowercased, so renaming a member changes the
        /// value that gets logged.
        /// </summary>
        public enum LinkSocialAccountLocation
        {
            Landing,
            Friends,
            Dashboard,
            Settings
        }

        /// <summary>
        /// Two different maps translate this enum: GetAnotherChancePlacement sends StreaksMode as
        /// "streaks_mode", while GetPlacement, used for interstitial and video events, sends it as
        /// "streak_mode".
        /// </summary>
        public enum Placement
        {
            ClassicGame,
            Roulette,
            StreaksMode,
            BattleMode,
        }
        
        /// <summary>
        /// Read on every LogEvent call to attach the user id, profile, team, VIP status and A/B
        /// tag. Stays null when the protected constructor is used.
        /// </summary>
        readonly PlayerDetails  playerDetails;
        /// <summary>
        /// The single sink for all events and user properties. Its Rules are set once in the public
        /// constructor.
        /// </summary>
        private readonly EventTagger tagger;

        /// <summary>
        /// Looked up with the dictionary indexer, so a QuestionRate with no entry throws
        /// KeyNotFoundException instead of logging an empty rate.
        /// </summary>
        private readonly IDictionary<QuestionRate, string> rateToString = new Dictionary<QuestionRate, string>
        {
            { QuestionRate.Neutral, "continue" },
            { QuestionRate.Positive, "like" },
            { QuestionRate.Negative, "dislike" }
        };

        /// <summary>
        /// Used with the indexer in UsePowerUp, so any GameMode not listed here makes that call
        /// throw.
        /// </summary>
        private static readonly IDictionary<GameMode, string> GameModes = new Dictionary<GameMode, string>()
        {
            { GameMode.CLASSIC, "classic"},
            { GameMode.BATTLE, "battle_mode"},
            { GameMode.STREAKS, "streaks_mode"}
        };
        
        /// <summary>
        /// Only Gold and Stock are mapped. Any other SubstractedFrom value throws in
        /// GetSubstractedFrom.
        /// </summary>
        private static readonly IDictionary<SubstractedFrom, string> CurrencySource = new Dictionary<SubstractedFrom, string>
        {
            { SubstractedFrom.Gold,"gold"},
            { SubstractedFrom.Stock, "free" }
        };

        /// <summary>
        /// ShopPurchaseProduct reads this with the indexer, so a ShopLocation with no entry throws
        /// before anything is logged.
        /// </summary>
        private static readonly IDictionary<ShopLocation, string> ShopLocations =
            new Dictionary<ShopLocation, string>
            {
                {ShopLocation.ShopScreen, "shop_tab"},
                {ShopLocation.StreaksMode, "streaks_mode"},
                {ShopLocation.ClassicMode, "classic_mode"},
                {ShopLocation.BattleMode, "battle_mode"},
                {ShopLocation.MinishopClassicMode, "minishop_classic"},
                {ShopLocation.MinishopBattleMode, "minishop_battle"}
            };

        /// <summary>
        /// Gives both the "type" attribute of economy events and the prefix of balance user
        /// properties. For example, Gold gives "gold" and "gold_balance". An unmapped currency
        /// gives an empty type and the property "_balance".
        /// </summary>
        private readonly Map<Currency, string> currencyNames = Map.Of(
            Entry.Create(Currency.Bombs, "pu_bomb"),
            Entry.Create(Currency.DoubleGuesses, "pu_double_chance"),
            Entry.Create(Currency.Skips, "pu_skip"),
            Entry.Create(Currency.ExtraTimes, "pu_extra_time"),
            Entry.Create(Currency.Lives, "lives"),
            Entry.Create(Currency.Gold, "gold"),
            Entry.Create(Currency.Crowns, "crowns")
        );

        /// <summary>
        /// Only the four power-up currencies are tradable names here. Any other currency is logged
        /// with an empty "type".
        /// </summary>
        private readonly Map<Currency, string> miniShopItemsNames = Map.Of(
            Entry.Create(Currency.Bombs, "bomb"),
            Entry.Create(Currency.DoubleGuesses, "double_guess"),
            Entry.Create(Currency.Skips, "skip"),
            Entry.Create(Currency.ExtraTimes, "extra_time")
        );

        /// <summary>
        /// Supplies the "source" attribute of ecn_currency_earned. A concept not listed here falls
        /// back to an empty string.
        /// </summary>
        private readonly Map<AddCurrency.Concept, string> currencyEarnConcept = Map.Of(
            Entry.Create(AddCurrency.Concept.WonGame, "win_classic"),
            Entry.Create(AddCurrency.Concept.Missions, "missions"),
            Entry.Create(AddCurrency.Concept.InitialStock, "initial_stock"),
            Entry.Create(AddCurrency.Concept.Collection, "collections"),
            Entry.Create(AddCurrency.Concept.PaidToRefill, "pay_to_refill"),
            Entry.Create(AddCurrency.Concept.Shop, "shop"),
            Entry.Create(AddCurrency.Concept.Minishop, "minishop"),
            Entry.Create(AddCurrency.Concept.LevelUp, "level_up")
        );

        /// <summary>
        /// Leaves tagger and playerDetails null, so an instance built this way must not reach
        /// LogEvent or any direct tagger call. Most public methods are virtual and can be
        /// overridden to avoid that; the non-virtual ones, such as InterstitialShown or LogTime,
        /// cannot.
        /// </summary>
        protected Metrics(){}

        public Metrics(string amplitudeKey,PlayerDetails playerDetails)
        {
            // The Amplitude tagger is kept in a local because the rules below are scoped to it
            // specifically, not to the combined tagger.
            var amplitudeTagger = new AmplitudeTagger(amplitudeKey);
            var fabricTagger    = new FabricTagger();
            tagger = EventTagger.With(amplitudeTagger, fabricTagger);
            // Outside the dev environment, AppsFlyer is set up for all platforms through a static
            // call. Nothing from that call is kept in this instance.
            if(!ClientEnviroment.IsDev())
                AppsFlyerTagger.ForAllPlatformsWith("APPSFLYER_DEV_KEY","APP_STORE_APP_ID", "com.example.trivia");

            // Each error event name gets a RejectOnly rule bound to the Amplitude tagger alone.
            // The rule set is assigned after all rules are added, so the tagger never runs with a
            // partial set.
            var tagRules = new DefaultRuleSet();
            tagRules.AddRule(new RejectOnly(AdErrorKey), amplitudeTagger);
            tagRules.AddRule(new RejectOnly(GenericErrorKey), amplitudeTagger);
            tagRules.AddRule(new RejectOnly(TranslatorKeyNotFoundKey), amplitudeTagger);
            tagger.Rules = tagRules;
            
            this.playerDetails = playerDetails;
        }

        /// <summary>
        /// Shares CreateGame with the random-opponent path; only the opponent ("friend") and the
        /// referral from the location differ.
        /// </summary>
        public virtual void CreateGameAgainstFriend(bool defaultLanguage, int gamesActive, GameAgainstFriendLocation location)
        {
            CreateGame(defaultLanguage, gamesActive, "friend", AttibuteNameFor(location));
        }

        /// <summary>
        /// The map is rebuilt on each call. The fallback is an exception factory, not a default
        /// string, so a location with no entry ends the call with an ArgumentException instead of
        /// logging an empty referral.
        /// </summary>
        private string AttibuteNameFor(GameAgainstFriendLocation gameLocation)
        {
            var locationAttributeMap = Map.Of(
                Entry.Create(GameAgainstFriendLocation.DashboardFriendsList,"dashboard_friends_list"),
                Entry.Create(GameAgainstFriendLocation.SocialTab, "social_tab"),
                Entry.Create(GameAgainstFriendLocation.Rematch, "play_again"));

            return locationAttributeMap.Get(gameLocation).OrElse(() => new ArgumentException());
        }

        /// <summary>
        /// Random games are only reported as started from the dashboard button, so the referral is
        /// fixed.
        /// </summary>
        public virtual void CreateGameAgainstRandomFromDashboard(bool defaultLanguage, int gamesActive)
        {
            CreateGame(defaultLanguage, gamesActive, "random","dashboard_button");
        }

        /// <summary>
        /// is_classic is always "true" here. The referral defaults to an empty string when the
        /// caller gives none.
        /// </summary>
        private void CreateGame(bool defaultLanguage, int gamesActive, string opponent, string referral= "")
        {
            var gameProperties = new Properties()
            {
                {"default_language", defaultLanguage ? True : False},
                {"is_classic", True},
                {"opponent", opponent},
                {"games_active", gamesActive},
                {"referral", referral}
            };

            LogEvent("gpy_create_game", gameProperties);
        }
        
        /// <summary>
        /// The caller decides what counts as winning the third character in the first turn; the
        /// value is sent as the "3crowns" string flag.
        /// </summary>
        public virtual void TurnFinished(bool wonThirdCharacterInFirstTurn)
        {
            var turnFinishedProperties = new Properties()
            {
                {"3crowns", wonThirdCharacterInFirstTurn ? True : False}
            };
            LogEvent("gpy_turn_finished", turnFinishedProperties);
        }

        /// <summary>
        /// total_time is formatted by ToHoursAndMinutes. match_result is always "won", since this
        /// method only reports wins.
        /// </summary>
        public virtual void GameWon(TimeSpan totalDuration, int totalRoundsPlayed, int numberOfCharactersWon, bool opponentChosenRandomly)
        {
            var gameFinishedProperties = new Properties()
            {
                {"total_time", totalDuration.ToHoursAndMinutes()},
                {"total_rounds_played", totalRoundsPlayed},
                {"crowns_won", numberOfCharactersWon},
                {"match_result", "won"},
                {"opponent", opponentChosenRandomly ? "random": "friend"}
            };
            LogEvent("gpy_game_finish", gameFinishedProperties);
        }

        public virtual void ShowLanding()
        {
            LogEvent("cnv_show_landing");
        }



        /// <summary>
        /// Only records which kind of login button was pressed. It does not report whether the
        /// login succeeded.
        /// </summary>
        public virtual void LandingLogIn(bool isSocial)
        {
            var loginEventProperty = new Properties() { { "social_login", isSocial ? True : False } };
            LogEvent("cnv_click_button", loginEventProperty);
        }

        /// <summary>
        /// The property key is "social_login" but its value is the lowercased location name. For
        /// example, Settings is sent as "settings".
        /// </summary>
        public virtual void LinkSocialAccount(LinkSocialAccountLocation location)
        {
            var linkAccountEventProperty = new Properties() { { "social_login", location.ToString().ToLowerInvariant() } };
            LogEvent("cnv_social_login", linkAccountEventProperty);
        }

        public virtual void GameResigned()
        {
            LogEvent("gpy_give_up");
        }

        /// <summary>
        /// Logs the choice made in the resign-turn confirmation popup, accepted or not, as a string
        /// flag.
        /// </summary>
        public virtual void TurnResignPopup(bool accepted)
        {
            var resignPopup = new Properties()
            {
                {"confirmation", accepted ? True : False}
            };
            LogEvent("gpy_resign_turn", resignPopup);
        }

        /// <summary>
        /// media_type and game_type are fixed to "text" and "classic" whatever question is rated.
        /// The rate string comes from rateToString, so Neutral is logged as "continue".
        /// </summary>
        public virtual void QuestionRated(bool correctGuess, QuestionRate questionRate, bool isCrownQuestion)
        {
            var questionRatedMetricAttributes = new Properties()
            {
                {"is_correct", correctGuess ? True : False},
                {"rate", GetQuestionRate(questionRate)},
                { "media_type", "text"},
                { "game_type", "classic"},
                {"is_crown_question", isCrownQuestion ? True:False }
            };

            LogEvent("gpy_question_rate", questionRatedMetricAttributes);
        }

        /// <summary>
        /// Bypasses LogEvent. It sets the user id straight from the new id and tags cnv_register_ok
        /// without a properties bag and without refreshing profile user properties.
        /// </summary>
        public virtual void RegisterNewUser(long newUserId)
        {
            tagger.SetUserId(newUserId.ToString());
            tagger.TagEvent("cnv_register_ok");
        }
        
        /// <summary>
        /// The power-up name comes from a map that throws on an unknown value, and game_type comes
        /// from the GameModes indexer, which also throws. The category is lowercased from its enum
        /// name.
        /// </summary>
        public virtual void UsePowerUp(PowerUp powerUpUsed, Category category, SubstractedFrom substractedFrom, GameMode gameMode, string stepType)
        {
            var eventProperties = new Properties()
            {
                {"PU_type", AttibuteNameFor(powerUpUsed)},
                {"question_category", category.ToString().ToLower()},
                {"validation_used", GetSubstractedFrom(substractedFrom)},
                {"game_type", GameModes[gameMode]}
            };

            // A null stepType leaves is_crown_question out entirely. Any non-null value other than
            // the exact, case-sensitive "CROWN" is sent as "false".
            if (stepType != null)
            {
                eventProperties.Add("is_crown_question", stepType == "CROWN" ? True : False);
            }

            LogEvent("gpy_use_pu", eventProperties);
        }

        /// <summary>
        /// Dictionary indexer lookup, so an unmapped SubstractedFrom throws KeyNotFoundException.
        /// </summary>
        private static string GetSubstractedFrom(SubstractedFrom concept)
        {
            return CurrencySource[concept];
        }

        public virtual void NotEnoughGold()
        {
            LogEvent("gpy_out_of_gold");
        }

        /// <summary>
        /// Maps power-ups to the short names used by gpy_use_pu; for example, DoubleGuess becomes
        /// "chance". Like the location map, an unmapped value raises ArgumentException instead of
        /// falling back to a string.
        /// </summary>
        private string AttibuteNameFor(PowerUp powerUpUsed)
        {
            Map<PowerUp, string> puAttributeMap   = Map.Of<PowerUp, string>(
                Entry.Create(PowerUp.Bomb, "bomb"),
                Entry.Create(PowerUp.Skip, "skip"),
                Entry.Create(PowerUp.DoubleGuess, "chance"),
                Entry.Create(PowerUp.ExtraTime, "time")
            );

            return puAttributeMap.Get(powerUpUsed).OrElse(() => new ArgumentException());
        }

        /// <summary>
        /// Central send path for nearly every event. The steps run in a fixed order: set the user
        /// id, then the profile-derived user properties and the A/B tag, then the event. That order
        /// makes the event carry the freshest identity the tagger has.
        /// </summary>
        private void LogEvent(string eventName, Properties eventProperties = null)
        {
            // When PlayerDetails has no id yet, the tagger keeps whatever user id it had before.
            playerDetails.GetId()
                         .Do(id => tagger.SetUserId(id.ToString()));

            // Profile user properties and the ab_test_group tag are only refreshed when a profile
            // is available. has_clan and is_vip are read inside this branch, so without a profile
            // they are not updated either.
            playerDetails.GetProfile()
                .Do(profile =>
                    {
                        var properties = new Properties()
                        {
                            { "username",    profile.Username },
                            { "is_social",   profile.IsFromFacebook ? True : False },
                            { "facebook_name", profile.FacebookName },
                            { "days_since_join", profile.DaysSinceJoin },
                            { "has_clan", playerDetails.HasTeam() },
                            { "is_vip", playerDetails.IsVip()}
                        };
               
                        playerDetails.GetABTestingTag().Do(tag => tagger.SetUserProperty("ab_test_group", tag));
                        tagger.SetUserProperties(properties);
                    }
                );
            // A null bag is replaced with an empty Properties, so the tagger always receives a
            // non-null bag.
            tagger.TagEvent(eventName, eventProperties??new Properties());
        }

        /// <summary>
        /// Revenue goes through a separate tagger call with its own RevenueProperties and does not
        /// refresh user id or profile properties.
        /// </summary>
        public virtual void LogRevenueEvent(string productId, int quantity, double price)
        {
            RevenueProperties revenueProperties = RevenueProperties.With(productId, quantity, price);
            tagger.TagRevenueEvent(revenueProperties);
        }

        /// <summary>
        /// tower_level is always "(none)". The placement uses the another-chance map.
        /// </summary>
        public virtual void ShowSecondChanceModal(Placement placement)
        {
            var eventProperties = new Properties()
            {
                {"placement", GetAnotherChancePlacement(placement)},
                {"tower_level", "(none)"}
            };

            LogEvent("gpy_second_chance", eventProperties);
        }

        /// <summary>
        /// Logged as a monetization event with validation fixed to "video" and the same fixed
        /// tower_level as the modal event.
        /// </summary>
        public virtual void UseSecondChance(Placement placement)
        {
            var eventProperties = new Properties()
            {
                {"placement", GetAnotherChancePlacement(placement)},
                {"tower_level", "(none)"},
                {"validation", "video"}
            };

            LogEvent("mon_get_second_chance", eventProperties);
        }

        /// <summary>
        /// Same placement and validation as UseSecondChance but without tower_level, under its own
        /// confirmation event name.
        /// </summary>
        public virtual void UseSecondChanceConfirmation(Placement placement)
        {
            var eventProperties = new Properties()
            {
                {"placement", GetAnotherChancePlacement(placement)},
                {"validation", "video"}
            };

            LogEvent("mon_get_second_chance_confirmation", eventProperties);
        }

        /// <summary>
        /// goldCost is sent as "amount", and timesShown lets analysis count repeated displays in
        /// one session of the modal.
        /// </summary>
        public virtual void ShowAnotherChanceModal(Placement placement, int goldCost, int timesShown)
        {
            var eventProperties = new Properties()
            {
                {"placement", GetAnotherChancePlacement(placement)},
                {"amount", goldCost },
                {"times_shown", timesShown }
            };

            LogEvent("gpy_another_chance", eventProperties);
        }
        
        /// <summary>
        /// Streaks variant of the same gpy_another_chance event: placement is forced to StreaksMode
        /// and stage and streak are added, so both variants share the event name with different
        /// attribute sets.
        /// </summary>
        public virtual void ShowAnotherChanceModalStreakMode(int goldCost, int timesShown, int stage, int streak)
        {
            var eventProperties = new Properties()
            {
                {"placement", GetAnotherChancePlacement(Placement.StreaksMode)},
                {"amount", goldCost },
                {"times_shown", timesShown },
                {"stage", stage },
                {"streak", streak }
            };

            LogEvent("gpy_another_chance", eventProperties);
        }

        /// <summary>
        /// The parameter order is timesUsed, then value, which is the reverse of the modal methods'
        /// cost-then-count order. value is logged as "amount".
        /// </summary>
        public virtual void UseAnotherChance(int timesUsed, int value, Placement placement)
        {
            var eventProperties = new Properties()
            {
                {"placement", GetAnotherChancePlacement(placement)},
                {"amount", value },
                {"times_used", timesUsed }
            };

            LogEvent("mon_get_another_chance", eventProperties);
        }

        /// <summary>
        /// Streaks counterpart of UseAnotherChance under the same event name, with stage and streak
        /// attached and placement fixed to StreaksMode.
        /// </summary>
        public virtual void UseAnotherChanceFromStreaksMode(int timesUsed, int value, int stage, int streak)
        {
            var eventProperties = new Properties()
            {
                {"placement", GetAnotherChancePlacement(Placement.StreaksMode)},
                {"amount", value },
                {"times_used", timesUsed },
                {"stage", stage },
                {"streak", streak}
            };

            LogEvent("mon_get_another_chance", eventProperties);
        }

        /// <summary>
        /// Unmapped placements fall back to an empty string, not an exception. StreaksMode is
        /// spelled "streaks_mode" here.
        /// </summary>
        private static string GetAnotherChancePlacement(Placement placement)
        {
            var placementMap = Map.Of
            <Placement, string>(
                Entry.Create(Placement.ClassicGame, "classic"),
                Entry.Create(Placement.Roulette, "roulette"),
                Entry.Create(Placement.StreaksMode, "streaks_mode"),
                Entry.Create(Placement.BattleMode, "battle_mode")
            );
            return placementMap.Get(placement).OrElse(string.Empty);
        }

        /// <summary>
        /// success is sent as a raw bool. The placement is resolved through GetPlacement, not the
        /// another-chance map.
        /// </summary>
        public void InterstitialShown(Placement placement, bool success)
        {
            var eventProperties = new Properties()
            {
                {"placement", GetPlacement(placement)},
                {"success", success }
            };

            LogEvent("mon_interstitial", eventProperties);
        }

        /// <summary>
        /// The placement string is passed through unchanged, unlike the enum-based ad events.
        /// </summary>
        public void BannerShown(string placement, bool success)
        {
            var eventProperties = new Properties()
            {
                {"placement", placement},
                {"success", success }
            };

            LogEvent("mon_banner", eventProperties);
        }

        /// <summary>
        /// The three streaks-mode navigation events carry only the user context that LogEvent adds.
        /// </summary>
        public virtual void WelcomeStreaksMode()
        {
            LogEvent("gpy_str_click_button");
        }

        public virtual void StartStreaksMode()
        {
            LogEvent("gpy_str_start_game");
        }

        public virtual void LeaveStreaksMode()
        {
            LogEvent("gpy_str_close_welcome");
        }

        /// <summary>
        /// Reports the end screen of a streaks game with the streak reached, the goal and the
        /// stage.
        /// </summary>
        public virtual void EndStreaksModeGame(int streak, int goal, int stage)
        {
            var eventProperties = new Properties
            {
                {"streak", streak},
                {"stage", stage },
                {"goal", goal }
            };

            LogEvent("gpy_str_show_end", eventProperties);
        }

        /// <summary>
        /// Same attributes as EndStreaksModeGame plus reward_quantity, under the stage-completed
        /// event name.
        /// </summary>
        public virtual void CompleteStreaksModeGame(int streak, int goal, int stage, int rewardQuantity)
        {
            var eventProperties = new Properties
            {
                {"streak", streak},
                {"stage", stage },
                {"goal", goal },
                {"reward_quantity", rewardQuantity}
            };

            LogEvent("gpy_str_stage_completed", eventProperties);
        }

        /// <summary>
        /// FREE maps to "free", VIDEO to "video", and any other roulette type to "empty". skin is
        /// always "original", and spinNumber is sent as screen_number.
        /// </summary>
        public virtual void RoulettePopupShown(RouletteType rouletteType, int spinNumber)
        {
            var eventProperties = new Properties()
            {
                {"type", rouletteType == RouletteType.FREE ? "free" : (rouletteType == RouletteType.VIDEO ? "video" : "empty") },
                {"skin", "original"},
                {"screen_number", spinNumber }
            };

            LogEvent("gpy_rlt_show_popup", eventProperties);
        }

        /// <summary>
        /// Any reward type other than Gold is logged as "void". boost_factor is always 1.
        /// </summary>
        public virtual void RouletteRewardReceived(RewardType rewardType, int rewardQuantity, int spinNumber, bool isVideoRoulette)
        {
            var eventProperties = new Properties()
            {
                {"reward_type", rewardType == RewardType.Gold ? "gold" : "void" },
                {"reward_quantity", rewardQuantity },
                {"screen_number", spinNumber },
                {"validation_used", isVideoRoulette ? "video" : "free"},
                {"boost_factor", 1 }
            };

            LogEvent("gpy_rlt_get_reward", eventProperties);
        }

        /// <summary>
        /// screen_number is the string "1" here, while the other roulette events send an int spin
        /// number.
        /// </summary>
        public virtual void RouletteWasCancelled()
        {
            var eventProperty = new Properties { { "screen_number", "1" } };
            LogEvent("gpy_rlt_close_popup", eventProperty);
        }

        /// <summary>
        /// Uses the AdErrorKey name, so this event is subject to the Amplitude RejectOnly rule set
        /// in the constructor.
        /// </summary>
        public void AdError(string exceptionMessage, string stackTrace)
        {
            var eventProperties = new Properties()
            {
                { "exception_message", exceptionMessage },
                { "stacktrace", stackTrace },
            };

            LogEvent(AdErrorKey, eventProperties);
        }

        /// <summary>
        /// Uses GenericErrorKey and so falls under the same Amplitude rule as ad errors.
        /// </summary>
        public void GenericError(string cause, string message)
        {
            var eventProperties = new Properties()
            {
                {"cause", cause},
                {"message", message}
            };

            LogEvent(GenericErrorKey, eventProperties);
        }

        /// <summary>
        /// Not covered by any rule, so it goes to every tagger with the default rule handling.
        /// </summary>
        public void UnexpectedError(string message, string stackTrace)
        {
            var eventProperties = new Properties()
            {
                {"error", message},
                {"stack_trace", stackTrace}
            };

            LogEvent("tec_unexpected_error", eventProperties);
        }

        /// <summary>
        /// The response code is passed as a long, and the body is logged as received together with
        /// the message and stack trace.
        /// </summary>
        public void HttpError(long responseCode, string httpBody, string message, string stackTrace)
        {
            var eventProperties = new Properties()
            {
                {"error", message},
                {"stack_trace", stackTrace},
                {"http_code", responseCode},
                {"http_body", httpBody}
            };

            LogEvent("tec_http_error", eventProperties);
        }

        public virtual void MissionStart(long missionId)
        {
            var eventProperties = new Properties() { { "mission_id", missionId } };
            LogEvent("gpy_mis_start_mission", eventProperties);
        }

        /// <summary>
        /// The task index is 0-based and the logged position is 1-based; for example, index 2 is
        /// reported as task_position 3.
        /// </summary>
        public virtual void MissionLost(long missionId, int currentTaskIndex)
        {
            var taskNumber = currentTaskIndex + 1;

            var eventProperties = new Properties() { { "mission_id", missionId }, { "task_position", taskNumber } };
            LogEvent("gpy_mis_lost", eventProperties);
        }

        public virtual void MissionCollect(long missionId, int reward, int taskOrdinal, bool wonMission)
        {
            var eventProperties = new Properties()
            {
                {"reward", reward},
                {"task_position", taskOrdinal},
                {"mission_id", missionId},
                { "action", "collect"},
                { "won_mission", wonMission ? True : False }
            };

            LogEvent("gpy_mis_collect", eventProperties);
        }

        /// <summary>
        /// taskPosition stays 0 when the mission has no current task, so 0 means no task, and real
        /// tasks start at 1.
        /// </summary>
        public virtual void ShowMissionProgress(MissionProgress missionProgress)
        {
            var taskPosition = 0;
            missionProgress.CurrentTaskIndex().Do(taskIndex => taskPosition = taskIndex + 1);

            var eventProperties = new Properties() { { "status", GetMissionStatus(missionProgress.Status) }, { "task_position", taskPosition } };
            LogEvent("gpy_mis_click_button", eventProperties);
        }

        public virtual void ResetPassword()
        {
            LogEvent("cnv_password_recovery");
        }

        /// <summary>
        /// The event name itself is built from the lowercased tab name; for example, a member named
        /// Social would be logged as "nav_view_social". Renaming a DockLocation member therefore
        /// changes the event name.
        /// </summary>
        public virtual void ShowNavigationTab(DockLocation tab)
        {
            LogEvent("nav_view_" + tab.ToString().ToLower());
        }

        /// <summary>
        /// Only AvailableToStart and InProgress have names. Every other status is reported as
        /// "end".
        /// </summary>
        private static string GetMissionStatus(MissionStatus missionStatus)
        {
            var missionStatusAttributeMap = Map.Of(
                Entry.Create(MissionStatus.AvailableToStart, "new"),
                Entry.Create(MissionStatus.InProgress, "in_progress")
                );

            return missionStatusAttributeMap.Get(missionStatus).OrElse("end");
        }

        /// <summary>
        /// Uses the throwing indexer of rateToString, not a Maybe fallback.
        /// </summary>
        private string GetQuestionRate(QuestionRate questionRate)
        {
            return rateToString[questionRate];
        }

        /// <summary>
        /// Unmapped placements give an empty string. StreaksMode is spelled "streak_mode" here,
        /// unlike GetAnotherChancePlacement.
        /// </summary>
        private static string GetPlacement(Placement placement)
        {
            var placementMap = Map.Of
                <Placement, string>(
                    Entry.Create(Placement.ClassicGame, "classic"),
                    Entry.Create(Placement.Roulette, "roulette"),
                    Entry.Create(Placement.StreaksMode, "streak_mode"),
                    Entry.Create(Placement.BattleMode, "battle_mode")
                );
            return placementMap.Get(placement).OrElse(string.Empty);
        }

        /// <summary>
        /// The overload without a reason reports the "automatic" login case; the other overload
        /// derives the case from the error reason.
        /// </summary>
        public virtual void LogInWithEmail()
        {
            SendLogInWithEmailMetric("automatic");
        }

        public virtual void LogInWithEmail(LoginErrorReason loginError)
        {
            SendLogInWithEmailMetric(GetLogInCase(loginError));
        }

        private void SendLogInWithEmailMetric(string loginCase)
        {
            var eventProperties = new Properties()
            {
                { "login", loginCase }
            };

            LogEvent("cnv_login_button", eventProperties);
        }

        /// <summary>
        /// Unmapped error reasons are logged as an empty login case, not as an error.
        /// </summary>
        private static string GetLogInCase(LoginErrorReason loginCase)
        {
            var logInCaseAttributeMap = Map.Of<LoginErrorReason, string>(
                Entry.Create(LoginErrorReason.UserNotFound, "registration"),
                Entry.Create(LoginErrorReason.UserHasPassword, "with_password"),
                Entry.Create(LoginErrorReason.UserHasNoPassword, "without_password")
            );

            return logInCaseAttributeMap.Get(loginCase).OrElse(string.Empty);
        }

        public virtual void SocialUnlink()
        {
            LogEvent("cnv_social_logout");
        }

        /// <summary>
        /// Uses GetPlacement, so StreaksMode appears as "streak_mode" in this event.
        /// </summary>
        public virtual void VideoRewardNotAvailable(Placement placement)
        {
            var eventProperties = new Properties { { "placement", GetPlacement(placement) } };
            LogEvent("mon_nofill_video_reward", eventProperties);
        }

        /// <summary>
        /// Earned events carry no referral; EconomyCurrency leaves the key out when it is null.
        /// </summary>
        public virtual void CurrencyEarned(Currency currency, int amount, int balance, AddCurrency.Concept concept)
        {
            EconomyCurrency("ecn_currency_earned", currency, amount, balance, GetEarnedCurrencySourceByConcept(concept));
        }

        /// <summary>
        /// amount defaults to one crown. The type string comes from GetCrownsConcept, which falls
        /// back to an empty string.
        /// </summary>
        public virtual void CrownsEarned(AddCrowns.Concept concept, int amount = OneCrown)
        {
            var crownsEarnedProperties = new Properties
            {
                {"amount", amount},
                {"type",   GetCrownsConcept(concept)}
            };

            LogEvent("ecn_meta_crowns_earned",crownsEarnedProperties);
        }

        /// <summary>
        /// Source and referral come from two separate maps keyed by the same concept.
        /// SubstractedAt.Minishop has a referral entry but no source entry, so its spend event
        /// carries source as an empty string.
        /// </summary>
        public virtual void CurrencySpent(Currency currency, int amount, int balance, SubstractedAt concept)
        {
            EconomyCurrency("ecn_currency_spent", currency, amount, balance, GetSpentCurrencySourceByConcept(concept), GetSpentCurrencyReferralByConcept(concept));
        }

        private string GetEarnedCurrencySourceByConcept(AddCurrency.Concept concept)
        {
            return currencyEarnConcept.Get(concept).OrElse(string.Empty);
        }
        
        /// <summary>
        /// isLocked chooses between "lock" and "unlock" for the status attribute.
        /// </summary>
        public virtual void ShowCharacterDetail(bool isLocked, int currentLevel)
        {
            var showCharacterDetailProperties = new Properties()
            {
                {"status", isLocked ? "lock" : "unlock"},
                {"level",  currentLevel}
            };

            LogEvent("gpy_meta_tap_icons",showCharacterDetailProperties);
        }

        /// <summary>
        /// stageNumber is logged under "collection", the same key UnLockCollectionProgress uses.
        /// </summary>
        public virtual void ProgressLevelUp(int currentLevel, int stageNumber, int reward)
        {
            var levelUpProperties = new Properties()
            {
                {"level", currentLevel},
                {"collection", stageNumber},
                {"reward",     reward}
            };

            LogEvent("gpy_meta_level_up",levelUpProperties);
        }

        public virtual void UnLockCollectionProgress(int stageNumber)
        {
            var unLockProperties = new Properties() { { "collection", stageNumber } };
            LogEvent("gpy_meta_unlock_collection", unLockProperties);
        }

        /// <summary>
        /// Only updates the "level" user property. No event is tagged, so the value rides along on
        /// later events.
        /// </summary>
        public virtual void ProgressBalance(int currentLevel)
        {
            tagger.SetUserProperty("level", currentLevel);
        }

        public void LowMemory()
        {
            LogEvent("tec_low_memory");
        }

        public void ShopShowMoreButtonPressed()
        {
            LogEvent("nav_show_more_products");
        }
        
        /// <summary>
        /// The event name depends on the product skin, and the referral comes from the
        /// ShopLocations indexer, which throws on an unmapped location.
        /// </summary>
        public virtual void ShopPurchaseProduct(string productId, ProductSkin productSkin, bool featuredProduct, ShopLocation referral,
            bool purchaseCompleted, string purchaseFailureReason = "")
        {
            var shopProperties = new Properties
            {
                {"product_id", productId},
                {"purchase_completed", purchaseCompleted},
                {"is_featured", featuredProduct},
                {"referral", ShopLocations[referral]}
            };
            // failure_reason is only attached to failed purchases; it defaults to an empty string
            // when the caller gives no reason.
            if (!purchaseCompleted)
            {
                shopProperties.Add("failure_reason", purchaseFailureReason);
            }
            LogEvent(GetPurchaseEventNameFromSkin(productSkin), shopProperties);
        }

        public virtual void BattleGameStarted()
        {
            LogEvent("gpy_btl_started");
        }

        public virtual void BattleGameResumed()
        {
            LogEvent("gpy_btl_resumed");
        }

        public virtual void BattleQuestionAborted()
        {
            LogEvent("gpy_btl_question_aborted");
        }

        /// <summary>
        /// hasOpponent goes under the key "oponent_assigned", which ExitBattle reuses. Both must
        /// keep that spelling for the attribute to line up in analysis.
        /// </summary>
        public virtual void BattleStreak(bool hasOpponent, int streak, int currentPlayerChances, int remainingSeconds)
        {
            var battleStreakProperties = new Properties
            {
                {"oponent_assigned", hasOpponent},
                {"streak", streak},
                {"remaining_chances", currentPlayerChances},
                {"remaining_seconds", remainingSeconds},
            };

            LogEvent("gpy_btl_streak", battleStreakProperties);
        }

        /// <summary>
        /// state and reason are free strings chosen by the caller and logged unchanged.
        /// </summary>
        public virtual void BattleFinished(string state, string reason, int remainingChances, int remainingOpponentChances)
        {
            var battleFinishedProperties = new Properties
            {
                {"state", state},
                {"reason", reason},
                {"remaining_chances", remainingChances},
                {"opponent_remaining_chances", remainingOpponentChances}
            };

            LogEvent("gpy_btl_finished", battleFinishedProperties);
        }

        public virtual void BattleConcurrentUpdate()
        {
            LogEvent("tec_btl_concurrent_update");
        }

        public virtual void BattleAdsConfigParseError()
        {
            LogEvent("tec_btl_ads_parse_error");
        }

        /// <summary>
        /// Shares attribute keys with BattleStreak and BattleFinished, so exits can be compared
        /// with in-progress and finished battles.
        /// </summary>
        public virtual void ExitBattle(int remainingChances, int remainingOpponentChances, bool hasOpponent, int secondsLeft)
        {
            var exitBattleProperties = new Properties
            {
                {"remaining_chances", remainingChances},
                {"opponent_remaining_chances", remainingOpponentChances},
                {"oponent_assigned", hasOpponent},
                {"remaining_seconds", secondsLeft}
            };

            LogEvent("gpy_btl_back_button", exitBattleProperties);
        }

        /// <summary>
        /// Standard and VIP gold products share "mon_buy_gold", all bundles share "mon_buy_pack",
        /// and the subscription has its own event. Any unmapped skin also falls back to
        /// "mon_buy_pack".
        /// </summary>
        private string GetPurchaseEventNameFromSkin(ProductSkin productSkin)
        {
            var productSkinNameMap = Map.Of
                <ProductSkin, string>(
                    Entry.Create(ProductSkin.StandardProduct, "mon_buy_gold"),
                    Entry.Create(ProductSkin.VipProduct, "mon_buy_gold"),
                    Entry.Create(ProductSkin.SpecialBundle, "mon_buy_pack"),
                    Entry.Create(ProductSkin.StandardBundle, "mon_buy_pack"),
                    Entry.Create(ProductSkin.VipBundle, "mon_buy_pack"),
                    Entry.Create(ProductSkin.VipPassSubscription, "mon_buy_subscription")
                );
            return productSkinNameMap.Get(productSkin).OrElse("mon_buy_pack");
        }
        
        /// <summary>
        /// Several concepts collapse to one source. For example, all three power-up concepts become
        /// "power_ups", and BattleModeCreateBattle is counted as "lose". Unmapped concepts give an
        /// empty string.
        /// </summary>
        private string GetSpentCurrencySourceByConcept(SubstractedAt expenditureDestination)
        {
            var expenditureDestinationToCurrencySourceMap = Map.Of
                <SubstractedAt, string>(
                    Entry.Create(SubstractedAt.ClassicGamePowerUps, "power_ups"),
                    Entry.Create(SubstractedAt.StreaksPowerUps, "power_ups"),
                    Entry.Create(SubstractedAt.BattlePowerUps, "power_ups"),
                    Entry.Create(SubstractedAt.ClassicModeLose, "lose"),
                    Entry.Create(SubstractedAt.StreaksModeLose, "lose"),
                    Entry.Create(SubstractedAt.ClassicModeResignedGame, "resigned_game"),
                    Entry.Create(SubstractedAt.ClassicModeResignedTurn, "resigned_turn"),
                    Entry.Create(SubstractedAt.ClassicModeAnotherChance, "another_chance"),
                    Entry.Create(SubstractedAt.StreaksModeAnotherChance, "another_chance"),
                    Entry.Create(SubstractedAt.BattleModeAnotherChance, "another_chance"),
                    Entry.Create(SubstractedAt.BattleModeCreateBattle, "lose"),
                    Entry.Create(SubstractedAt.PaidToRefill, "pay_to_refill")
                );
            return expenditureDestinationToCurrencySourceMap.Get(expenditureDestination).OrElse(string.Empty);
        }
        
        /// <summary>
        /// Gives the mode or screen where currency was spent; for example, PaidToRefill becomes
        /// "out_of_lives_popup". Unmapped concepts give an empty string.
        /// </summary>
        private string GetSpentCurrencyReferralByConcept(SubstractedAt expenditureDestination)
        {
            var expenditureDestinationToCurrencySourceMap = Map.Of
                <SubstractedAt, string>(
                    Entry.Create(SubstractedAt.ClassicGamePowerUps, "classic_mode"),
                    Entry.Create(SubstractedAt.StreaksPowerUps, "streaks_mode"),
                    Entry.Create(SubstractedAt.BattlePowerUps, "battle_mode"),
                    Entry.Create(SubstractedAt.ClassicGamePowerUps, "classic_mode"),
                    Entry.Create(SubstractedAt.ClassicModeLose, "classic_mode"),
                    Entry.Create(SubstractedAt.StreaksModeLose, "streaks_mode"),
                    Entry.Create(SubstractedAt.ClassicModeResignedGame, "classic_mode"),
                    Entry.Create(SubstractedAt.ClassicModeResignedTurn, "resigned_turn"),
                    Entry.Create(SubstractedAt.ClassicModeAnotherChance, "classic_mode"),
                    Entry.Create(SubstractedAt.StreaksModeAnotherChance, "streaks_mode"),
                    Entry.Create(SubstractedAt.BattleModeAnotherChance, "battle_mode"),
                    Entry.Create(SubstractedAt.BattleModeCreateBattle, "battle_mode"),
                    Entry.Create(SubstractedAt.PaidToRefill, "out_of_lives_popup"),
                    Entry.Create(SubstractedAt.Minishop, "minishop")
                );
            return expenditureDestinationToCurrencySourceMap.Get(expenditureDestination).OrElse(string.Empty);
        }

        /// <summary>
        /// Sets the balance user property before tagging the event. For example, spending 20 Gold
        /// with balance 80 sets gold_balance to 80 and then logs type "gold", amount 20.
        /// </summary>
        private void EconomyCurrency(string eventName, Currency currency, int amount, int balance, string source, string referral = null)
        {
            var eventProperties = new Properties
            {
                {"type",   CurrencyName(currency)},
                {"amount", amount},
                {"source", source},
            };
            // A null referral leaves the key out, which is how earned events differ from spent
            // ones.
            if (referral != null)
            {
                eventProperties.Add("referral", referral);
            }
            SetCurrencyBalance(currency, balance);
            LogEvent(eventName, eventProperties);
        }

        /// <summary>
        /// Public so callers can push a balance without logging an event. The property name comes
        /// from CurrencyBalanceProperty.
        /// </summary>
        public virtual void SetCurrencyBalance(Currency currency, int balance)
        {
           tagger.SetUserProperty(CurrencyBalanceProperty(currency), balance);
        }

        /// <summary>
        /// Appends "_balance" to the currency name; an unmapped currency yields just "_balance".
        /// </summary>
        private string CurrencyBalanceProperty(Currency currency)
        {
            return $"{CurrencyName(currency)}_balance";
        }

        private string CurrencyName(Currency currency)
        {
            return currencyNames.Get(currency).OrElse(string.Empty);
        }

        /// <summary>
        /// The caller picks both the event name and every attribute; only the user context from
        /// LogEvent is added.
        /// </summary>
        public void TrackSocialModuleEvent(string eventName, Dictionary<string, object> parameters)
        {
            var eventProperties = new Properties(parameters);
            LogEvent(eventName, eventProperties);
        }

        /// <summary>
        /// The referral comes from GetOutOfLivesReferral, where unmapped values give an empty
        /// string.
        /// </summary>
        public virtual void ShowOutOfLives(OutOfLivesReferral referral)
        {
            var eventProperties = new Properties()
            {
                { "referral", GetOutOfLivesReferral(referral) }
            };
            LogEvent("gpy_out_of_lives", eventProperties);
        }

        /// <summary>
        /// Uses TranslatorKeyNotFoundKey, so this event is matched by its Amplitude RejectOnly
        /// rule.
        /// </summary>
        public virtual void TranslatorKeyNotFound(string key)
        {
            var eventProperties = new Properties
            {
                { "key", key }
            };
            
            LogEvent(TranslatorKeyNotFoundKey, eventProperties);
        }

        /// <summary>
        /// Logged as a gameplay event under gpy_trade_pu; TradeMinishopItem builds the same
        /// attributes under a mon_ name.
        /// </summary>
        public virtual void AttemptToTradeMinishopItem(Category category, bool isCrownQuestion, Currency exchangedItem, MinishopReferral referral)
        {
            var eventProperties = new Properties
            {
                { "type", miniShopItemsNames.Get(exchangedItem).OrElse(string.Empty)},
                { "referral", GetMinishopReferral(referral)}
            };

            // Category and crown flag are only meaningful in classic mode, so streaks-mode trades
            // omit them. The category is the lowercased enum name.
            if (referral == MinishopReferral.ClassicMode)
            {
                eventProperties.Add("category", category.ToString().ToLower());
                eventProperties.Add("is_crown_question", isCrownQuestion);
            }
            LogEvent("gpy_trade_pu", eventProperties);
        }
        
        /// <summary>
        /// Same attributes and classic-only additions as AttemptToTradeMinishopItem, logged as the
        /// monetization event mon_trade_pu.
        /// </summary>
        public virtual void TradeMinishopItem(Category category, bool isCrownQuestion, Currency exchangedItem, MinishopReferral referral)
        {
            var eventProperties = new Properties
            {
                { "type", miniShopItemsNames.Get(exchangedItem).OrElse(string.Empty)},
                { "referral", GetMinishopReferral(referral)}
            };

            if (referral == MinishopReferral.ClassicMode)
            {
                eventProperties.Add("category", category.ToString().ToLower());
                eventProperties.Add("is_crown_question", isCrownQuestion);
            }
            LogEvent("mon_trade_pu", eventProperties);
        }

        /// <summary>
        /// Only ClassicMode and StreaksMode are mapped, and StreaksMode is spelled "streak_mode".
        /// Other values give an empty referral.
        /// </summary>
        private string GetMinishopReferral(MinishopReferral referral)
        {
            var map = Map.Of<MinishopReferral, string>(
                Entry.Create(MinishopReferral.ClassicMode, "classic_mode"),
                Entry.Create(MinishopReferral.StreaksMode, "streak_mode")
                );

            return map.Get(referral).OrElse(string.Empty);
        }

        /// <summary>
        /// Each entry names the screen or action that led to the out-of-lives popup. Unmapped
        /// values give an empty string.
        /// </summary>
        private string GetOutOfLivesReferral(OutOfLivesReferral referral)
        {
            var map = Map.Of<OutOfLivesReferral, string>(
                Entry.Create(OutOfLivesReferral.ClassicMode, "classic_mode_button"),
                Entry.Create(OutOfLivesReferral.SuggestedFriends, "suggested_friends_list"),
                Entry.Create(OutOfLivesReferral.SocialTab, "social_tab"),
                Entry.Create(OutOfLivesReferral.Rematch, "classic_mode_rematch"),
                Entry.Create(OutOfLivesReferral.TakeTurn, "take_turn"),
                Entry.Create(OutOfLivesReferral.AcceptGame, "accept_game"),
                Entry.Create(OutOfLivesReferral.StreaksMode, "streak_mode")
            );

            return map.Get(referral).OrElse(string.Empty);
        }

        /// <summary>
        /// WonGame shares "win_classic" with the earned-currency map, so crowns and currency from a
        /// won game report the same concept name.
        /// </summary>
        private string GetCrownsConcept(AddCrowns.Concept concept)
        {
            var conceptMap = Map.Of<AddCrowns.Concept, string>(
                Entry.Create(AddCrowns.Concept.WonGame, "win_classic"),
                Entry.Create(AddCrowns.Concept.WonCharacter, "won_character"),
                Entry.Create(AddCrowns.Concept.Missions, "missions"),
                Entry.Create(AddCrowns.Concept.StreakMode, "streak_mode_stage")
                );

            return conceptMap.Get(concept).OrElse(string.Empty);
        }

        /// <summary>
        /// The step name comes from TutorialStepMapper and is sent under the "key" attribute.
        /// </summary>
        public virtual void ShowTutorialStep(TutorialStep key)
        {
            var eventProperties = new Properties() { { "key", TutorialStepMapper.GetStepName(key) } };
            LogEvent("nav_tutorial", eventProperties);
        }

        public virtual void FriendInvitation()
        {
            LogEvent("soc_friend_invitation");
        }

        public virtual void ConfirmFriendInvitation()
        {
            LogEvent("soc_confirm_friend_invitation");
        }

        public virtual void ShowCollectionsScreen()
        {
            LogEvent("nav_collections");
        }

        /// <summary>
        /// The timing label goes in the "event" attribute and the elapsed milliseconds in "time",
        /// all under the single tec_time_log event name.
        /// </summary>
        public void LogTime(string name, long elapsedMs)
        {
            var eventProperties = new Properties() { { "event", name }, { "time", elapsedMs } };
            LogEvent("tec_time_log", eventProperties);
        }

        public virtual void UserWithoutCountry()
        {
            LogEvent("tec_user_without_country");
        }

        /// <summary>
        /// The three GDPR events only carry the user context that LogEvent adds.
        /// </summary>
        public virtual void GdprShow()
        {
            LogEvent("cnv_gdpr_show");
        }

        public virtual void GdprTerms()
        {
            LogEvent("cnv_gdpr_terms");
        }

        public virtual void GdprAccept()
        {
            LogEvent("cnv_gdpr_accept");
        }
    }
}
