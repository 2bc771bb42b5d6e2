/*
 * Each test drives the game scene through the text host: it calls Launch, writes any PlayerPrefs
 * the scene should read before Open starts it, then sends "wait", "hold" and "click" commands. It
 * checks the returned screen text, the sound lines in Engine.Printed, the saved PlayerPrefs and
 * live objects. The inherited Crash and Win helpers put the round into a lost or won state, and
 * most end-panel checks first click NoThanks to get past the continue countdown.
 */
using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;

public class GameTests : GameTest {
  [Fact]
  public void LevelStartBuildsTheCourseShowsTheLevelAndMovesThePlayerDown() {
    Launch();
    PlayerPrefs.SetInt("currentLevel", 4);
    var screen = Open("game");

    var roads = GameObject.Find("Roads").transform;
    // A course has the level number plus three pieces, so level 4 gives 7 children, with the
    // starting piece first and the ending piece last.
    Assert.Equal(4 + 3, roads.childCount);
    Assert.StartsWith("starting_piece", roads.GetChild(0).name);
    // The middle roads are picked at random from three shapes, so any one of them may appear here;
    // Launch seeds the generator with 1.
    Assert.Matches("road_(vertical|left_to_down|right_to_down)", roads.GetChild(5).name);
    Assert.StartsWith("ending_piece", roads.GetChild(6).name);
    Assert.Contains("toilet (", screen);
    Assert.Contains("\"LEVEL 4\"", screen);
    Assert.Contains("HOLD LEFT OR RIGHT TO STEER", screen);
    // The prefix checks that after the first 0.1 s the player is still at x 0.00 with a negative
    // y.
    Assert.Contains("player(Clone) (0.00, -0.", screen);
    Assert.Contains("poop_sprites/Watermelon", screen);

    // Four seconds later the intro texts are gone and the player has moved below y -3.
    screen = Do("wait 4");
    Assert.DoesNotContain("LEVEL 4", screen);
    Assert.DoesNotContain("HOLD LEFT", screen);
    Assert.True(Player.position.y < -3);
  }

  [Fact]
  public void HoldingTheRightOrLeftHalfTurnsThePlayerAt65DegreesASecond() {
    Launch();
    Open("game");

    // At 65° a second, 0.5 s of holding right gives 32.5°, shown as 33.
    Assert.Contains("turned 33°", Do("hold right 0.5"));
    Assert.True(Player.position.x > 0.1f);
    // From 32.5°, a full second of holding left takes 65° off and ends at -32.5°, shown as -33.
    // The following wait with nothing held leaves the angle unchanged.
    Assert.Contains("turned -33°", Do("hold left 1"));
    Assert.Contains("turned -33°", Do("wait 0.1"));
  }

  [Fact]
  public void TouchingACoinRemovesItAndCountsIt() {
    Launch();
    PlayerPrefs.SetInt("currentLevel", 6);
    Open("game");
    var coins = GameObject.FindGameObjectsWithTag("Coin");

    // Moving onto the first coin and letting one step run is enough to fire its pickup.
    Player.position = coins[0].transform.position;
    Do("wait 0.1");

    Assert.True(coins[0] == null);
    Assert.Equal(coins.Length - 1, GameObject.FindGameObjectsWithTag("Coin").Length);
    Assert.True(Printed("sound: GetCoin"));
    Assert.Equal(1, Manager.coinsCollected);
  }

  [Fact]
  public void ACrashStopsThePlayerAndOpensTheContinuePanelWithASixSecondCountdown() {
    Launch();
    Open("game");

    var screen = Crash();
    var stoppedAt = Player.position;
    // The wall sound must play exactly once, even though the player stays against the wall through
    // the wait inside Crash.
    Assert.Single(Engine.Printed, line => line.StartsWith("sound: HitWall"));
    // The countdown reads 5.x right after the crash and 3.x two seconds later, so it runs for six
    // seconds and the player stays frozen meanwhile.
    Assert.Contains("Canvas/ContinuePanel/Countdown slider 5.", screen);
    Assert.Contains("Canvas/ContinuePanel/Continue [button]", screen);

    Assert.Contains("Countdown slider 3.", Do("wait 2"));
    Assert.Equal(stoppedAt, Player.position);
  }

