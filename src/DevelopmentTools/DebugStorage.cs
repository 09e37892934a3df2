/*
 * Persists debug toggles in PlayerPrefs: a fake-tag switch, the fake tag itself and whether to
 * reveal correct answers. Booleans are stored as the ints 0 and 1, and an absent key reads as
 * false.
 */
using Garvotor.Fenix.Shared.Core;
using Functional.Maybe;
using UnityEngine;

namespace Garvotor.Fenix.DevelopmentTools{

    public static class DebugStorage{
        
        private const int False = 0;
        private const int True = 1;
        private const string UseFakeTagKey = "debug/useFakeTag";
        private const string FakeTagKey = "debug/fakeTag";
        private const string CorrectAnswerKey = "debug/showCorrectAnswer";
        
        public static bool UsingFakeTag()
        {
            // Any stored value other than 1 reads as false.
            return PlayerPrefs.GetInt(UseFakeTagKey, False) == True;
        }

        public static void UseFakeTag(bool useFakeTag)
        {
            PlayerPrefs.SetInt(UseFakeTagKey, useFakeTag ? True : False);
        }
        
        public static Maybe<string> GetFakeTag()
        {
            // The null default makes ToMaybe yield an empty Maybe when no tag has ever been saved.
            return PlayerPrefs.GetString(FakeTagKey, null).ToMaybe();
        }
        
        public static void SetFakeTag(string fakeTag)
        {
            PlayerPrefs.SetString(FakeTagKey, fakeTag);
        }

        public static bool ShouldShowCorrectAnswer()
        {
            return PlayerPrefs.GetInt(CorrectAnswerKey, False) == True;
        }
        
        public static void ToggleCorrectAnswer(bool show)
        {
            PlayerPrefs.SetInt(CorrectAnswerKey, show ? True : False);
        }
    }
}
