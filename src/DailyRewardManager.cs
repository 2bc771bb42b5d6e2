/*
 * Tracks a daily reward cycle saved in PlayerPrefs: the tick time of the last claim and the index
 * of the next reward. InitializeDailyRewards shows the popup when no claim is stored or more than
 * a day has passed since the last one. ClaimReward adds that reward's amount to the shared "coins"
 * balance, advances the index with wraparound and hides the popup.
 */
using System.Collections.Generic;
using UnityEngine;

public class DailyRewardManager : PrefabSingleton<DailyRewardManager> {
  public GameObject dailyRewardsPopup;
  public List<Reward> rewards;

  private string _lastDailyRewardTimeString;
  private int _currentRewardIndex;                      // index of the next available day's reward
  /// <summary>
  /// 24 × 60 × 60 seconds; a reward is ready only once more whole seconds than this have passed
  /// since the last claim.
  /// </summary>
  private float _secondsPerDay = 86400f;

  private void Awake() {
    _lastDailyRewardTimeString = PlayerPrefs.GetString("lastDailyRewardTime", string.Empty);
    _currentRewardIndex = PlayerPrefs.GetInt("dailyRewardIndex", 0);

    // Without an inspector reference, the popup is found by name under the overlay canvas, and
    // rewards is rebuilt from the Reward components under its Rewards child in hierarchy order, so
    // list index i is reward i.
    if (dailyRewardsPopup == null) {
      dailyRewardsPopup = GameObject.Find("Overlay Canvas").transform.Find("DailyRewardsPopup").gameObject;
      rewards = new List<Reward>();
      var rewardList = dailyRewardsPopup.transform.Find("Rewards");
      var children = rewardList.GetComponentsInChildren<Reward>();

      foreach (var child in children) {
        rewards.Add(child);
      }
    }
  }

  private void Update() {

  }

  public void InitializeDailyRewards(int currentRewardIndex) {
    if (IsDailyRewardReady()) {
      ShowDailyRewardsPopup();
    }
  }

  private bool IsDailyRewardReady() {
    // check if player has opened the game prior
    if (!string.IsNullOrEmpty(_lastDailyRewardTimeString)) {
      var lastDailyRewardTime = ulong.Parse(_lastDailyRewardTimeString);
      var currentTimeTicks = (ulong)System.DateTime.Now.Ticks;
      // The stored value is DateTime.Ticks (100 ns units), and integer division gives whole
      // seconds. For example, 20 hours elapsed is 72000 s, which leaves 14400 s, so the reward is
      // not ready. Exactly 86400 s leaves 0, which is still not ready.
      var elapsedTicks = currentTimeTicks - lastDailyRewardTime;
      var elapsedSeconds = elapsedTicks / System.TimeSpan.TicksPerSecond;
      var seconds = _secondsPerDay - elapsedSeconds;
      if (seconds < 0f) {
        return true;
      }
    }
    else {
      return true;
    }

    return false;
  }

  public void ClaimReward() {
    PlayerPrefs.SetString("lastDailyRewardTime", System.DateTime.Now.Ticks.ToString());
    // The index must stay below rewards.Count; IncrementRewardIndex wraps it to keep it there.
    var reward = rewards[_currentRewardIndex];
    var rewardAmount = reward.rewardAmountOrId;
    var currentBalance = PlayerPrefs.GetInt("coins", 0);
    PlayerPrefs.SetInt("coins", currentBalance + rewardAmount);
    IncrementRewardIndex();
    CloseDailyRewardsPopup();
  }

  private void ShowDailyRewardsPopup() {
    DisplayDailyRewardCheckmarks();
    dailyRewardsPopup.SetActive(true);
  }

  private void CloseDailyRewardsPopup() {
    dailyRewardsPopup.SetActive(false);
  }

  private void DisplayDailyRewardCheckmarks() {
    for (int i = 0; i < rewards.Count; i++) {
      if (i > _currentRewardIndex) {
        rewards[i].checkmarkImage.SetActive(false);
      }
    }
  }

  private void IncrementRewardIndex() {
    // After the last reward both the field and the saved value wrap to the first day.
    var nextRewardIndex = ++_currentRewardIndex;
    if (_currentRewardIndex == rewards.Count) {
      nextRewardIndex = _currentRewardIndex = 0;
    }
    PlayerPrefs.SetInt("dailyRewardIndex", nextRewardIndex);
  }
}