  [Fact]
  public void WhenTheCountdownRunsOutTheLosePanelBanksTheCollectedCoins() {
    Launch();
    PlayerPrefs.SetInt("coins", 5);
    PlayerPrefs.SetInt("currentLevel", 6);
    Open("game");
    // Collects one coin first so that there is something to bank.
    Player.position = GameObject.FindGameObjectWithTag("Coin").transform.position;
    Do("wait 0.1");
    // Moves the player back to the start so the following hold-right reaches a wall from the
    // course.
    Player.position = new Vector3(0, 0, 0);
    Crash();

    // Six seconds lets the whole countdown run out without clicking anything.
    var screen = Do("wait 6");

    Assert.DoesNotContain("ContinuePanel", screen);
    Assert.Contains("Canvas/EndPanel/LoseTitle \"YOU CRASHED\"", screen);
    // A loss does not advance the level, so the next level shown is still 6.
    Assert.Contains("Canvas/EndPanel/NextLevel \"LEVEL 6\"", screen);
    Assert.Contains("Canvas/EndPanel/CoinsCollected \"COLLECTED 1 ", screen);
    Assert.Contains("Canvas/EndPanel/Retry [button]", screen);
    Assert.DoesNotContain("EndPanel/Play ", screen);
    // The 5 saved coins plus the 1 collected in this round give 6.
    Assert.Equal(6, PlayerPrefs.GetInt("coins"));
  }

  [Fact]
  public void AWinDropsThePlayerIntoTheToiletAndSavesTheNextLevel() {
    Launch();
    Open("game");

    var screen = Win();

    Assert.True(Printed("sound: TadaVictory"));
    Assert.True(Printed("sound: WaterSplash"));
    Assert.True(Printed("sound: CrowdCheer"));
    // The C# literal holds a backslash and an n, because the screen text shows line breaks
    // escaped.
    Assert.Contains("Canvas/EndPanel/WinTitle/LevelComplete \"LEVEL 1\\nCOMPLETE!\"", screen);
    Assert.Contains("Canvas/EndPanel/Play [button]", screen);
    Assert.DoesNotContain("player(Clone)", screen);
    // No level was saved before, so the run was level 1 and the win saves 2.
    Assert.Equal(2, PlayerPrefs.GetInt("currentLevel"));
  }

  [Fact]
  public void PlayAfterAWinBuildsTheNextLevelAndRetryAfterALossRestartsTheSameOne() {
    Launch();
    // Keeps the first Background/Top line so that its last word can be compared after the next
    // level is built.
    var background = Open("game").Split('\n').First(l => l.Contains("Background/Top"));
    Win();

    var screen = Do("click Play");
    Assert.Contains("\"LEVEL 2\"", screen);
    // Level 2 gives 2 + 3 = 5 pieces.
    Assert.Equal(2 + 3, GameObject.Find("Roads").transform.childCount);
    // The last word of the Background/Top line must differ on the new level.
    Assert.DoesNotContain(background.Split(' ').Last(), screen.Split('\n').First(l => l.Contains("Background/Top")));

    Crash();
    Do("click NoThanks");
    // After a loss, Retry rebuilds the same level 2.
    Assert.Contains("\"LEVEL 2\"", Do("click Retry"));
    // Retry clears the coins collected in the round, and the following Crash shows the Continue
    // button is offered again.
    Assert.Equal(0, Manager.coinsCollected);
    Assert.Contains("ContinuePanel/Continue", Crash());
  }

