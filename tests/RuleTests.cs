/*
 * Checks rules that must hold for any seed or level. It checks the shape of the generated course
 * and the place of its coins, and the shortened course after a continue past the level's length.
 * It also checks the wrap of the daily reward and that an error status counts as offline.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;

public class RuleTests : GameTest {
  [Fact]
  public void EveryCourseRunsDownwardTileByTileWithItsCoinsInTheLane() {
    // Four seeds times levels 1, 4, 7 and 10 make sixteen courses.
    for (int seed = 1; seed <= 4; seed++) {
      for (int level = 1; level <= 12; level += 3) {
        Launch(seed: seed);
        PlayerPrefs.SetInt("currentLevel", level);
        Open("game");
        var pieces = Enumerable.Range(0, GameObject.Find("Roads").transform.childCount).Select(i => GameObject.Find("Roads").transform.GetChild(i)).ToList();

        var tiles = new HashSet<(int, int)>();
        // The loop runs up to the second-last piece. Each piece there sits one 5.12 tile across or
        // down from the one before, never higher, on a tile not used before.
        for (int i = 1; i < pieces.Count - 1; i++) {
          Vector3 step = pieces[i].position - pieces[i - 1].position;
          Assert.Equal(5.12f, Math.Abs(step.x) + Math.Abs(step.y), 3);
          Assert.True(step.y <= 0);
          Assert.True(tiles.Add(((int)Math.Round(pieces[i].position.x / 5.12f), (int)Math.Round(pieces[i].position.y / 5.12f))));
        }
        // The ending piece lies 5 below the second-last piece, not a whole tile.
        Assert.Equal(pieces[^2].position.y - 5, pieces[^1].position.y, 3);
        foreach (var coin in GameObject.FindGameObjectsWithTag("Coin")) {
          // Each coin must lie inside its parent road piece's collider.
          Assert.True(coin.transform.parent.GetComponent<PolygonCollider2D>().OverlapPoint(coin.transform.position));
        }
      }
    }
  }

  [Fact]
  public void ContinuingAfterACrashPastTheLevelsLengthGivesACourseWithNoMiddlePieces() {
    Launch(online: true);
    Open("game");
    // Level 1 has one middle piece. Crashing on child 2 and continuing would give 1 - 2 + 3 = 2
    // pieces, but the course keeps its 3 fixed pieces and only loses the middle.
    Player.position = GameObject.Find("Roads").transform.GetChild(2).position;
    Crash();

    Do("click Continue");
    Do("wait 0.1");

    Assert.Equal(3, GameObject.Find("Roads").transform.childCount);
  }

  [Fact]
  public void TheDailyRewardWrapsAfterTheLastDayAndComesBackAfterADay() {
    Launch(online: true);
    PlayerPrefs.SetInt("dailyRewardIndex", 6);
    // A claim time 25 hours ago makes the reward due again. Day index 6 pays 100 and wraps the
    // index to 0.
    PlayerPrefs.SetString("lastDailyRewardTime", DateTime.Now.AddHours(-25).Ticks.ToString());
    Open("home");

    Do("click Claim");

    Assert.Equal(100, PlayerPrefs.GetInt("coins"));
    Assert.Equal(0, PlayerPrefs.GetInt("dailyRewardIndex"));

    // Claimed again in the same session, the next claim pays the first day.
    UnityEngine.Object.FindObjectOfType<DailyRewardManager>().ClaimReward();
    // The next claim pays day 0: 100 + 10 = 110.
    Assert.Equal(110, PlayerPrefs.GetInt("coins"));
  }

  [Fact]
  public void AnErrorPageCountsAsNoInternet() {
    Launch(online: true);
    // A 500 answer from the page fails the check just like a closed port.
    Page.Status = 500;

    Assert.Contains("NoInternetPopup/Exit [button]", Open("home"));
  }
}
