/*
 * Wraps the MoPub Android SDK for one banner and one interstitial ad unit. InitializeMoPubSDK
 * picks the ad unit ids by the tablet flag and starts the SDK. The SDK-initialized event then
 * loads plugins, creates a top banner and runs the caller's callback. For interstitials, a request
 * leads to a loaded event that sets hasAdToServe, and FetchInterstitialAd shows the ad if one is
 * ready or otherwise calls back at once. The single interstitialCallback is fired and cleared on
 * load, failure or dismissal, and those events request a fresh ad.
 */
using System.Collections.Generic;
using UnityEngine;

public class AdManager : PrefabSingleton<AdManager> {
  public bool showInitialAd;
  /// <summary>
  /// True from a loaded event until a failure, or until the ad is shown (editor) or dismissed
  /// (device).
  /// </summary>
  private bool hasAdToServe;
  /// <summary>
  /// Filled only by InitializeMoPubSDK, so any lookup made before that call throws
  /// KeyNotFoundException.
  /// </summary>
  private Dictionary<string, string> moPubAdUnitIdMap = new Dictionary<string, string>();
  private System.Action moPubInitializedCallback;
  private System.Action interstitialCallback;
  private string bannerAdUnitIdKey = "banner";
  private string interstitialAdUnitIdKey = "interstitial";

  void Awake() {
    // Keeps the manager and its event subscriptions alive across scene loads.
    DontDestroyOnLoad(this);
  }

  void OnEnable() {
    MoPubManager.OnSdkInitalizedEvent += OnSdkInitialized;
    MoPubManager.OnInterstitialLoadedEvent += OnInterstitialLoaded;
    MoPubManager.OnInterstitialFailedEvent += OnInterstitialFailed;
    MoPubManager.OnInterstitialExpiredEvent += OnInterstitialDidExpire;
    MoPubManager.OnInterstitialShownEvent += OnInterstitialShown;
    MoPubManager.OnInterstitialDismissedEvent += OnInterstitialDismissed;
  }

  void OnDisable() {
    MoPubManager.OnSdkInitalizedEvent -= OnSdkInitialized;
    MoPubManager.OnInterstitialLoadedEvent -= OnInterstitialLoaded;
    MoPubManager.OnInterstitialFailedEvent -= OnInterstitialFailed;
    MoPubManager.OnInterstitialExpiredEvent -= OnInterstitialDidExpire;
    MoPubManager.OnInterstitialShownEvent -= OnInterstitialShown;
    MoPubManager.OnInterstitialDismissedEvent -= OnInterstitialDismissed;
  }

  public void InitializeMoPubSDK(System.Action callback=null) {
    string bannerAdUnitId = string.Empty;
    string interstitialAdUnitId = string.Empty;
    if (PoopDriverConfigs.isTablet) {
      bannerAdUnitId = PoopDriverConfigs.moPubAndroidFoodDriverTabletBannerAdUnitId;
      interstitialAdUnitId = PoopDriverConfigs.moPubAndroidFoodDriverTabletInterstitialAdUnitId;
    } else {
      bannerAdUnitId = PoopDriverConfigs.moPubAndroidFoodDriverBannerAdUnitId;
      interstitialAdUnitId = PoopDriverConfigs.moPubAndroidFoodDriverInterstitialAdUnitId;
    }

    moPubAdUnitIdMap[bannerAdUnitIdKey] = bannerAdUnitId;
    moPubAdUnitIdMap[interstitialAdUnitIdKey] = interstitialAdUnitId;

    MoPubBase.SdkConfiguration sdkConfiguration = new MoPubBase.SdkConfiguration {
      AdUnitId = moPubAdUnitIdMap[bannerAdUnitIdKey]
    };
    MoPubAndroid.InitializeSdk(sdkConfiguration);
    // The callback waits here until OnSdkInitialized runs it.
    moPubInitializedCallback = callback;
  }

  void OnSdkInitialized(string adUnitId) {
    string[] bannerAdUnitIds = new string[]{moPubAdUnitIdMap[bannerAdUnitIdKey]};
    string[] interstitialAdUnitIds = new string[]{moPubAdUnitIdMap[interstitialAdUnitIdKey]};
    MoPubAndroid.LoadBannerPluginsForAdUnits(bannerAdUnitIds);
    MoPubAndroid.LoadInterstitialPluginsForAdUnits(interstitialAdUnitIds);

    // The banner is created only after the plugins for its ad unit have been loaded.
    MoPubAndroid.CreateBanner(moPubAdUnitIdMap[bannerAdUnitIdKey], MoPubBase.AdPosition.TopCenter);

    if (moPubInitializedCallback != null) {
      moPubInitializedCallback();
    }
  }

  public void RequestInterstitialAd(System.Action callback=null) {
    // Replaces any pending callback, so an earlier caller's callback will not run.
    interstitialCallback = callback;
    MoPubAndroid.RequestInterstitialAd(moPubAdUnitIdMap[interstitialAdUnitIdKey], string.Empty, string.Empty);
  }

  public void FetchInterstitialAd(System.Action callback=null) {
    interstitialCallback = callback;
    // With no loaded ad, the callback runs immediately so the caller never waits on an ad.
    if (hasAdToServe) {
      MoPubAndroid.ShowInterstitialAd(moPubAdUnitIdMap[interstitialAdUnitIdKey]);
    } else if (interstitialCallback != null) {
      interstitialCallback();
    }
  }

  void OnInterstitialLoaded(string adUnitId) {
    // The first loaded ad is shown at once, a single time, when showInitialAd is set.
    if (showInitialAd) {
      MoPubAndroid.ShowInterstitialAd(moPubAdUnitIdMap[interstitialAdUnitIdKey]);
      showInitialAd = false;
    }
    if (interstitialCallback != null) {
      interstitialCallback();
      interstitialCallback = null;
    }
    // Set after the callback, so a callback that calls FetchInterstitialAd still sees the previous
    // value.
    hasAdToServe = true;
  }

  void OnInterstitialFailed(string adUnitId, string errorCode) {
    if (interstitialCallback != null) {
      interstitialCallback();
      interstitialCallback = null;
    }
    hasAdToServe = false;
    // Each failure triggers another request right away.
    MoPubAndroid.RequestInterstitialAd(moPubAdUnitIdMap[interstitialAdUnitIdKey], string.Empty, string.Empty);
  }

  void OnInterstitialDidExpire(string adUnitId) {}
  
  void OnInterstitialShown(string adUnitId) {
    // In the editor, the state resets when the ad is shown; on a device, it resets on dismissal.
    if (Application.isEditor) {
      hasAdToServe = false;
      MoPubAndroid.RequestInterstitialAd(moPubAdUnitIdMap[interstitialAdUnitIdKey], string.Empty, string.Empty);
    }
  }

  void OnInterstitialDismissed(string adUnitId) {
    if (!Application.isEditor) {
      hasAdToServe = false;
      MoPubAndroid.RequestInterstitialAd(moPubAdUnitIdMap[interstitialAdUnitIdKey], string.Empty, string.Empty);
    }
    // The caller of FetchInterstitialAd resumes here once the shown ad is closed.
    if (interstitialCallback != null) {
      interstitialCallback();
      interstitialCallback = null;
    }
  }
}
