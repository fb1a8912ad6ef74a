/*
 * Wraps one platform leaderboard. It submits the value of a per-game counter and reads scores
 * back, handing them out through events rather than return values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public enum LeadId
{
  LEAD_MOST_VPS = 0,

  COUNT,
}

public class Leaderboard
{
  public event Action<List<LeaderboardScore>> onLeaderboardScoresDownloaded;
  public event Action<LeaderboardScore> onMyLeaderboardScoresDownloaded;

  private SingleGameCounter counter;

  public Leaderboard(LeadId id, SingleGameCounter counter)
  {
    this.id = id;
    this.counter = counter;
  }

  public LeadId id { get; internal set; }

  public string remoteId
  {
    // Throws KeyNotFoundException for an id with no entry in LeaderboardData.remoteIds.
    get { return LeaderboardData.remoteIds[id]; }
  }

  public int Value
  {
    get { return AchievementManager.Get.singleGameCounters[counter]; }
  }

  public void SubmitScore()
  {
    if (Value > 0)
      OnlineGameController.Get.SubmitScore(remoteId, Value);
  }

  /// <summary>
  /// rangeStart and rangeEnd are 1-based and inclusive: 11 and 20 skip 10 scores and take 10.
  /// Nothing is fetched when no handler is subscribed.
  /// </summary>
  public void GetScores(int rangeStart, int rangeEnd)
  {
    if (onLeaderboardScoresDownloaded != null)
      onLeaderboardScoresDownloaded(PlatformServices.Platform.Scores(remoteId).Skip(rangeStart - 1).Take(rangeEnd - rangeStart + 1).Select(s => new LeaderboardScore { rank = s.rank, name = s.name, score = s.score }).ToList());
  }

  public void GetMyScore()
  {
    // When the platform list has no row for this player, falls back to rank and score -1 with the
    // player's name.
    PlatformServices.Score my = PlatformServices.Platform.Scores(remoteId).Find(s => s.player == OnlineGameController.Get.playerIdentifier()) ?? new PlatformServices.Score { rank = -1, name = OnlineGameController.Get.playerName(), score = -1 };
    if (onMyLeaderboardScoresDownloaded != null)
      onMyLeaderboardScoresDownloaded(new LeaderboardScore { rank = my.rank, name = my.name, score = my.score });
  }
}
