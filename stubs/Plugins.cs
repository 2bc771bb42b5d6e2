// Stand-ins for the ad SDK (MoPubManager, MoPubBase, MoPubAndroid) and the native share plug-in
// (Prime31.EtceteraAndroid). Like the real SDK, the ads answer on a later frame, never inside the
// call; a banner, a shown ad and the share sheet each print a line.
using System;
using StandIn;

public static class MoPubManager {
  public static event Action<string> OnSdkInitalizedEvent;
  public static event Action<string> OnInterstitialLoadedEvent;
  public static event Action<string, string> OnInterstitialFailedEvent;
  public static event Action<string> OnInterstitialExpiredEvent;
  public static event Action<string> OnInterstitialShownEvent;
  public static event Action<string> OnInterstitialDismissedEvent;

  internal static void SdkInitialized(string adUnitId) => OnSdkInitalizedEvent?.Invoke(adUnitId);
  internal static void InterstitialLoaded(string adUnitId) => OnInterstitialLoadedEvent?.Invoke(adUnitId);
  internal static void InterstitialShown(string adUnitId) => OnInterstitialShownEvent?.Invoke(adUnitId);
  internal static void InterstitialDismissed(string adUnitId) => OnInterstitialDismissedEvent?.Invoke(adUnitId);
}

public class MoPubBase {
  public class SdkConfiguration {
    public string AdUnitId;
  }

  public enum AdPosition {
    TopCenter
  }
}

public class MoPubAndroid : MoPubBase {
  public static void InitializeSdk(SdkConfiguration configuration) =>
    Engine.Later(() => MoPubManager.SdkInitialized(configuration.AdUnitId));

  public static void LoadBannerPluginsForAdUnits(string[] adUnitIds) { }
  public static void LoadInterstitialPluginsForAdUnits(string[] adUnitIds) { }

  public static void CreateBanner(string adUnitId, AdPosition position) => Engine.Print($"ad: banner {adUnitId} at {position}");

  public static void RequestInterstitialAd(string adUnitId, string keywords, string userDataKeywords) =>
    Engine.Later(() => MoPubManager.InterstitialLoaded(adUnitId));

  // The ad is shown on the next frame and closed on the one after.
  public static void ShowInterstitialAd(string adUnitId) => Engine.Later(() => {
    Engine.Print($"ad: interstitial {adUnitId} shown");
    MoPubManager.InterstitialShown(adUnitId);
    Engine.Later(() => MoPubManager.InterstitialDismissed(adUnitId));
  });
}

namespace Prime31 {
  public static class EtceteraAndroid {
    public static void shareWithNativeShareIntent(string text, string subject, string chooserTitle, string imagePath) =>
      Engine.Print($"share sheet \"{chooserTitle}\": {text} [{imagePath}]");

    public static void openReviewPageInPlayStore(bool openInBrowser) => Engine.Print("store: the review page opens");
  }
}
