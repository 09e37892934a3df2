// Unity's part: the two scenes as the editor saved them, and the player settings.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Garvotor.Fenix.ClassicMode.UnityDelivery.Modals;
using Garvotor.Fenix.BattleMode.UnityDelivery;
using Garvotor.Fenix.Friends.UnityDelivery;
using Garvotor.Fenix.Inventory.Core.Domain;
using Garvotor.Fenix.PlayerSettings.UnityDelivery.Views;
using Garvotor.Fenix.Progress.UnityDelivery.Modals;
using Garvotor.Fenix.Progress.UnityDelivery.Widgets;
using Garvotor.Fenix.Shared.Infrastructure.Service;
using Garvotor.Fenix.Shared.UnityDelivery;
using Garvotor.Fenix.Shared.UnityDelivery.Modals;
using Garvotor.Fenix.Shared.UnityDelivery.View;
using Garvotor.Fenix.Social.UnityDelivery;
using Garvotor.Fenix.StreaksMode.UnityDelivery;
using Garvotor.Fenix.StreaksMode.UnityDelivery.Views;
using Garvotor.Fenix.UnityDelivery.Widgets;
using Crackme.SpriteLoaders;
using Garvotor.Fenix.DevelopmentTools.DebugMenu;
using Garvotor.Fenix.DevelopmentTools.DebugMenu.Components;
using Garvotor.Fenix.DevelopmentTools.DebugMenu.Pages;
using SocialModule.Presentation.Popups;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Example
{
    public static class Scenes
    {
        /// <summary>
        /// An RC version, so ApiEnvironments reads api_environment; the PlayerPrefs folder (null keeps
        /// the one set); the data files shipped under src/Resources (the remote config unless one is set).
        /// </summary>
        public static void SetPlayerSettings(string api, string playerPrefsFolder)
        {
            var resources = Path.Combine(AppContext.BaseDirectory, "Resources");
            Environment.SetEnvironmentVariable("FENIX_RESOURCES_DIR", resources);
            if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("FENIX_REMOTE_CONFIG")))
                Environment.SetEnvironmentVariable("FENIX_REMOTE_CONFIG", Path.Combine(resources, "remote-config.json"));
            if (playerPrefsFolder != null)
            {
                Environment.SetEnvironmentVariable("FENIX_PLAYERPREFS_DIR", playerPrefsFolder);
            }
            Application.version = "1.0-RC";
            PlayerPrefs.SetString("api_environment", api);
            // The dev microservices (item requests, teams' REST API) are answered by the same server stand-in.
            PlayerPrefs.SetString("item_request_environment", api);
            PlayerPrefs.SetString("social_teams_environment", api + "/");
        }

        /// <summary>
        /// Opens the Loader scene, the first of the build, and registers Main for it to load.
        /// </summary>
        public static void Open()
        {
            SceneManager.Register("Main", BuildMain);
            FillPrefabs();
            var canvas = new GameObject("Canvas").AddComponent<Canvas>();
            Place<Loader>("Loader", canvas.transform);
        }

        private static void BuildMain()
        {
            var canvas = new GameObject("MainCanvas").AddComponent<Canvas>();
            var context = Place<Context>("Context", null);
            context.canvas = canvas;
            context.gameObject.AddComponent<InternetChecker>();
        }

        // What the editor's prefabs hold and a blank placeholder cannot: the image on the question
        // header's icon, and the parts below.
        public static void FillPrefabs()
        {
            // The stage congratulations popup: one reward row per currency, keyed (and named) by its lowercase name, with its amount label.
            var congratulations = Resources.Load<ProgressCongratulationsModal>("Prefabs/" + PrefabsMapper.GetName<ProgressCongratulationsModal>());
            var rows = (List<RewardsItem>) congratulations.GetType()
                .GetField("rewardsItems", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(congratulations);
            foreach (var (row, currency) in rows.Zip(Enum.GetNames(typeof(Currency))).Where(r => r.First.key == null))
            {
                row.key = row.obj.name = currency.ToLower();
                row.obj.AddComponent<TextMeshProUGUI>();
            }
            var question = Resources.Load<UnityQuestionView>("Prefabs/" + PrefabsMapper.GetName<UnityQuestionView>());
            var icon = question.GetComponentsInChildren<Transform>(true).First(t => t.name == "Icon").gameObject;
            if (icon.GetComponent<Image>() == null)
                icon.AddComponent<Image>();
            // The streaks try-again popup finds its display handler among its children.
            var tryAgain = Resources.Load<UnityStreaksModeTryAgainModal>("Prefabs/" + PrefabsMapper.GetName<UnityStreaksModeTryAgainModal>());
            if (tryAgain.GetComponentInChildren<PopupDisplayHandler>(true) == null)
                Resources.Load<PopupDisplayHandler>("Prefabs/popupDisplayHandler").transform.SetParent(tryAgain.transform, false);
            // The streaks screen's three stages (the server's), last first, as the screen reads them reversed.
            var streaks = Resources.Load<UnityStreaksModeScreen>("Prefabs/" + PrefabsMapper.GetName<UnityStreaksModeScreen>());
            var stages = streaks.GetComponentsInChildren<Transform>(true).First(t => t.name == "stagesContainer");
            for (var i = 2; i >= 0 && stages.childCount < 3; i--)
                Resources.Load<UnityStageWidget>("Prefabs/stage" + i).transform.SetParent(stages, false);
            // The battle category tiles' animated scores carry a label.
            var battle = Resources.Load<UnityBattleModeView>("Prefabs/" + PrefabsMapper.GetName<UnityBattleModeView>());
            // The account screen's country pop-up holds its cancel button and the country list, and starts closed.
            var account = Resources.Load<UserAccountSettingsView>("Prefabs/" + PrefabsMapper.GetName<UserAccountSettingsView>());
            var popUp = account.transform.Find("countrySelectorPopUp");
            if (popUp.gameObject.activeSelf)
            {
                account.transform.Find("countriesContainer").SetParent(popUp, false);
                account.transform.Find("countrySelectorPopUpCancelButton").SetParent(popUp, false);
                popUp.gameObject.SetActive(false);
            }
            foreach (var number in battle.GetComponentsInChildren<AnimatedNumber>(true).Where(n => n.GetComponent<TextMeshProUGUI>() == null))
                number.gameObject.AddComponent<TextMeshProUGUI>();
            // The players' chances scale as they change, and the flying phrases' label pulses.
            foreach (var chances in battle.GetComponentsInChildren<Transform>(true).Where(t => t.name == "playerChances" && t.GetComponent<Animator>() == null))
                chances.gameObject.AddComponent<Animator>();
            var phrase = battle.GetComponentInChildren<FlyingPhrases>(true).GetComponentsInChildren<TextMeshProUGUI>(true).First();
            if (phrase.GetComponent<ScaleTweener>() == null)
                phrase.gameObject.AddComponent<ScaleTweener>();
            // The classic language popup: one button item per supported language, each with its code.
            var languages = Resources.Load<UnityLanguageSelectionModal>("Prefabs/" + PrefabsMapper.GetName<UnityLanguageSelectionModal>());
            var items = typeof(UnityLanguageSelectionModal).GetField("languageItems", BindingFlags.Instance | BindingFlags.NonPublic);
            var placeholders = (LanguageItem[]) items.GetValue(languages);
            var code = typeof(LanguageItem).GetField("languageCode", BindingFlags.Instance | BindingFlags.NonPublic);
            foreach (var placeholder in placeholders.Where(p => p.GetComponent<Button>() == null))
                placeholder.gameObject.AddComponent<Button>();
            if (placeholders[0].LanguageCode() == null)
                items.SetValue(languages, new UnityGameLanguageService(null).SupportedLanguages.Keys.Select((key, i) =>
                {
                    var item = i < placeholders.Length ? placeholders[i] : Object.Instantiate(placeholders[0], placeholders[0].transform.parent);
                    item.name = "language" + key;
                    code.SetValue(item, key);
                    return item;
                }).ToArray());
            // The collections and friends lists recycle a pool of their rows.
            var collections = Resources.Load<UnityCollectionsView>("Prefabs/" + PrefabsMapper.GetName<UnityCollectionsView>()).GetScrollView();
            var friends = Resources.Load<UnityFriendsView>("Prefabs/" + PrefabsMapper.GetName<UnityFriendsView>()).GetFriendsScrollView();
            foreach (var (recycler, row) in new[] {(collections, Resources.Load<UnityCollectionWidget>("Prefabs/collectionWidget").gameObject),
                (friends, Resources.Load<FriendWidget>("Prefabs/friendWidget").gameObject)})
            {
                recycler.tilePrefab = row;
                recycler.tilePoolCount = 5;
                recycler.tileSize = new Vector2(600, 100);
            }
            // The debug menu's general page holds its controls, each working on its own from its Awake.
            var general = Resources.Load<DebugCanvas>("Prefabs/" + PrefabsMapper.GetName<DebugCanvas>()).GetComponentInChildren<GeneralPage>(true);
            if (general.GetComponentInChildren<LanguageComponent>(true) == null)
                foreach (var control in new Component[] {Resources.Load<ApiEnvironmentsComponent>("Prefabs/apiEnvironments"),
                    Resources.Load<LanguageComponent>("Prefabs/language"), Resources.Load<TutorialComponent>("Prefabs/tutorial"),
                    Resources.Load<CorrectAnswerComponent>("Prefabs/correctAnswer")})
                    control.transform.SetParent(general.transform, false);
            // The item requests' prefabs: the requestable items' sprites, and the popup of the lives teammates gave.
            var itemSprites = Resources.Load<GameObject>("ItemRequestSprites");
            if (itemSprites.GetComponent<SpriteLoader>() == null)
                itemSprites.AddComponent<SpriteLoader>().Sprites = Resources.LoadAll<Sprite>("ItemRequestSprites");
            var claim = Resources.Load<GameObject>("ItemRequestClaimPopup");
            if (claim.GetComponent<ItemRequestRewardPopup>() == null)
            {
                var popup = claim.AddComponent<ItemRequestRewardPopup>();
                popup.DescriptionText = Resources.Load<Text>("ItemRequestClaimPopup/descriptionText");
                popup.OkButton = Resources.Load<Button>("ItemRequestClaimPopup/okButton");
                popup.CloseButton = Resources.Load<Button>("ItemRequestClaimPopup/closeButton");
                foreach (var part in new Component[] {popup.DescriptionText, popup.OkButton, popup.CloseButton})
                    part.transform.SetParent(claim.transform, false);
            }
        }

        // A scene object whose serialized fields hold placeholders.
        private static T Place<T>(string name, Transform parent) where T : Component
        {
            var placed = Object.Instantiate(Resources.Load<T>("Scenes/" + name), parent);
            placed.name = name;
            return placed;
        }
    }
}
