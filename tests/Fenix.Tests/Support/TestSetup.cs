using System.IO;
using NUnit.Framework;
using UnityEngine;

namespace Garvotor.Fenix.Tests
{
    /// <summary>
    /// Runs once before every test of the assembly: PlayerPrefs go to a fresh folder of their own.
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
        }
    }
}
