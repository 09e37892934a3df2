/*
 * Detects one exact screen resolution in either orientation and holds pixel constants used to
 * compute a safe area for it. Every check reads Unity's Screen at call time, so results follow the
 * current orientation.
 */
using UnityEngine;

namespace Garvotor.Fenix.Shared.UnityDelivery
{
    public static class IPhoneXUtils
    {
        public const int Width = 1125;
        public const int Height = 2436;

        public const int TopSafeAreaHeight = 120;
        public const int BottomSafeAreaHeight = 50;

        public const int SafeTop = 120;
        public const int SafeHeight = 2266;
        
        public static bool IsIphoneX()
        {
            // && binds tighter than ||, so a match needs portrait with width 1125 and height 2436,
            // or landscape with the two swapped; any other orientation value returns false.
            return
                IsOrientationPortrait() && Screen.width == Width && Screen.height == Height ||
                IsOrientationLandscape() && Screen.height == Width && Screen.width == Height;
        }
        
        public static bool IsOrientationLandscape()
        {
            return Screen.orientation == ScreenOrientation.LandscapeLeft || 
                   Screen.orientation == ScreenOrientation.Landscape ||
                   Screen.orientation == ScreenOrientation.LandscapeRight;
        }

        public static bool IsOrientationPortrait()
        {
            return Screen.orientation == ScreenOrientation.Portrait || Screen.orientation == ScreenOrientation.PortraitUpsideDown;
        }
    }
}
