/*
 * Shows the most-victory-points leaderboard. Awake subscribes to the board's two download events.
 * Reset hides the player's own row and requests the top scores and the player's score. The
 * handlers rebuild the list or reveal the own row when the data arrives, and OnDestroy removes the
 * subscriptions.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Leaderboard page: the top scores of the board, one LeaderboardItem each, and the player's own
/// score below them. Scores arrive through the leaderboard's download events.
/// </summary>
public class SetupLeaderboards : MonoBehaviour
{
    public event Utils.VoidDelegate onMenu;

    public UIButtonDisabler menuButton;
    public GameObject itemPrefab;
    public UIScrollView itemsScrollView;
    public GameObject grid;
    public LeaderboardItem myScore;
    /// <summary>
    /// Number of scores requested, counted from rank 1.
    /// </summary>
    public int count = 10;

    private Leaderboard leaderboard;
    private UIAnimatedToogle toogle;

    void Awake()
    {
        toogle = GetComponent<UIAnimatedToogle>();
        menuButton.GetComponent<UIEventListener>().onClick += OnMenu;
        // The LeadId value, cast to int, indexes the manager's leaderboards array.
        leaderboard = AchievementManager.Get.leaderboards[(int)LeadId.LEAD_MOST_VPS];
        leaderboard.onLeaderboardScoresDownloaded += OnScores;
        leaderboard.onMyLeaderboardScoresDownloaded += OnMyScore;
    }

    void OnDestroy()
    {
        leaderboard.onLeaderboardScoresDownloaded -= OnScores;
        leaderboard.onMyLeaderboardScoresDownloaded -= OnMyScore;
    }

    public void Reset()
    {
        // Stays hidden until OnMyScore runs, so an old score is not shown while loading, and it
        // stays hidden if that event never fires.
        NGUITools.SetActive(myScore.gameObject, false);
        leaderboard.GetScores(1, count);
        leaderboard.GetMyScore();
    }

    void OnScores(List<LeaderboardScore> scores)
    {
        // Removes earlier items so that repeated Resets do not pile up rows.
        foreach (Transform child in grid.transform) NGUITools.Destroy(child.gameObject);
        for (int i = 0; i < scores.Count; i++)
        {
            GameObject item = NGUITools.AddChild(grid, itemPrefab);
            // The index is padded to two digits, so index 3 gives Item-03.
            item.name = string.Format("Item-{0:00}", i);
            item.GetComponent<LeaderboardItem>().Init(scores[i]);
        }
        // Lays out the new children, then returns the scroll view to its start.
        grid.GetComponent<UIGrid>().Reposition();
        itemsScrollView.ResetPosition();
    }

    void OnMyScore(LeaderboardScore score)
    {
        NGUITools.SetActive(myScore.gameObject, true);
        myScore.Init(score);
    }

    void OnMenu(GameObject go)
    {
        toogle.colapse();
        if (onMenu != null)
            onMenu();
    }
}
