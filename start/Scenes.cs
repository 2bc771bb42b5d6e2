// The scenes, built in code as their scene files would hold them, with every field set and every
// button wired to its handler.
using System;
using System.Collections.Generic;
using StandIn;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static class Scenes {
  public static void Register() {
    Engine.RegisterScene("home", Home);
    Engine.RegisterScene("game", Game);
  }

  #region Helpers
  private static GameObject Ui(string name, Transform parent, bool active = true) {
    var element = new GameObject(name, typeof(RectTransform));
    element.transform.parent = parent;
    element.SetActive(active);
    return element;
  }

  private static TextMeshProUGUI Text(string name, Transform parent, string text = "") {
    var element = Ui(name, parent).AddComponent<TextMeshProUGUI>();
    element.text = text;
    return element;
  }

  private static Button Button(string name, Transform parent, UnityAction onClick) {
    var element = Ui(name, parent);
    element.AddComponent<Image>();
    var button = element.AddComponent<Button>();
    if (onClick != null) button.onClick.AddListener(onClick);
    return button;
  }

  private static GameObject Image(string name, Transform parent, bool active = true) {
    var element = Ui(name, parent, active);
    element.AddComponent<Image>();
    return element;
  }

  private static GameObject Popup(string name, Transform parent, string message, UnityAction exit) {
    var popup = Ui(name, parent, false);
    Text("Message", popup.transform, message);
    Button("Exit", popup.transform, exit);
    return popup;
  }

  // A panel that fades in each time it is shown.
  private static GameObject FadePanel(string name, Transform parent) {
    var panel = Ui(name, parent, false);
    var fade = panel.AddComponent<Fade>();
    fade.objectToFade = panel.AddComponent<CanvasGroup>();
    fade.opacity = 1;
    fade.fadeSpeed = 2;
    return panel;
  }

  private static SettingsPanel Settings(GameObject panel, PoopDriverConfigs.Scene scene, UnityAction close, UnityAction soundOn, UnityAction soundOff,
      UnityAction rateApp, UnityAction noAd, UnityAction restorePurchase, string closeName) {
    var settings = panel.AddComponent<SettingsPanel>();
    settings.CurrentScene = scene;
    settings.CloseButton = Button(closeName, panel.transform, close).gameObject;
    // The sound button shown tells the state, so pressing it calls the opposite handler.
    settings.SoundOnButton = Button("SoundOn", panel.transform, soundOff).gameObject;
    settings.SoundOffButton = Button("SoundOff", panel.transform, soundOn).gameObject;
    settings.RateAppButton = Button("RateApp", panel.transform, rateApp).gameObject;
    settings.NoAdButton = Button("NoAd", panel.transform, noAd).gameObject;
    settings.RestorePurchaseButton = Button("RestorePurchase", panel.transform, restorePurchase).gameObject;
    return settings;
  }

  private static BGGradient Background() {
    var camera = new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" };
    camera.transform.position = new Vector3(0, 0, -10);
    var gradient = new GameObject("Background").AddComponent<BGGradient>();
    gradient.transform.parent = camera.transform;
    gradient.topRenderer = new GameObject("Top").AddComponent<SpriteRenderer>();
    gradient.bottomRenderer = new GameObject("Bottom").AddComponent<SpriteRenderer>();
    foreach (var part in new[] { gradient.topRenderer, gradient.bottomRenderer }) {
      part.transform.parent = gradient.transform;
      part.transform.localPosition = new Vector3(0, part == gradient.topRenderer ? 5 : -5, 10);
      part.sprite = Assets.Sprite("background", 10);
    }
    gradient.topColors = new[] { new Color(0.31f, 0.76f, 0.97f), new Color(1f, 0.72f, 0.3f), new Color(0.73f, 0.41f, 0.78f) };
    gradient.bottomColors = new[] { new Color(0.01f, 0.53f, 0.82f), new Color(0.96f, 0.49f, 0f), new Color(0.48f, 0.12f, 0.64f) };
    return gradient;
  }
  #endregion

  private static void Home() {
    var gradient = Background();
    var canvas = new GameObject("Canvas", typeof(RectTransform)).transform;
    var ui = canvas.gameObject.AddComponent<HomeUIController>();
    ui.backgroundRoad = Image("BackgroundRoad", canvas);
    ui.title = Image("Title", canvas);
    ui.controlTypeButton = Ui("ControlType", canvas, false);
    ui.controlTypeSpinButton = Button("Spin", ui.controlTypeButton.transform, null);
    ui.controlTypeTapButton = Button("Tap", ui.controlTypeButton.transform, null);
    ui.homeButtons = Ui("HomeButtons", canvas);
    Button("Settings", ui.homeButtons.transform, ui.Settings);
    Button("Share", ui.homeButtons.transform, ui.Share);
    Button("RateApp", ui.homeButtons.transform, ui.RateApp);
    Button("Leaderboard", ui.homeButtons.transform, ui.Leaderboard);
    Button("NoAd", ui.homeButtons.transform, ui.NoAd);
    ui.tapToStartButton = Button("TapToStart", canvas, ui.TapToStart);
    ui.bestLevelText = Text("BestLevel", canvas);

    ui.settingsPanel = Ui("SettingsPanel", canvas, false);
    var settings = Settings(ui.settingsPanel, PoopDriverConfigs.Scene.Home, ui.Close, ui.SoundOn, ui.SoundOff, ui.RateApp, ui.NoAd, ui.RestorePurchase, "Close");
    ui.soundOnButton = settings.SoundOnButton;
    ui.soundOffButton = settings.SoundOffButton;
    ui.resetButton = Button("ResetButton", ui.settingsPanel.transform, ui.ShowResetPopup).gameObject;
    ui.resetPopup = Ui("ResetPopup", canvas, false);
    Text("Message", ui.resetPopup.transform, "RESET YOUR PROGRESS?");
    Button("Reset", ui.resetPopup.transform, ui.Reset);
    Button("No", ui.resetPopup.transform, ui.CloseResetPopup);
    ui.noInternetPopup = Popup("NoInternetPopup", canvas, "NO INTERNET CONNECTION", ui.ExitApplication);
    ui.mask = Image("Mask", canvas, false);
    ui.loadingSpinner = Image("LoadingSpinner", canvas, false);

    var overlay = new GameObject("Overlay Canvas", typeof(RectTransform)).transform;
    var rewardsManager = overlay.gameObject.AddComponent<DailyRewardManager>();
    rewardsManager.dailyRewardsPopup = Ui("DailyRewardsPopup", overlay, false);
    rewardsManager.rewards = new List<Reward>();
    var rewardList = Ui("Rewards", rewardsManager.dailyRewardsPopup.transform).transform;
    int[] amounts = { 10, 20, 30, 40, 50, 75, 100 };
    for (int i = 0; i < amounts.Length; i++) {
      var reward = Ui("Day" + (i + 1), rewardList).AddComponent<Reward>();
      reward.rewardType = Reward.RewardType.Coin;
      reward.rewardAmountOrId = amounts[i];
      reward.checkmarkImage = Image("Checkmark", reward.transform);
      Text("Amount", reward.transform, amounts[i].ToString());
      rewardsManager.rewards.Add(reward);
    }
    Button("Claim", rewardsManager.dailyRewardsPopup.transform, ui.ClaimDailyReward);

    var home = new GameObject("Home").AddComponent<Home>();
    home.bgGradient = gradient;
    home.uiController = ui;
  }

  private static void Game() {
    var gradient = Background();
    var roads = new GameObject("Roads").AddComponent<RoadManager>();
    var wheel = new GameObject("SteeringWheel").AddComponent<SteeringWheel>();
    var tapControl = new GameObject("tapControl");
    tapControl.AddComponent<TapControl>().steeringWheel = wheel;
    tapControl.SetActive(false);
    var wheelDragZone = new GameObject("wheelDragZone");
    wheelDragZone.AddComponent<WheelDragZone>().steeringWheel = wheel;
    wheelDragZone.SetActive(false);

    var canvas = new GameObject("Canvas", typeof(RectTransform)).transform;
    var ui = canvas.gameObject.AddComponent<GameUIController>();
    ui.roads = roads.gameObject;
    ui.startTextTopPortion = Ui("StartTextTop", canvas).AddComponent<CanvasGroup>();
    ui.startTextTopPortionStartText = Text("StartText", ui.startTextTopPortion.transform, "GET READY");
    ui.startTextTopPortionLevelText = Text("Level", ui.startTextTopPortionStartText.transform);
    ui.startTextTopPortionContinueText = Text("ContinueText", ui.startTextTopPortion.transform, "KEEP GOING!");
    ui.startTextBottomPortion = Ui("StartTextBottom", canvas).AddComponent<CanvasGroup>();
    Text("Instructions", ui.startTextBottomPortion.transform, "HOLD LEFT OR RIGHT TO STEER");
    ui.touchToSteerButton = Button("TouchToSteer", canvas, ui.FadeInstructionsOnTap);

    ui.endPanel = FadePanel("EndPanel", canvas);
    var end = ui.endPanel.transform;
    ui.endPanelBG = Image("Background", end).GetComponent<Image>();
    ui.winTitleAnim = Ui("WinTitle", end).AddComponent<Animator>();
    ui.winTitleLevelCompleteText = Text("LevelComplete", ui.winTitleAnim.transform);
    ui.loseTitle = Text("LoseTitle", end, "YOU CRASHED").gameObject;
    ui.nextLevelText = Text("NextLevel", end);
    ui.coinsCollectedText = Text("CoinsCollected", end);
    ui.bestLevelText = Text("BestLevel", end);
    ui.endPanelPlayButton = Button("Play", end, ui.Play);
    ui.endPanelRetryButton = Button("Retry", end, ui.Retry);
    Button("Home", end, ui.Home);
    Button("SelectPoop", end, ui.SelectPoop);
    Button("Settings", end, ui.Settings);
    Button("Share", end, ui.Share);
    Button("RateApp", end, ui.RateApp);
    Button("Leaderboard", end, ui.Leaderboard);
    Button("WatchAd", end, ui.WatchAd);
    Button("WatchAdForCoins", end, ui.WatchAdForCoinsButton);

    ui.continuePanel = FadePanel("ContinuePanel", canvas);
    ui.continueSlider = Ui("Countdown", ui.continuePanel.transform).AddComponent<Slider>();
    ui.continueSlider.maxValue = 6;
    ui.continueSlider.value = 6;
    Button("Continue", ui.continuePanel.transform, ui.Continue);
    Button("NoThanks", ui.continuePanel.transform, ui.NoThanks);

    // The game's settings panel has no handlers for the no-ad and restore buttons.
    ui.settingsPanel = Ui("SettingsPanel", canvas, false);
    var settings = Settings(ui.settingsPanel, PoopDriverConfigs.Scene.Game, ui.SettingsClose, ui.SoundOn, ui.SoundOff, ui.RateApp, null, null, "SettingsClose");
    ui.settingsCloseButton = settings.CloseButton;
    ui.soundOnButton = settings.SoundOnButton;
    ui.soundOffButton = settings.SoundOffButton;
    ui.rateAppButton = settings.RateAppButton;
    ui.noAdButton = settings.NoAdButton;
    ui.restorePurchaseButton = settings.RestorePurchaseButton;

    ui.vehicleSelectionPanel = Ui("VehicleSelectionPanel", canvas, false);
    var shop = ui.vehicleSelectionPanel.transform;
    ui.currentBalanceAmount = Text("Balance", shop);
    Button("CloseButton", shop, ui.CloseButton);
    var vehicles = Ui("Vehicles", shop).transform;
    var names = Enum.GetNames(typeof(PoopDriverConfigs.Vehicle));
    for (int i = 0; i < names.Length; i++) {
      var vehicle = Ui(names[i], vehicles).AddComponent<Vehicle>();
      // The first seven are owned from the start; the rest cost coins.
      vehicle.cost = i < 7 ? 0 : 50 * (i - 6);
      vehicle.vehicleIcon = Image("VehicleIcon", vehicle.transform).GetComponent<Image>();
      vehicle.lockIcon = Image("LockIcon", vehicle.transform).GetComponent<Image>();
      vehicle.coinIcon = Image("CoinIcon", vehicle.transform).GetComponent<Image>();
      vehicle.watchAdIcon = Image("WatchAdIcon", vehicle.transform).GetComponent<Image>();
      vehicle.ownedCheckmark = Image("OwnedCheckmark", vehicle.transform).GetComponent<Image>();
      vehicle.costText = Text("Cost", vehicle.transform);
      vehicle.watchAdButton = Button("WatchAdButton", vehicle.transform, ui.WatchAdForVehicleButton);
      Button("Select", vehicle.transform, ui.SelectVehicleButton);
    }

    ui.noInternetPopup = Popup("NoInternetPopup", canvas, "NO INTERNET CONNECTION", ui.ExitApplication);
    ui.mask = Image("Mask", canvas, false);
    ui.loadingSpinner = Image("LoadingSpinner", canvas, false);

    var manager = new GameObject("GameManager").AddComponent<GameManager>();
    manager.bgGradient = gradient;
    manager.roadManager = roads;
    manager.uiController = ui;
    manager.controls = wheel;
    manager.wheelDragZone = wheelDragZone;
    manager.tapControl = tapControl;
    manager.vehiclesList = vehicles;
  }
}