  [Fact]
  public void TheShopBuysAVehicleWhenTheBalanceCoversItAndKeepsItAfterARelaunch() {
    Launch();
    PlayerPrefs.SetInt("coins", 120);
    Open("game");
    Crash();
    Do("click NoThanks");

    // The balance text embeds the TextMeshPro coin sprite tag before the 120 coins.
    Assert.Contains("Balance \"<sprite=\"coin\" index=0> 120\"", Do("click SelectPoop"));
    // At 120 coins Carrot stays locked and Watermelon keeps the checkmark, so this click buys
    // nothing.
    var screen = Do("click Carrot/Select");
    Assert.Contains("Vehicles/Carrot/LockIcon", screen);
    Assert.Contains("Vehicles/Watermelon/OwnedCheckmark", screen);
    // Buying Eggplant drops the balance from 120 to 20, so it costs 100. The checkmark moves to
    // Eggplant and its lock disappears.
    screen = Do("click Eggplant/Select");
    Assert.Contains("Balance \"20\"", screen);
    Assert.Contains("Vehicles/Eggplant/OwnedCheckmark", screen);
    Assert.DoesNotContain("Vehicles/Watermelon/OwnedCheckmark", screen);
    Assert.DoesNotContain("Vehicles/Eggplant/LockIcon", screen);
    Do("click CloseButton");
    // The next round already uses the newly selected vehicle's sprite.
    Assert.Contains("poop_sprites/Eggplant", Do("click Retry"));

    // Relaunching keeps the same data folder, so the purchase and the balance of 20 must survive
    // in PlayerPrefs.
    Launch();
    Open("game");
    Assert.Equal(20, PlayerPrefs.GetInt("coins"));
    Assert.Contains("poop_sprites/Eggplant", Do("wait 0.1"));
    Crash();
    Do("click NoThanks");
    screen = Do("click SelectPoop");
    // Once a vehicle is owned, its Cost label shows the vehicle's name.
    Assert.Contains("Vehicles/Eggplant/Cost \"Eggplant\"", screen);
    Assert.Contains("Vehicles/Eggplant/OwnedCheckmark", screen);

    // States saved before more vehicles were added: the new ones start locked.
    PlayerPrefs.SetString("vehicleBuyStates", "[0,0,0,0,0,0,0,0]");
    // Open reloads the scene, so the overwritten states are read again.
    Open("game");
    Crash();
    Do("click NoThanks");
    screen = Do("click SelectPoop");
    Assert.Contains("Vehicles/Broccoli/Cost \"Broccoli\"", screen);
    // With every saved state at zero, Eggplant shows its lock again, so the saved string decides
    // ownership.
    Assert.Contains("Vehicles/Eggplant/LockIcon", screen);
  }

  [Fact]
  public void GameSettingsHideTheRoadsAndTheEndPanelUntilClosed() {
    Launch();
    Open("game");
    Crash();
    Do("click NoThanks");

    var screen = Do("click Settings");
    // While settings are open, no road piece and no end panel appear on the screen.
    Assert.DoesNotContain("Roads/", screen);
    Assert.DoesNotContain("EndPanel", screen);
    Assert.Contains("SettingsPanel/SettingsClose [button]", screen);

    // Closing settings brings back both the course and the end panel.
    screen = Do("click SettingsClose");
    Assert.Contains("Roads/starting_piece", screen);
    Assert.Contains("EndPanel/Retry", screen);
    Assert.DoesNotContain("SettingsPanel", screen);
  }

  [Fact]
  public void TouchToSteerFadesTheInstructionsAndDisablesTheButton() {
    Launch();
    Open("game");

    var screen = Do("click TouchToSteer");
    // The first click leaves the button on screen but no longer interactable.
    Assert.Contains("TouchToSteer [button, not interactable]", screen);
    // 0.1 s into the fade the bottom text's alpha is 0.8.
    Assert.Contains("StartTextBottom alpha 0.8", Do("wait 0.1"));
    Assert.DoesNotContain("HOLD LEFT", Do("wait 0.5"));
    // Once the fade ends the button is gone, and the host answers with a one-line message instead
    // of a screen.
    Assert.Equal("no button TouchToSteer\n", Do("click TouchToSteer"));
  }

  [Fact]
  public void APanelWithFadeFadesInEachTimeItIsShown() {
    Launch();
    Open("game");
    Crash();

    // The end panel starts at alpha 0 and reaches 1.00 within 0.6 s.
    Assert.Contains("EndPanel alpha 0.0", Do("click NoThanks"));
    Assert.Contains("EndPanel alpha 1.00", Do("wait 0.6"));
    Do("click Settings");
    // Showing the panel again after settings restarts the fade from 0.
    Assert.Contains("EndPanel alpha 0.0", Do("click SettingsClose"));
  }
}
