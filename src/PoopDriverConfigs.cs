/*
 * Holds shared game settings in one static class: enums for platform, vehicles, buy state, scenes
 * and control type; runtime device facts; store, share and ad-unit strings; Resources paths;
 * PlayerPrefs keys; and tuning numbers. The fields are plain mutable statics, so any code may
 * overwrite them at runtime.
 */
using UnityEngine;

public static class PoopDriverConfigs {
    public enum Platform {
        iOS, Android
    }

    /// <summary>
    /// The members take the values 0 to 26 in the order declared, so inserting or reordering
    /// members changes each one's number.
    /// </summary>
    public enum Vehicle {
        Watermelon,
        Orange,
        Apple,
        Strawberry,
        Pineapple,
        Melon,
        Original,
        Broccoli,
        Eggplant,
        Carrot,
        Tomato,
        Pumpkin,
        Blobs,
        Daisy,
        Pizza,
        Bacon,
        Hamburger,
        Chicken,
        Fish,
        Thomas,
        Firery,
        Donut,
        Muffin,
        Macaroon,
        IceCream,
        Popsicle,
        Watery
    }

    public enum PlayerAnimationStates {
        Death
    }

    public enum VehicleBuyState {
        Owned,
        CoinLocked,
        WatchAdLocked
    }

    public enum Scene {
        Home,
        Game
    }

    public enum ControlType {
        WheelDrag,
        Tap
    }

    /// <summary>
    /// These device fields have no initialiser here; they hold defaults until other code assigns
    /// them.
    /// </summary>
    public static Platform platform;
    public static bool isTablet;
    public static NetworkReachability networkReachability;

    public static string iOSVersion;
    public static bool versionIsOrAbove10Dot3;

    /// <summary>
    /// Starts true, so code can tell the first load of the app apart from later ones.
    /// </summary>
    public static bool onAppLoaded = true;

    /// <summary>
    /// The page the internet check asks for; the host can point it at another address.
    /// </summary>
    public static string internetCheckUrl = "https://www.google.com/";

    // App IDS
    public static string itunesConnectAppId = "YOUR_ITUNES_CONNECT_APP_ID";


    // Store Credits
    public static string rateAppTitle = "Enjoying poopdriver?";
    public static string rateAppMessage = "Would you like to go to the App Store to rate the app?";

    // Share Credits
    public static string iOSShareScreenshotFileName = "poopDriverScreenshot";
    /// <summary>
    /// Each platform has test, phone and tablet ad-unit IDs for both banner and interstitial ads.
    /// </summary>
    public static string moPubIOSTestBannerAdUnitId = "YOUR_MOPUB_IOS_TEST_BANNER_AD_UNIT_ID";
    public static string moPubIOSTestInterstitialAdUnitId = "YOUR_MOPUB_IOS_TEST_INTERSTITIAL_AD_UNIT_ID";
    public static string moPubIOSFoodDriverBannerAdUnitId = "YOUR_MOPUB_IOS_BANNER_AD_UNIT_ID";
    public static string moPubIOSFoodDriverInterstitialAdUnitId = "YOUR_MOPUB_IOS_INTERSTITIAL_AD_UNIT_ID";
    public static string moPubIOSFoodDriverTabletBannerAdUnitId = "YOUR_MOPUB_IOS_TABLET_BANNER_AD_UNIT_ID";
    public static string moPubIOSFoodDriverTabletInterstitialAdUnitId = "YOUR_MOPUB_IOS_TABLET_INTERSTITIAL_AD_UNIT_ID";

    public static string androidShareScreenshotFileName = "poopDriverScreenshot.png";
    public static string moPubAndroidTestBannerAdUnitId = "YOUR_MOPUB_ANDROID_TEST_BANNER_AD_UNIT_ID";
    public static string moPubAndroidTestInterstitialAdUnitId = "YOUR_MOPUB_ANDROID_TEST_INTERSTITIAL_AD_UNIT_ID";
    public static string moPubAndroidFoodDriverBannerAdUnitId = "YOUR_MOPUB_ANDROID_BANNER_AD_UNIT_ID";
    public static string moPubAndroidFoodDriverInterstitialAdUnitId = "YOUR_MOPUB_ANDROID_INTERSTITIAL_AD_UNIT_ID";
    public static string moPubAndroidFoodDriverTabletBannerAdUnitId = "YOUR_MOPUB_ANDROID_TABLET_BANNER_AD_UNIT_ID";
    public static string moPubAndroidFoodDriverTabletInterstitialAdUnitId = "YOUR_MOPUB_ANDROID_TABLET_INTERSTITIAL_AD_UNIT_ID";

    /// <summary>
    /// The trailing slash matters: PrefabSingleton appends the type name directly, so for a type
    /// named Foo the lookup path is "Singletons/Foo".
    /// </summary>
    public static string singletonsResourcePath = "Singletons/";

    /// <summary>
    /// Player loads every sprite at this Resources path with LoadAll and plays them as its death
    /// animation.
    /// </summary>
    public static string deathAnimationPath = "Animations/hiteffect_export";
    public static string splashAnimationPath = "Animations/effectSplash";

    /// <summary>
    /// Keys for values saved in PlayerPrefs; renaming a key leaves values saved under the old key
    /// unread.
    /// </summary>
    public static string selectedVehicleIdPlayerPrefsCode = "selectedVehicle";
    public static string controlTypePlayerPrefsCode = "controlType";
    public static string bestLevelPlayerPrefsCode = "bestLevel";

    /// <summary>
    /// One frame lasts 1/24 of a second, which is 24 frames per second.
    /// </summary>
    public static float animationFixedTimeStep = 1f / 24f;

    public static int coinsRewardedForWatchingAd = 20;
}
