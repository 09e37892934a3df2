using System.IO;
using Garvotor.Fenix.Shared.Core.Factories;
using NUnit.Framework;
using UnityEngine;

namespace Garvotor.Fenix.Tests
{
    /// <summary>
    /// Runs once before every test of the assembly: PlayerPrefs go to a fresh folder of their own, and
    /// the remote toggles are the shipped ones, refreshed as the Loader does before anything is built.
    /// </summary>
    [SetUpFixture]
    public class TestSetup
    {
        [OneTimeSetUp]
        public void KeepPlayerPrefsApart()
        {
            var folder = Path.Combine(Path.GetTempPath(), "fenix-tests-" + Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            Environment.SetEnvironmentVariable("FENIX_PLAYERPREFS_DIR", folder);
            PlayerPrefs.DeleteAll();
            var remoteConfig = Path.Combine(AppContext.BaseDirectory, "Resources", "remote-config.json");
            Environment.SetEnvironmentVariable("FENIX_REMOTE_CONFIG", remoteConfig);
            var refreshed = false;
            FirebaseFeatureFactory.FeatureToggleService().Refresh().Subscribe(_ => refreshed = true);
            // The fetch completes on a thread-pool continuation, not on the frame loop: wait in real time.
            System.Threading.SpinWait.SpinUntil(() => refreshed, TimeSpan.FromSeconds(10));
        }
    }
}
