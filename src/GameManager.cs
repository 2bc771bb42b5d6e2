/*
 * Runs a play session as a state machine driven by Update. Initializing spawns the player and
 * wires its events and the UI's events. ResetGame then builds the course and sets Ready, and
 * StartGame switches to Playing, where steering is copied to the player and LateUpdate follows it
 * with the camera. Player events lead either to a one-time continue offer and then the lose panel,
 * or through the finish line and toilet to the win panel. Coins, level, sound, vehicle buy states
 * and the selected vehicle persist in PlayerPrefs, with buy states stored as a JSON list in
 * vehiclesList child order.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;
using Newtonsoft.Json;

public class GameManager : MonoBehaviour {
  public enum GameState {
    Initializing,
    Ready,
    Playing,
    Win,
    Lose,
    Continue,
    Retry
  }

  public BGGradient bgGradient;
  public RoadManager roadManager;
  public Player playerUnit;
  public GameUIController uiController;
  public SteeringWheel controls;
  public GameObject wheelDragZone;
  public GameObject tapControl;
  public Transform vehiclesList;
  public GameState gameState;
  public int coinsCollected;                   // Coins collected in the current session

  private List<Coin> _coins;
  [SerializeField] private int _currentLevel = 1;         // Current level opend
  [SerializeField] private int _bestLevel = 1;            // All time best level
  [SerializeField] private int _selectedVehicleId;
  /// <summary>
  /// True allows one continue offer after a death. It is cleared when the offer is shown and set
  /// again on a fresh run or when the offer is declined or times out.
  /// </summary>
  [SerializeField] private bool _ableToContinue = true;
  /// <summary>
  /// Countdown in seconds for the continue offer; after the first offer it is reset to the slider's
  /// maxValue.
  /// </summary>
  private float _timeForContinue = 6f;
  [SerializeField] private PoopDriverConfigs.ControlType _controlType;
  [SerializeField] private int _crashedRoadSiblingIndex;  // Where the player died, only used for continue
  private List<Vehicle> _vehicles;
  /// <summary>
  /// One buy state per child of vehiclesList, in child order, stored as JSON under
  /// "vehicleBuyStates".
  /// </summary>
  private List<PoopDriverConfigs.VehicleBuyState> _vehiclesBuyState;
  /// <summary>
  /// The vehicle currently showing the checkmark, so the next selection can clear it.
  /// </summary>
  private Vehicle _lastSelectedVehicle;
  /// <summary>
  /// In-memory copy of the "coins" PlayerPrefs value, updated whenever coins are spent or rewarded.
  /// </summary>
  private int _currentCoinBalance;
  private float _defaultFixedTimeStep;
  /// <summary>
  /// If not set in the inspector, it is found by the Toilet tag after the first course is
  /// generated.
  /// </summary>
  [SerializeField] private Toilet _toiletRef;
  private string _poopsSpriteFolderPath = "poop_sprites/";

  #region Main Methods
  private void Awake() {
    // Captured once so that ResetFixedTimeStep can restore the physics step on every reset.
    _defaultFixedTimeStep = Time.fixedDeltaTime;
    bgGradient.CycleGradient();
  }

  private void Start() {
    gameState = GameState.Initializing;
    _coins = new List<Coin>();
    _vehicles = new List<Vehicle>();

    // Buy states must load before CheckVehicleBuyStates, which reads them alongside _vehicles by
    // child index.
    LoadVehicleBuyStates();

    for (int i = 0; i < vehiclesList.childCount; i++) {
      _vehicles.Add(vehiclesList.GetChild(i).GetComponent<Vehicle>());
    }

    CheckVehicleBuyStates();
    GetPlayerCurrency();
    LoadPlayerPrefs();
  }

  private void Update() {
    switch (gameState) {
      // Initializing and Ready each last one frame. InitializeGame ends in ResetGame, which sets
      // Ready, and the next Update starts the run.
      case GameState.Initializing:
        InitializeGame();
        break;
      case GameState.Ready:
        StartGame();
        break;
      case GameState.Playing:
        playerUnit.degrees = controls.degrees;
        break;
      case GameState.Win:
        break;
      case GameState.Lose:
        break;
      case GameState.Continue:
        UpdateContinueSlider();
        break;
      case GameState.Retry:
        break;
      default:
        break;
    }
  }
  /// <summary>
  /// Runs after Update, so the camera uses the player's position for this frame: slightly below it,
  /// at z = -10. Following stops once the state leaves Playing, for example when OnStopCamera sets
  /// Win.
  /// </summary>
  private void LateUpdate() {
    switch (gameState) {
      case GameState.Playing:
        Camera.main.transform.position = new Vector3(playerUnit.transform.position.x, playerUnit.transform.position.y - 0.1f, -10f);
        break;
      default:
        break;
    }
  }
  #endregion

  #region Data
  private void LoadPlayerPrefs() {
    _controlType = PoopDriverConfigs.ControlType.Tap;      // currently fixed
    _currentLevel = PlayerPrefs.GetInt("currentLevel", 1);
    // One stored volume drives both sfx and music. A value of 0 shows the sound-off button; any
    // other value shows the sound-on button.
    float soundVolume = PlayerPrefs.GetFloat("sound", 1f);

    PrefabSingleton<AudioManager>.Instance.SetSfxVolume(soundVolume);
    PrefabSingleton<AudioManager>.Instance.SetMusicVolume(soundVolume);

    if (soundVolume == 0f) {
      uiController.soundOnButton.SetActive(false);
      uiController.soundOffButton.SetActive(true);
    }
    else {
      uiController.soundOffButton.SetActive(false);
      uiController.soundOnButton.SetActive(true);
    }
  }
  #endregion

  #region Game State
  private void InitializeGame() {
    // The player is spawned from the Resources prefab, and every player and UI event is wired here
    // once, because the Initializing state is left right after this call.
    playerUnit = Instantiate(Resources.Load("prefabs/player") as GameObject).GetComponent<Player>();

    // Initialize callbacks
    playerUnit.OnPlayerDied += OnPlayerDied;
    playerUnit.OnAfterDeathAnimation += OnAfterDeathAnimation;
    playerUnit.OnPlayerCrossFinishLine += OnPlayerCrossFinishLine;
    playerUnit.OnStopCamera += OnStopCamera;
    playerUnit.OnTouchToilet += OnTouchToilet;
    playerUnit.OnInsideToiletBowl += OnInsideToiletBowl;
    uiController.OnPlay += ResetGame;
    uiController.OnResumeAfterContinue += ResumeGameAfterContinue;
    uiController.OnContinue += ContinueGame;
    uiController.OnNoThanks += ShowRetryPanelFromContinue;
    uiController.OnSelectVehicle += OnSelectVehicle;
    uiController.OnCloseButton += OnCloseButton;
    uiController.OnSelectPoop += OnSelectPoop;
    uiController.OnWatchAd += OnWatchAd;

    _selectedVehicleId = PlayerPrefs.GetInt(PoopDriverConfigs.selectedVehicleIdPlayerPrefsCode, 0);

    if (_controlType == PoopDriverConfigs.ControlType.WheelDrag) {
      wheelDragZone.SetActive(true);
    }
    else {
      tapControl.SetActive(true);
      // With tap control the steering wheel stays active but is moved to y = -1000, off screen;
      // ResetGame still resets and reactivates it.
      controls.transform.position = new Vector3(controls.transform.position.x, -1000f, controls.transform.position.z);
    }

    // The first course is generated fresh: it is not a continue and not a win, so the gradient is
    // not cycled again after Awake.
    ResetGame(true, false, false);
  }

  private void ResetFixedTimeStep() {
    Time.fixedDeltaTime = _defaultFixedTimeStep;
  }

  private void LoadVehicle() {
    int currentVehicleId = playerUnit.GetCurrentVehicleId();
    // A value of -1 means no vehicle id has been set on the player yet. The sprite is reloaded
    // from Resources, by the Vehicle enum name of the selected id, only when the id changes.
    if (currentVehicleId == -1 || currentVehicleId != _selectedVehicleId) {
      PoopDriverConfigs.Vehicle selectedVehicle = (PoopDriverConfigs.Vehicle)_selectedVehicleId;
      Sprite vehicleSprite = Resources.Load<Sprite>(_poopsSpriteFolderPath + selectedVehicle.ToString());
      playerUnit.SetPlayerSprite(vehicleSprite);
      playerUnit.SetCurrentVehicleId(_selectedVehicleId);
    }
    playerUnit.EnablePlayerSpriteRenderer();
  }

  private void StartGame() {
    gameState = GameState.Playing;
    playerUnit.Move();
  }
  #endregion

  #region Player Sequence
  void OnPlayerDied(int crashedRoadSiblingIndex) {
    // Kept for a later continue, where ResetGame subtracts it from the level to choose what to
    // regenerate.
    _crashedRoadSiblingIndex = crashedRoadSiblingIndex;
    PrefabSingleton<AudioManager>.Instance.PlaySfxClip(AudioManager.SfxClip.HitWall);
    playerUnit.Stop();
    playerUnit.StopParticleSystem();
    playerUnit.PlayDeathAnimation();
  }

  void OnAfterDeathAnimation() {
    uiController.StopTextTopPortionCoroutine();
    uiController.StopTextBottomPortionCoroutine();
    uiController.startTextTopPortion.gameObject.SetActive(false);
    uiController.startTextBottomPortion.gameObject.SetActive(false);

    // Only one continue is offered per run: the flag is cleared here and is set again only on a
    // fresh run or when the offer is declined or times out.
    if (!_ableToContinue) {
      ShowEndPanel(false);
    }
    else {
      _ableToContinue = false;
      uiController.continuePanel.gameObject.SetActive(true);
      gameState = GameState.Continue;
    }
  }

  void UpdateContinueSlider() {
    // With 6 seconds on the clock, the offer expires about 6 seconds after the death animation and
    // then shows the lose panel.
    _timeForContinue -= Time.deltaTime;
    uiController.continueSlider.value = _timeForContinue;

    if (uiController.continueSlider.value <= 0f) {
      ShowRetryPanelFromContinue();
    }
  }

  void OnPlayerCrossFinishLine() {
    PrefabSingleton<AudioManager>.Instance.PlaySfxClip(AudioManager.SfxClip.TadaVictory);

    playerUnit.Stop();
    // The state stays Playing here, so the camera keeps following the falling player until
    // OnStopCamera sets Win.
    playerUnit.StartGravity();
    controls.gameObject.SetActive(false);
  }

  void OnStopCamera() {
    gameState = GameState.Win;
  }

  void OnInsideToiletBowl() {
    playerUnit.StopGravity();
    _toiletRef.PlaySplashAnimation();
  }

  /// <summary>
  /// Sequence after touching the toilet: the splash sound, a one-second pause, the cheer, then the
  /// win panel.
  /// </summary>
  private IEnumerator WaterSplashCoroutine() {
    PrefabSingleton<AudioManager>.Instance.PlaySfxClip(AudioManager.SfxClip.WaterSplash);

    yield return new WaitForSeconds(1f);

    PrefabSingleton<AudioManager>.Instance.PlaySfxClip(AudioManager.SfxClip.CrowdCheer);
    ShowEndPanel(true);
  }

  void OnTouchToilet() {
    StartCoroutine(WaterSplashCoroutine());
  }

  #endregion

  #region Game Rules
  /// <summary>
  /// generateCourse clears and regenerates the roads. continued keeps this run's coins and continue
  /// flag and regenerates from a lower index. victory cycles the background gradient. Every call
  /// ends in Ready, so the next Update starts the run.
  /// </summary>
  void ResetGame(bool generateCourse, bool continued, bool victory) {
    ResetFixedTimeStep();
    LoadVehicle();

    if (playerUnit != null) {
      playerUnit.Respawn();
      Camera.main.transform.position = new Vector3(playerUnit.transform.position.x, playerUnit.transform.position.y - 0.1f, -10f);
    }

    if (generateCourse) {
      int roadIndexToGenerate = _currentLevel;

      if (continued) {  // generate previous section when failed
        // For example, level 5 with a crash at sibling index 2 generates with 3, while a crash
        // index of 7 gives Max(0, -2) = 0.
        roadIndexToGenerate = Mathf.Max(0, roadIndexToGenerate - _crashedRoadSiblingIndex);
      }
      else {
        _ableToContinue = true;
        coinsCollected = 0;
      }

      roadManager.ClearRoads();

      roadManager.GenerateRoads(roadIndexToGenerate);
      // Runs after GenerateRoads so that coins placed by it are found and counted.
      SubscribeToCoins();

      if (_toiletRef == null) {
        _toiletRef = GameObject.FindGameObjectWithTag("Toilet").GetComponent<Toilet>();
      }
    }

    if (victory) {
      bgGradient.CycleGradient();
    }

    controls.ResetSteeringWheel();
    controls.gameObject.SetActive(true);
    playerUnit.ResetPlayerDegrees();

    uiController.startTextTopPortion.gameObject.SetActive(false);
    uiController.startTextBottomPortion.gameObject.SetActive(false);

    if (continued) {
      uiController.startTextTopPortionStartText.gameObject.SetActive(false);
      uiController.startTextTopPortionContinueText.gameObject.SetActive(true);
    }
    else {
      uiController.startTextTopPortionStartText.gameObject.SetActive(true);
      uiController.startTextTopPortionContinueText.gameObject.SetActive(false);
      uiController.startTextTopPortionLevelText.text = "LEVEL " + _currentLevel;
    }

    uiController.startTextTopPortion.gameObject.SetActive(true);
    uiController.startTextBottomPortion.gameObject.SetActive(true);
    uiController.StartTextTopPortionCoroutine(0f, 0.5f, 1.5f);
    uiController.StartTextBottomPortionCoroutine(0f, 0.5f, 3.5f);

    uiController.touchToSteerButton.interactable = true;
    uiController.endPanel.gameObject.SetActive(false);
    uiController.continuePanel.SetActive(false);

    PrefabSingleton<AudioManager>.Instance.PlaySfxClip(AudioManager.SfxClip.Start);
    gameState = GameState.Ready;
  }

  void ContinueGame() {
    // Retry has no Update work, so the game waits here under the mask until the UI raises
    // OnResumeAfterContinue.
    gameState = GameState.Retry;
    uiController.SetMask(true);
  }

  void ResumeGameAfterContinue() {
    uiController.SetMask(false);
    // Resets the countdown for any later offer before regenerating the course as a continue.
    _timeForContinue = uiController.continueSlider.maxValue;
    ResetGame(true, true, false);
  }

  void OnWatchAd() {
    // RewardCoins runs as the ad callback.
    PrefabSingleton<AdManager>.Instance.FetchInterstitialAd(RewardCoins);
  }

  /// <summary>
  /// Adds the ad reward to the stored balance and mirrors it in _currentCoinBalance and in the
  /// balance text, using the TextMeshPro coin sprite tag.
  /// </summary>
  private void RewardCoins() {
    var currentBalance = PlayerPrefs.GetInt("coins", 0);
    PlayerPrefs.SetInt("coins", currentBalance + PoopDriverConfigs.coinsRewardedForWatchingAd);
    _currentCoinBalance = currentBalance + PoopDriverConfigs.coinsRewardedForWatchingAd;
    uiController.currentBalanceAmount.text = "<sprite=\"coin\" index=0> " + _currentCoinBalance.ToString();
  }

  void OnCollectCoin() {
    coinsCollected++;
    PrefabSingleton<AudioManager>.Instance.PlaySfxClip(AudioManager.SfxClip.GetCoin);
  }

  void SubscribeToCoins() {
    // Each call subscribes every active object tagged Coin and appends it to _coins; OnDestroy
    // later unsubscribes them.
    GameObject[] coins = GameObject.FindGameObjectsWithTag("Coin");
    foreach (GameObject coin in coins) {
      Coin coinComponent = coin.GetComponent<Coin>();
      coinComponent.OnCollectCoin += OnCollectCoin;
      _coins.Add(coinComponent);
    }
  }

  void ShowEndPanel(bool win) {
    // Update ending panel UI text
    uiController.endPanelPlayButton.gameObject.SetActive(false);
    uiController.endPanelRetryButton.gameObject.SetActive(false);

    // Written before the win increment, so it shows the level just played.
    uiController.nextLevelText.text = "LEVEL " + _currentLevel;
    uiController.coinsCollectedText.text = "COLLECTED " + coinsCollected + " <sprite=\"coin\" index=0>";

    // This run's coins are added to the stored balance on both a win and a loss; for example, 120
    // stored plus 15 collected saves 135.
    var currentBalance = PlayerPrefs.GetInt("coins", 0);
    PlayerPrefs.SetInt("coins", currentBalance + coinsCollected);
    _currentCoinBalance = currentBalance + coinsCollected;

    if (win) {
      gameState = GameState.Win;
      uiController.winTitleLevelCompleteText.text = "LEVEL " + _currentLevel + "\nCOMPLETE!";
      // Only a win advances and saves the level.
      _currentLevel++;
      PlayerPrefs.SetInt("currentLevel", _currentLevel);
      uiController.winTitleAnim.gameObject.SetActive(true);
      uiController.endPanelPlayButton.gameObject.SetActive(true);
      uiController.loseTitle.SetActive(false);
    }
    else {
      gameState = GameState.Lose;
      uiController.winTitleAnim.gameObject.SetActive(false);
      uiController.endPanelRetryButton.gameObject.SetActive(true);
      uiController.loseTitle.SetActive(true);
    }

    uiController.endPanel.SetActive(true);
    if (win) {
      uiController.winTitleAnim.SetTrigger("InAndOut");
    }
  }

  void ShowRetryPanelFromContinue() {
    // Declining the continue or letting it time out resets the flag and the countdown, then shows
    // the lose panel.
    _ableToContinue = true;
    uiController.continuePanel.SetActive(false);
    _timeForContinue = uiController.continueSlider.maxValue;
    ShowEndPanel(false);
  }
  #endregion

  #region Shop Logic
  void LoadVehicleBuyStates() {
    _vehiclesBuyState = new List<PoopDriverConfigs.VehicleBuyState>();
    // GetString returns an empty string when the key is absent, which marks new player data.
    var vehicleBuyStates = PlayerPrefs.GetString("vehicleBuyStates");

    // if no previous player data found, create new vehicleBuyStates
    if (vehicleBuyStates == string.Empty) {
      // Add default vehicles that are owned (purchased state "Owned") to _vehiclesBuyState
      for (int i = 0; i < 7; i++) {
        _vehiclesBuyState.Add(PoopDriverConfigs.VehicleBuyState.Owned); // 0 - 6 are the ones that are owned beforehand
      }

      // Add vehicles unlockable by coins
      for (int i = 7; i < vehiclesList.childCount; i++) {
        _vehiclesBuyState.Add(PoopDriverConfigs.VehicleBuyState.CoinLocked);
      }

      var serializedVehicleBuyStates = JsonConvert.SerializeObject(_vehiclesBuyState, Formatting.Indented);
      PlayerPrefs.SetString("vehicleBuyStates", serializedVehicleBuyStates);
    }
    else {  // Use stored player data
      _vehiclesBuyState = JsonConvert.DeserializeObject<List<PoopDriverConfigs.VehicleBuyState>>(vehicleBuyStates);

      // Vehicles added since the states were saved get the same states as new player data
      for (int i = _vehiclesBuyState.Count; i < vehiclesList.childCount; i++) {
        // For example, 10 saved states and 12 children adds two CoinLocked entries; a saved list
        // longer than the children is kept as it is.
        _vehiclesBuyState.Add(i < 7 ? PoopDriverConfigs.VehicleBuyState.Owned : PoopDriverConfigs.VehicleBuyState.CoinLocked);
      }
    }

    // The same key as PoopDriverConfigs.selectedVehicleIdPlayerPrefsCode, which InitializeGame and
    // SaveBuyState use for the selected vehicle.
    _selectedVehicleId = PlayerPrefs.GetInt("selectedVehicle", 0);  // current unity poop as default
  }

  void CheckVehicleBuyStates() {
    // Gives each vehicle its child index as its id and applies its saved buy state to the shop UI.
    // Owned shows the name instead of a price, CoinLocked keeps the price and coin icon, and
    // WatchAdLocked shows the ad button with "X" and the cost.
    for (int i = 0; i < vehiclesList.childCount; i++) {
      Vehicle vehicle = _vehicles[i];
      vehicle.id = i;
      vehicle.buyState = _vehiclesBuyState[i];
      vehicle.costText.text = vehicle.cost.ToString();

      switch (vehicle.buyState) {
        case PoopDriverConfigs.VehicleBuyState.Owned:
          vehicle.costText.text = vehicle.name;
          vehicle.costText.rectTransform.sizeDelta = new Vector2(120f, 50f);

          vehicle.costText.rectTransform.localPosition = new Vector3(5f, -1.2f, 0);
          vehicle.coinIcon.gameObject.SetActive(false);
          vehicle.lockIcon.gameObject.SetActive(false);
          vehicle.watchAdIcon.gameObject.SetActive(false);
          vehicle.watchAdButton.gameObject.SetActive(false);
          break;
        case PoopDriverConfigs.VehicleBuyState.CoinLocked:
          vehicle.vehicleIcon.gameObject.SetActive(false);
          vehicle.watchAdIcon.gameObject.SetActive(false);
          vehicle.watchAdButton.gameObject.SetActive(false);
          break;
        case PoopDriverConfigs.VehicleBuyState.WatchAdLocked:
          vehicle.vehicleIcon.gameObject.SetActive(false);
          vehicle.coinIcon.gameObject.SetActive(false);
          vehicle.watchAdIcon.gameObject.SetActive(true);
          vehicle.watchAdButton.gameObject.SetActive(true);
          vehicle.costText.text = "X" + vehicle.cost;
          break;
        default:
          break;
      }

      if (vehicle.id == _selectedVehicleId) {     // checkmark owned vehicle that is selected
        vehicle.costText.rectTransform.sizeDelta = new Vector2(120f, 50f);
        vehicle.ownedCheckmark.gameObject.SetActive(true);
        // OnSelectVehicle clears the checkmark through this reference, so the saved selected id
        // has to match one of the children.
        _lastSelectedVehicle = vehicle;
      }
      else {
        vehicle.ownedCheckmark.gameObject.SetActive(false);
      }

    }
  }
  void GetPlayerCurrency() {
    _currentCoinBalance = PlayerPrefs.GetInt("coins", 0);
  }

  void OnSelectVehicle(Vehicle vehicle) {
    // For example, with a balance of 150 and a cost of 100, the vehicle is bought, 50 coins are
    // saved at once, and it is marked Owned in memory; with 80 coins nothing changes. The buy
    // state itself is written by SaveBuyState when the panel closes or the app quits.
    if (vehicle.id == _selectedVehicleId) return;

    if (vehicle.buyState == PoopDriverConfigs.VehicleBuyState.CoinLocked) {
      if (_currentCoinBalance >= vehicle.cost) {
        _currentCoinBalance -= vehicle.cost;
        PlayerPrefs.SetInt("coins", _currentCoinBalance);

        uiController.currentBalanceAmount.text = _currentCoinBalance.ToString();
        vehicle.lockIcon.gameObject.SetActive(false);
        vehicle.coinIcon.gameObject.SetActive(false);
        vehicle.vehicleIcon.gameObject.SetActive(true);
        vehicle.buyState = PoopDriverConfigs.VehicleBuyState.Owned;
      }
      else {
        return;
      }
    }

    if (vehicle.buyState == PoopDriverConfigs.VehicleBuyState.WatchAdLocked) {
      // Vehicles locked behind an ad cannot be selected here.
      return;
    }

    // Only change UI if vehicle is owned
    _lastSelectedVehicle.ownedCheckmark.gameObject.SetActive(false);

    // Change size of next Text, else original Text will be shorter and will be misaligned
    vehicle.costText.rectTransform.sizeDelta = new Vector2(120f, 50f);
    vehicle.costText.rectTransform.localPosition = new Vector2(5f, vehicle.costText.rectTransform.localPosition.y);

    vehicle.ownedCheckmark.gameObject.SetActive(true);
    // The selection is persisted only by SaveBuyState.
    _selectedVehicleId = vehicle.id;
    _lastSelectedVehicle = vehicle;
  }

  void OnCloseButton() {
    SaveBuyState();
    uiController.vehicleSelectionPanel.SetActive(false);
  }

  void OnSelectPoop() {
    uiController.vehicleSelectionPanel.SetActive(true);
    uiController.currentBalanceAmount.text = "<sprite=\"coin\" index=0> " + _currentCoinBalance.ToString();
  }

  void SaveBuyState() {
    // Rebuilt from the children in order, so index i stays the state of vehicle i, matching
    // CheckVehicleBuyStates.
    _vehiclesBuyState.Clear();
    for (int i = 0; i < vehiclesList.childCount; i++) {
      // get vehicle
      Vehicle vehicle = vehiclesList.GetChild(i).GetComponent<Vehicle>();
      _vehiclesBuyState.Add(vehicle.buyState);
    }

    var vehicleBuyStates = JsonConvert.SerializeObject(_vehiclesBuyState, Formatting.Indented);
    PlayerPrefs.SetString("vehicleBuyStates", vehicleBuyStates);
    PlayerPrefs.SetInt(PoopDriverConfigs.selectedVehicleIdPlayerPrefsCode, _selectedVehicleId);
  }

  private void OnApplicationQuit() {
    SaveBuyState();
  }

  void OnDestroy() {
    if (_coins != null) {
      foreach (Coin coin in _coins) {
        // Unity's null check skips coins that have already been destroyed.
        if (coin != null) {
          coin.OnCollectCoin -= OnCollectCoin;
        }
      }
    }
  }
  #endregion
}
