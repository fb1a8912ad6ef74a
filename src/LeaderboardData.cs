/*
 * Maps leaderboard ids to the platform leaderboard names that Leaderboard.remoteId looks up.
 */
using System.Collections.Generic;
using UnityEngine;

public class LeaderboardData
{
  public static readonly Dictionary<LeadId, string> remoteIds = new Dictionary<LeadId, string>()
  {
    {LeadId.LEAD_MOST_VPS, "LEAD_MOST_VPS"},
  };
}
