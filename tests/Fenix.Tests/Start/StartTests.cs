/*
 * Runs the loader scene from a fresh install against the test server and checks that it ends on
 * the landing screen with both log-in buttons and no loader left. It also checks that no error or
 * exception was logged from the start code. The finally block removes the log listener, restores
 * the two environment variables, and destroys the root objects this start created, so later tests
 * see the state they had before.
 */
using System.Collections.Generic;
using System.Linq;
using Example;
using NUnit.Framework;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Garvotor.Fenix.Tests.Start
{
    public class StartTests
    {
        [Test]
        public void TheLoaderSceneLeadsAFreshInstallToTheLandingScreen()
        {
            // Root objects that existed before the start are noted, so only the new ones are
            // destroyed afterwards.
            var before = SceneManager.GetActiveScene().GetRootGameObjects();
            // The start may change these variables, so their values are saved here and put back in
            // finally.
            var remoteConfig = Environment.GetEnvironmentVariable("FENIX_REMOTE_CONFIG");
            var resources = Environment.GetEnvironmentVariable("FENIX_RESOURCES_DIR");
            var errors = new List<string>();
            // Faults of the start itself: in the two scenes' scripts or a view waking up (earlier tests' timers may log too).
            Application.LogCallback listen = (message, trace, type) =>
            {
                if ((type == LogType.Exception || type == LogType.Error) &&
                    (trace.Contains("UnityDelivery.Context.") || trace.Contains("UnityDelivery.Loader.") || trace.Contains(".Awake()")))
                    errors.Add(message + "\n" + trace);
            };
            Application.logMessageReceived += listen;
            try
            {
                // Deleting all PlayerPrefs removes any stored session, so this start behaves like
                // a first launch.
                PlayerPrefs.DeleteAll();
                Scenes.SetPlayerSettings(TestServer.Url, null);
                Scenes.Open();
                TextScreen.Settle();

                var screen = TextScreen.Render();
                StringAssert.Contains("LandingScreen(Clone)/emailLogInButton [button]", screen);
                StringAssert.Contains("LandingScreen(Clone)/facebookLogInButton [button]", screen);
                // The loader's own objects must be gone once the game has settled.
                StringAssert.DoesNotContain("Canvas/Loader/", screen);
                CollectionAssert.IsEmpty(errors);
            }
            finally
            {
                Application.logMessageReceived -= listen;
                Environment.SetEnvironmentVariable("FENIX_REMOTE_CONFIG", remoteConfig);
                Environment.SetEnvironmentVariable("FENIX_RESOURCES_DIR", resources);
                foreach (var root in SceneManager.GetActiveScene().GetRootGameObjects().Except(before))
                    UnityEngine.Object.Destroy(root);
                // Unity destroys objects at the end of a frame, so a tick is needed for the
                // Destroy calls to take effect.
                FrameLoop.Tick();
            }
        }
    }
}
