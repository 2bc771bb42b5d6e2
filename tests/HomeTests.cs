/*
 * Covers the home scene and moves between scenes. Launch(online: true) points the internet check
 * at a loopback page that answers and counts requests, while a plain Launch points it at a closed
 * port, so the check fails. Tests flip between the two to compare the daily reward, ads, mask and
 * popups online and offline. They also cover settings, reset, rating, sharing, going to the game
 * and back, quitting and the Continue and watch-ad paths, checking the sound, ad, store and share
 * lines the host prints to Engine.Printed.
 */
using System.IO;
using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;

public class HomeTests : GameTest {
  [Fact]
  public void AnOnlineLaunchShowsTheDailyRewardStartsTheAdsAndHidesTheSpinner() {
    // The loopback page answers with status 200, so the internet check passes.
    Launch(online: true);
    PlayerPrefs.SetInt("currentLevel", 3);
    // Sound is saved as 0 before Open, so the music starts at volume 0 and settings offer
    // SoundOff.
    PlayerPrefs.SetFloat("sound", 0);

    var screen = Open("home");

    Assert.True(Printed("sound: BGMusic volume 0 (looping)"));
    Assert.Contains("SettingsPanel/SoundOff [button]", Do("click Settings"));
    // With level 3 saved, the best level shown is 2.
    Assert.Contains("Canvas/BestLevel \"BEST LEVEL\\n2\"", screen);
    Assert.Contains("DailyRewardsPopup/Claim [button]", screen);
    Assert.True(Printed("ad: banner YOUR_MOPUB_ANDROID_BANNER_AD_UNIT_ID at TopCenter"));
    // One online launch counts one load and makes exactly one request to the page.
    Assert.Equal(1, PlayerPrefs.GetInt("timesLoaded"));
    Assert.Equal(1, Page.Requests);
    // Once the check passes, the mask and the spinner are both gone.
    Assert.DoesNotContain("Canvas/Mask", screen);
    Assert.DoesNotContain("Canvas/LoadingSpinner", screen);
  }

  [Fact]
  public void AnOfflineLaunchShowsTheNoInternetPopupAndKeepsTheMask() {
    // Offline: the check goes to a port nothing listens on.
    Launch();

    var screen = Open("home");

    Assert.Contains("Canvas/NoInternetPopup/Exit [button]", screen);
    // The mask stays over the screen while the no-internet popup is shown.
    Assert.Contains("Canvas/Mask [image]", screen);
    Assert.DoesNotContain("LoadingSpinner", screen);
    Assert.DoesNotContain("DailyRewardsPopup", screen);
    // Offline there is no banner and no daily reward popup.
    Assert.False(Printed("ad: banner"));
    // Only a successful check counts as a load.
    Assert.Equal(0, PlayerPrefs.GetInt("timesLoaded"));
  }

  [Fact]
  public void ClaimingTheDailyRewardPaysThatDayAndWaitsADayForTheNext() {
    Launch(online: true);
    PlayerPrefs.SetInt("coins", 5);
    // Day index 2 pays 30: 5 + 30 = 35, and the index moves on to 3.
    PlayerPrefs.SetInt("dailyRewardIndex", 2);
    Open("home");

    Assert.DoesNotContain("DailyRewardsPopup", Do("click Claim"));
    // The claim pays at once and saves the new balance.
    Assert.Equal(35, PlayerPrefs.GetInt("coins"));
    Assert.Equal(3, PlayerPrefs.GetInt("dailyRewardIndex"));

    // Relaunching right after a claim does not show the popup again, since a day has not passed.
    Launch(online: true);
    Assert.DoesNotContain("DailyRewardsPopup", Open("home"));
  }

  [Fact]
  public void TheInterstitialIsShownAsSoonAsItLoadsFromTheThirdOnlineLaunch() {
    // Page is kept across launches, so the three launches hit the same page and count up the same
    // load total.
    Launch(online: true);
    Open("home");
    Launch(online: true);
    Open("home");
    Assert.False(Printed("ad: interstitial"));

    // The interstitial appears only on the third online load.
    Launch(online: true);
    Open("home");
    Assert.True(Printed("ad: interstitial"));
  }

