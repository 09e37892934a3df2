// Unity's part: the two scenes as the editor saved them, and the player settings.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Garvotor.Fenix.ClassicMode.UnityDelivery.Modals;
using Garvotor.Fenix.BattleMode.UnityDelivery;
using Garvotor.Fenix.PlayerSettings.UnityDelivery.Views;
using Garvotor.Fenix.Shared.Infrastructure.Service;
using Garvotor.Fenix.Shared.UnityDelivery;
using Garvotor.Fenix.Shared.UnityDelivery.Modals;
using Garvotor.Fenix.Shared.UnityDelivery.View;
using Garvotor.Fenix.Social.UnityDelivery;
using Garvotor.Fenix.StreaksMode.UnityDelivery;
using Garvotor.Fenix.StreaksMode.UnityDelivery.Views;
using Garvotor.Fenix.UnityDelivery.Widgets;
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
        /// the one set); the data files shipped under src/Resources.
        /// </summary>
        public static void SetPlayerSettings(string api, string playerPrefsFolder)
        {
            var resources = Path.Combine(AppContext.BaseDirectory, "Resources");
            Environment.SetEnvironmentVariable("FENIX_RESOURCES_DIR", resources);
            Environment.SetEnvironmentVariable("FENIX_REMOTE_CONFIG", Path.Combine(resources, "remote-config.json"));
            if (playerPrefsFolder != null)
            {
                Environment.SetEnvironmentVariable("FENIX_PLAYERPREFS_DIR", playerPrefsFolder);
            }
            Application.version = "1.0-RC";
            PlayerPrefs.SetString("api_environment", api);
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
            // The battle category tiles' buttons carry an image, as a button made in the editor does,
            // and their animated scores a label.
            var battle = Resources.Load<UnityBattleModeView>("Prefabs/" + PrefabsMapper.GetName<UnityBattleModeView>());
            foreach (var tile in battle.GetComponentsInChildren<BattleCategoryButton>(true))
            foreach (var button in tile.GetComponentsInChildren<Button>(true).Where(b => b.GetComponent<Image>() == null))
                button.gameObject.AddComponent<Image>();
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
            var first = ((LanguageItem[]) items.GetValue(languages))[0];
            var code = typeof(LanguageItem).GetField("languageCode", BindingFlags.Instance | BindingFlags.NonPublic);
            if (first.GetComponent<Button>() == null)
                first.gameObject.AddComponent<Button>();
            if (first.LanguageCode() == null)
                items.SetValue(languages, new UnityGameLanguageService(null).SupportedLanguages.Keys.Select((key, i) =>
                {
                    var item = i == 0 ? first : Object.Instantiate(first, first.transform.parent);
                    item.name = "language" + key;
                    code.SetValue(item, key);
                    return item;
                }).ToArray());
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
