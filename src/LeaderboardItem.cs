/*
 * Fills one leaderboard row from a LeaderboardScore: rank 5 shows as "#5", and a rank or score of
 * -1 shows as "--".
 */
using System;
using UnityEngine;

public class LeaderboardItem : MonoBehaviour
{
  public UILabel rankLabel;
  public UITexture avatarTexture;
  public UILabel playerNameLabel;
  public UILabel scoreLabel;

  public void Init(LeaderboardScore score)
  {
    rankLabel.text = score.rank != -1 ? String.Format("#{0}", score.rank) : "--";
    avatarTexture.mainTexture = score.avatar;
    playerNameLabel.text = score.name;
    scoreLabel.text = score.score != -1 ? String.Format("{0}", score.score) : "--";
  }
}