  [Fact]
  public void SettingsHideTheHomeScreenAndCloseBringsItBack() {
    Launch();
    PlayerPrefs.SetInt("currentLevel", 5);
    Open("home");

    var screen = Do("click Settings");
    // Settings hide every home element, including the best-level text.
    Assert.DoesNotContain("BackgroundRoad", screen);
    Assert.DoesNotContain("Title", screen);
    Assert.DoesNotContain("HomeButtons", screen);
    Assert.DoesNotContain("TapToStart", screen);
    Assert.DoesNotContain("BEST LEVEL", screen);

    screen = Do("click Close");
    Assert.Contains("Canvas/BackgroundRoad", screen);
    Assert.Contains("Canvas/Title", screen);
    Assert.Contains("Canvas/HomeButtons/Settings", screen);
    Assert.Contains("Canvas/TapToStart", screen);
    // With level 5 saved, the best level shown is 4.
    Assert.Contains("\"BEST LEVEL\\n4\"", screen);
  }

  [Fact]
  public void SoundOffIsSavedAppliedAndSwitchedBackOnInBothScenes() {
    Launch();
    Open("home");
    Do("click Settings");

    // The button shown as SoundOn is the one that turns sound off: it saves 0, plays its click at
    // volume 0 and is replaced by SoundOff.
    var screen = Do("click SoundOn");
    Assert.Equal(0f, PlayerPrefs.GetFloat("sound", 1));
    // The click sound is the last line printed, at the new volume 0.
    Assert.Equal("sound: ButtonClick volume 0", Engine.Printed.Last());
    Assert.Contains("SettingsPanel/SoundOff [button]", screen);
    Assert.DoesNotContain("SettingsPanel/SoundOn", screen);

    // After a relaunch the saved volume also applies in the game scene.
    Launch();
    Open("game");
    // The game's start sound plays at the saved volume 0.
    Assert.True(Printed("sound: Start volume 0"));
    Crash();
    Do("click NoThanks");
    Assert.Contains("SettingsPanel/SoundOff [button]", Do("click Settings"));
    screen = Do("click SoundOff");
    Assert.Equal(1f, PlayerPrefs.GetFloat("sound"));
    Assert.Equal("sound: ButtonClick volume 1", Engine.Printed.Last());
    Assert.Contains("SettingsPanel/SoundOn [button]", screen);
  }

  [Fact]
  public void ResetSetsTheLevelBackToOneAndNoKeepsIt() {
    Launch();
    PlayerPrefs.SetInt("currentLevel", 7);
    Open("home");
    Do("click Settings");

    // Reset asks first through a popup.
    Assert.Contains("ResetPopup/Reset [button]", Do("click ResetButton"));
    Assert.DoesNotContain("ResetPopup", Do("click No"));
    // Choosing No closes the popup and keeps level 7.
    Assert.Equal(7, PlayerPrefs.GetInt("currentLevel"));

    Do("click ResetButton");
    Assert.DoesNotContain("ResetPopup", Do("click Reset"));
    // Confirming sets the saved level back to 1.
    Assert.Equal(1, PlayerPrefs.GetInt("currentLevel"));
  }

  [Fact]
  public void RateAppOpensTheStoreReviewPage() {
    Launch();
    Open("home");

    Do("click RateApp");

    Assert.True(Printed("store: the review page opens"));
  }

  [Fact]
  public void ShareWritesAScreenshotAndOpensTheShareSheetWithTheLevel() {
    Launch();
    PlayerPrefs.SetInt("currentLevel", 4);
    Open("game");
    Crash();
    Do("click NoThanks");

    Do("click Share");

    // The screenshot is written under the persistent data path with the configured file name.
    var path = Path.Combine(Application.persistentDataPath, PoopDriverConfigs.androidShareScreenshotFileName);
    Assert.Equal(new byte[] { 137, 80, 78, 71 }, File.ReadAllBytes(path).Take(4));
    // The share text carries level 4 and the screenshot path.
    Assert.True(Printed($"OMG! I am on Level 4 in Food Driver Can you do better? [{path}]"));
  }

