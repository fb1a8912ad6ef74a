/*
 * Plain row data for leaderboard display; a rank or score of -1 marks a player with no entry.
 */
using UnityEngine;

public class LeaderboardScore
{
  public int rank;
  public Texture2D avatar;
  public string name;
  public int score;
}
