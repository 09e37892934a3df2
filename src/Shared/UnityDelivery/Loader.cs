/*
 * Drives a loading scene. Awake hooks scene teardown to Context.OnLoadFinish and sets up the
 * translator. Start shows a shuffled loading message, registers for push notifications and applies
 * the saved sound setting, then refreshes feature toggles before loading the Main scene additively
 * while a slider follows its progress. When OnLoadFinish fires, the loader waits a few frames,
 * disposes its tracked subscription and destroys its children.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Garvotor.Fenix.Authentication.Core;
using Garvotor.Fenix.Authentication.Core.Domain;
using Garvotor.Fenix.Home.UnityDelivery.Widgets;
using Garvotor.Fenix.Notifications.Core;
using Garvotor.Fenix.PlayerSettings.Core;
using Garvotor.Fenix.Shared.Core.Factories;
using Garvotor.Fenix.Shared.Infrastructure;
using Garvotor.Fenix.Utils;
using Garvotor.UnityTranslationClient;
using Garvotor.Utilities.Rx;
using UniRx;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Garvotor.Fenix.Shared.UnityDelivery
{
    public class Loader : MonoBehaviour
    {
        private readonly Disposer tasks = Disposer.Create();

        [SerializeField] private Slider loadingSlider;
        [SerializeField] private ParameterizedLocalizedTextMeshPro loadingText;

        private void Awake()
        {
            Context.OnLoadFinish += DestroyLoaderScene;
            InfrastructureFactory.InitializeTranslator();
        }

        private void Start()
        {
            TimeLogger.StartWatch("Loader");
            SetRandomMessage();
            RegisterDeviceForPushNotifications();
            ApplySoundSetting();
            // Main loads only after the toggle refresh emits; an error from Refresh is turned into a
            // false result so Main still loads.
            var disposable = RefreshFeatureTogglesConfiguration()
                .Catch((Exception _) => Observable.Return(false))
                .Subscribe(_ =>
            {
                TimeLogger.StopWatch("Loader");
                TimeLogger.StartWatch("Main Scene");
                // Additive mode keeps this loader scene loaded alongside Main until
                // DestroyLoaderScene tears down its children.
                var operation = SceneManager.LoadSceneAsync("Main", LoadSceneMode.Additive);
                UpdateLoadingBar(operation);
            });
            tasks.Add(disposable);
        }

        private void UpdateLoadingBar(AsyncOperation operation)
        {
            // Runs once per frame and stops when the load is done or the slider has been
            // destroyed, since Unity's overloaded != treats destroyed objects as null. On the
            // frame the load completes, TakeWhile ends first, so the final progress value is not
            // written.
            Observable.EveryUpdate()
                .TakeWhile(_ => !operation.isDone && loadingSlider != null)
                .Subscribe(_ => { loadingSlider.value = operation.progress; });
        }

        private void DestroyLoaderScene()
        {
            const int delayInFrames = 12;
            // The teardown runs 12 frames after OnLoadFinish. It destroys only the children,
            // leaving the Loader's own GameObject, then asks Unity to unload assets that are no
            // longer referenced.
            Observable.TimerFrame(delayInFrames)
                .Subscribe(_ =>
                {
                    tasks.Dispose();
                    foreach (Transform child in transform)
                    {
                        Destroy(child.gameObject);
                    }

                    Resources.UnloadUnusedAssets();
                });
        }

        private void RegisterDeviceForPushNotifications()
        {
            PushNotifications pushNotifications = InfrastructureFactory.PushNotifications();
            AuthenticationGateway authenticationGateway = InfrastructureFactory.AuthenticationGateway();
            PlayerDetails playerDetails = InfrastructureFactory.PlayerDetails();

            // Each registration emission is dropped while the player has no id; otherwise the
            // device is registered through a fire-and-forget inner subscription. Neither
            // subscription is held in tasks, so DestroyLoaderScene does not stop them.
            pushNotifications.Register()
                .Where(_ => playerDetails.GetId().HasValue)
                .Subscribe(registrationData => { authenticationGateway.RegisterDevice(registrationData).Subscribe(); });
        }

        private IObservable<bool> RefreshFeatureTogglesConfiguration()
        {
            Debug.Log("Refreshing feature toggles...");
            ErrorReporter errorReporter = InfrastructureFactory.ErrorReporter();
            // Do only observes: success is logged, and errors are reported with their stack trace
            // and still passed downstream, where Start's Catch turns them into false.
            return FirebaseFeatureFactory.FeatureToggleService()
                .Refresh()
                .Do(success => { Debug.Log($"Feature toggles refresh: {success}"); },
                    exception => { errorReporter.ReportUncapturedError("Failed to refresh feature toggles", exception.StackTrace); });
        }

        private static void ApplySoundSetting()
        {
            var isSoundEnabled = InfrastructureFactory.SettingsRepository()
                .Get(ToggleProperty.Sound);

            AudioListener.volume = isSoundEnabled ? 1.0f : 0.0f;
        }

        private void SetRandomMessage()
        {
            string key = LoadingMessage.GetRandomMessageKey();
            loadingText.RefreshByPositionWithKey(key);
        }
    }

    internal static class LoadingMessage
    {
        private static readonly System.Random random = new System.Random();
        private static int index;

        private static readonly List<string> messages = new List<string>
        {
            "TID_loading_message_1",
            "TID_loading_message_2",
            "TID_loading_message_3",
            "TID_loading_message_4",
            "TID_loading_message_5",
            "TID_loading_message_6",
            "TID_loading_message_7"
        };

        static LoadingMessage()
        {
            // Shuffles the keys once per run by sorting on fresh GUIDs. GetRandomMessageKey then
            // walks this order cyclically, so with seven keys each one appears once in any seven
            // consecutive calls.
            messages = messages.OrderBy(a => Guid.NewGuid()).ToList();
        }

        public static string GetRandomMessageKey()
        {
            string key = messages.ElementAt(index);
            index++;
            // Wraps around: with seven keys, the call at index 6 returns the last key and resets
            // index to 0.
            if (index >= messages.Count)
            {
                index = 0;
            }

            return key;
        }
    }
}