  [Fact]
  public void TapToStartOpensTheGameAndHomeReturnsWithoutCheckingAgain() {
    Launch(online: true);
    Open("home");

    // TapToStart switches the scene to game.
    Assert.Contains("scene: game", Do("click TapToStart"));
    Crash();
    Do("click NoThanks");
    var screen = Do("click Home");

    Assert.Contains("scene: home", screen);
    Assert.DoesNotContain("Canvas/Mask", screen);
    // Coming home again makes no new request, and the banner and music each start only once in the
    // whole run.
    Assert.Equal(1, Page.Requests);
    Assert.Single(Engine.Printed, line => line.StartsWith("ad: banner"));
    Assert.Single(Engine.Printed, line => line.StartsWith("sound: BGMusic"));
  }

  [Fact]
  public void ExitQuitsTheAppAndTheGameSavesTheShopOnQuit() {
    Launch();
    Open("home");
    Do("click Exit");
    // Exit ends the app, which the host reports through Engine.HasQuit.
    Assert.True(Engine.HasQuit);

    // Quitting right after the switch: the game scene has started, so the quit saves the shop.
    Launch();
    Open("home");
    Assert.Contains("\"LEVEL 1\"", Do("click TapToStart"));
    Do("quit");
    // Quitting right after the switch still saves a non-empty shop string and prints no exception.
    Assert.NotEqual("", PlayerPrefs.GetString("vehicleBuyStates"));
    Assert.False(Printed("Exception"));

    Launch();
    PlayerPrefs.SetInt("coins", 100);
    Open("game");
    Crash();
    Do("click NoThanks");
    Do("click SelectPoop");
    Do("click Broccoli/Select");
    Do("quit");
    // Index 7 of the saved states is Broccoli, bought with the 100 coins, and the quit also saves
    // it as the selected vehicle.
    Assert.Equal(PoopDriverConfigs.VehicleBuyState.Owned, Newtonsoft.Json.JsonConvert.DeserializeObject<PoopDriverConfigs.VehicleBuyState[]>(PlayerPrefs.GetString("vehicleBuyStates"))[7]);
    Assert.Equal(7, PlayerPrefs.GetInt("selectedVehicle"));
  }

  [Fact]
  public void ContinueOnlineShowsAnAdThenTheShortenedCourseOnceAndOfflineShowsThePopup() {
    Launch(online: true);
    PlayerPrefs.SetInt("currentLevel", 3);
    Open("home");
    Do("click TapToStart");
    Do("wait 0.1");
    Player.position = GameObject.FindGameObjectWithTag("Coin").transform.position;
    Do("wait 0.1");
    // The player is put on the third piece (child 2) before crashing, so the crash comes two
    // pieces into the course.
    Player.position = GameObject.Find("Roads").transform.GetChild(2).position;
    Crash();

    Do("click Continue");
    var screen = Do("wait 0.1");
    Assert.True(Printed("ad: interstitial"));
    // Continuing on level 3 leaves 3 - 2 + 3 = 4 pieces: the two passed middle pieces are dropped.
    Assert.Equal(3 - 2 + 3, GameObject.Find("Roads").transform.childCount);
    Assert.Contains("StartTextTop/ContinueText \"KEEP GOING!\"", screen);
    Assert.DoesNotContain("LEVEL 3", screen);
    // The continued course shows KEEP GOING! instead of the level, and the coin collected before
    // the crash still counts.
    Assert.Equal(1, Manager.coinsCollected);
    // A second crash goes straight to the end panel, so Continue is offered once per round.
    Assert.Contains("EndPanel/Retry", Crash());

    Launch();
    Open("game");
    Crash();
    // Offline, Continue opens the no-internet popup instead.
    Assert.Contains("NoInternetPopup/Exit [button]", Do("click Continue"));
  }

  [Fact]
  public void WatchingAnAdForCoinsOnlineAddsTwentyAndOfflineShowsThePopup() {
    Launch(online: true);
    PlayerPrefs.SetInt("coins", 3);
    Open("game");
    Crash();
    Do("click NoThanks");
    Do("click WatchAdForCoins");
    // Watching the ad online adds 20: 3 + 20 = 23.
    Assert.Equal(23, PlayerPrefs.GetInt("coins"));
    Assert.Contains("Balance \"<sprite=\"coin\" index=0> 23\"", Do("click SelectPoop"));

    Launch();
    Open("game");
    Crash();
    Do("click NoThanks");
    // Offline, the ad button shows the popup and the balance stays at 23.
    Assert.Contains("NoInternetPopup/Exit [button]", Do("click WatchAdForCoins"));
    Assert.Equal(23, PlayerPrefs.GetInt("coins"));
  }
}
