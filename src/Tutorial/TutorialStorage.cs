/*
 * Reads and writes a debug switch for the tutorial in PlayerPrefs, stored as 1 for on and 0 for
 * off.
 */
using UnityEngine;

namespace Garvotor.Fenix.Tutorial
{
    public class TutorialStorage
    {
        private const string TutorialKey = "debug/showTutorial";

        public static bool TutorialEnabled()
        {
            // The default of 0 makes the tutorial disabled until it has been switched on.
            return PlayerPrefs.GetInt(TutorialKey, 0) == 1;
        }

        public static void ToggleTutorial(bool show)
        {
            PlayerPrefs.SetInt(TutorialKey, show ? 1 : 0);
        }
    }
}
