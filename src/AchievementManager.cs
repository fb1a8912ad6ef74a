/*
 * Tracks achievement progress in two sets of counters: cross-game counters, persisted per profile,
 * and per-game counters, cleared after every game. It unlocks achievements both locally and on the
 * platform. Start builds the achievement and leaderboard tables, zeroes every counter, restores
 * the saved cross-game counters for the chosen profile and subscribes to OnlineGameController
 * events. AddValue raises a counter, mirrors cross-game totals as platform stats and runs the
 * achievement checks. ResetGame submits leaderboard scores before clearing per-game counters.
 * Remote stats and unlock states coming back through the controller are merged so the higher count
 * wins and locally fulfilled achievements get unlocked remotely.
 */
using Serialization;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


public class AchievementManager : MonoBehaviour
{
  /// <summary>
  /// Passed unchanged to every SecurePlayerPrefs call in this class, as the extra argument to both
  /// GetString and SetString.
  /// </summary>
  private const string garbage = ".5D2+uk:]4bjhRy";

  // local and global counters
  public readonly Dictionary<AllGamesCounter, int> allGamesCounters = new Dictionary<AllGamesCounter, int>();
  /// <summary>
  /// Maps a counter to the achievement lists that CheckAchievements evaluates when that counter
  /// changes; a counter with no entry here triggers no check at all.
  /// </summary>
  public readonly Dictionary<AllGamesCounter, List<Achievement>> allGamesCountersUsage = new Dictionary<AllGamesCounter, List<Achievement>>();
  /// <summary>
  /// Per-game counters, zeroed by ResetGame after leaderboards are submitted; Leaderboard.Value
  /// reads this dictionary directly.
  /// </summary>
  public readonly Dictionary<SingleGameCounter, int> singleGameCounters = new Dictionary<SingleGameCounter, int>();
  public readonly Dictionary<SingleGameCounter, List<Achievement>> singleGameCountersUsage = new Dictionary<SingleGameCounter, List<Achievement>>();

  // achievements collection
  [HideInInspector]
  public readonly List<Achievement> achievements = new List<Achievement>();

  // leaderboards collection
  [HideInInspector]
  public readonly List<Leaderboard> leaderboards = new List<Leaderboard>();

  // singleton design pattern
  private static AchievementManager instance;
  /// <summary>
  /// Set by the first instance to run Awake and null until then, so callers such as
  /// Leaderboard.Value fail if they run earlier.
  /// </summary>
  public static AchievementManager Get { get { return instance; } }

  // tracking profile
  private string currentProfile;
  /// <summary>
  /// Profile whose counters were saved last, read back from secure prefs; LoadCounters and
  /// SaveCounters fall back to it when no one is signed in.
  /// </summary>
  private string lastProfile;
  
  #region Unity API
  
  /// <summary>
  /// Keeps only the first instance; a later one logs a warning and destroys its whole GameObject,
  /// taking any other components on it along.
  /// </summary>
  private void Awake()
  {
    // check if the ingleton already exists
    if (instance == null)
    {
      instance = this; // assigns itself as it is the first instance
    }
    else
    { // duplicated instances aren't allowed
      Debug.LogWarning(string.Format("Duplicated singleton: {0} on: {1}", instance, this));
      Destroy(gameObject);
    }
  }

  /// <summary>
  /// Fills the achievement table once, from Start. Each entry pairs an id with one counter,
  /// cross-game or per-game, and a number; several ids share a counter with rising numbers, as Gold
  /// does with 100, 500 and 1000.
  /// </summary>
  private void InitAchievements()
  {
    // FIANALLY DECIDED!  abilities stars
    achievements.Add(new Achievement(AchId.ACH_DONT_WALK_AWAY, AllGamesCounter.Delayed, 50));

    // get stars for counters
    achievements.Add(new Achievement(AchId.ACH_OVERACHIEVER, AllGamesCounter.CompletedQuest, 100));
    achievements.Add(new Achievement(AchId.ACH_THE_NEXT_BEST_THING, AllGamesCounter.CompletedSideQuest, 100));
    achievements.Add(new Achievement(AchId.ACH_HELPING_HAND, AllGamesCounter.CompletedSupportQuest, 100));
    achievements.Add(new Achievement(AchId.ACH_DIE_DIE_MY_DARLING, AllGamesCounter.FlippedWound, 100));

    // money and cash and gold
    achievements.Add(new Achievement(AchId.ACH_WHERE_AM_I_GOING_TO_PUT_ALL_THIS, AllGamesCounter.Gold, 100));
    achievements.Add(new Achievement(AchId.ACH_WELCOME_TO_VIVALDI_BANK, AllGamesCounter.Gold, 500));
    achievements.Add(new Achievement(AchId.ACH_VIVALDIS_BEST_CLIENT, AllGamesCounter.Gold, 1000));
    achievements.Add(new Achievement(AchId.ACH_SHUT_UP_AND_TAKE_MY_MONEY, AllGamesCounter.LooseGold, 100));
    achievements.Add(new Achievement(AchId.ACH_SHANI_WOULD_BE_IMPRESSED, AllGamesCounter.RemovedWound, 100));
    achievements.Add(new Achievement(AchId.ACH_NENNEKE_WOULD_BE_PROUD, AllGamesCounter.RemovedSevereWound, 100));

    // domains victories
    achievements.Add(new Achievement(AchId.ACH_BOOKWORM, AllGamesCounter.MagicLead, 100));
    achievements.Add(new Achievement(AchId.ACH_OXENFURT_LECTURER, AllGamesCounter.MagicLead, 500));
    achievements.Add(new Achievement(AchId.ACH_FOUNT_OF_KNOWLEDGE, AllGamesCounter.MagicLead, 1000));
    achievements.Add(new Achievement(AchId.ACH_BUDDING_EMISSARY, AllGamesCounter.DiplomacyLead, 100));
    achievements.Add(new Achievement(AchId.ACH_VETERAN_DIPLOMAT, AllGamesCounter.DiplomacyLead, 500));
    achievements.Add(new Achievement(AchId.ACH_ADVISOR_TO_KINGS, AllGamesCounter.DiplomacyLead, 1000));
    achievements.Add(new Achievement(AchId.ACH_WANNA_FIGHT, AllGamesCounter.CombatLead, 100));
    achievements.Add(new Achievement(AchId.ACH_TRUST_ME__YOU_DONT_WANT_TO_FIGHT_ME, AllGamesCounter.CombatLead, 500));
    achievements.Add(new Achievement(AchId.ACH_WARNED_YOU, AllGamesCounter.CombatLead, 1000));

    // cursed domain
    achievements.Add(new Achievement(AchId.ACH_PRINCE_OF_DARKNESS, AllGamesCounter.PlacedFoulFate, 13));
    achievements.Add(new Achievement(AchId.ACH_MASOCHIST, AllGamesCounter.ReceivedWound, 100));
    achievements.Add(new Achievement(AchId.ACH_BDSM_AFICIONADO, AllGamesCounter.ReceivedSevereWound, 100));
    achievements.Add(new Achievement(AchId.ACH_LUCK_NEVER_MADE_A_MAN_WISE, AllGamesCounter.RemovedFoulFate, 100));

    // victory
    achievements.Add(new Achievement(AchId.ACH_BRIGHT_GLOW_FLICKERING_OVER_THE_TOMBSTONES_OF_MY_ENEMIES, AllGamesCounter.VictoryOnline, 10));
    achievements.Add(new Achievement(AchId.ACH_HARSH_LIGHT_INUNDANTING_THE_COFFINS_OF_MY_ENEMIES, AllGamesCounter.VictoryOnline, 20));
    achievements.Add(new Achievement(AchId.ACH_WHITE_FLAME_DANCING_ON_THE_GRAVES_OF_MY_ENEMIES, AllGamesCounter.VictoryOnline, 50));
    achievements.Add(new Achievement(AchId.ACH_LOCAL_CHAMPION, AllGamesCounter.VictoryOffline, 10));
    achievements.Add(new Achievement(AchId.ACH_NOT_IN_MY_HOUSE, AllGamesCounter.VictoryOffline, 20));
    achievements.Add(new Achievement(AchId.ACH_MASTER_OF_MY_DOMAIN, AllGamesCounter.VictoryOffline, 50));

    // build victory points
    achievements.Add(new Achievement(AchId.ACH_WERE_JUST_GETTING_STARTED, SingleGameCounter.VP, 50));
    achievements.Add(new Achievement(AchId.ACH_FIRST_ONE_THERE_WINS_A_HORSE, SingleGameCounter.VP, 100));
    achievements.Add(new Achievement(AchId.ACH_YOU_HAD_MY_CURIOSITY__NOW_YOUVE_GOT_MY_ATTENTION, SingleGameCounter.VP, 150));
    // From here the VP entries use the persisted cross-game total, while the three above use the
    // per-game VP counter that ResetGame zeroes after each game.
    achievements.Add(new Achievement(AchId.ACH_A_TRUE_VETERAN, AllGamesCounter.VP, 500));
    achievements.Add(new Achievement(AchId.ACH_KING_OF_THE_HILL, AllGamesCounter.VP, 1000));
    achievements.Add(new Achievement(AchId.ACH_SIMPLY_THE_BEST, AllGamesCounter.VP, 2000));
    achievements.Add(new Achievement(AchId.ACH_DONT_LET_THEM_BRING_YOU_DOWN, AllGamesCounter.LooseVP, 100));
  }

  /// <summary>
  /// One leaderboard tied to the per-game VP counter, so ResetGame submits the VP total of the game
  /// that just ended.
  /// </summary>
  private void InitLeaderboards()
  {
    leaderboards.Add(new Leaderboard(LeadId.LEAD_MOST_VPS, SingleGameCounter.VP));
  }

  /// <summary>
  /// Uses the platform player id when authenticated and an empty string otherwise;
  /// OnlineGameController must already have run Awake, since its Get is read here.
  /// </summary>
  private void InitProfile()
  {
    currentProfile = OnlineGameController.Get.IsAuthenticated() ? OnlineGameController.Get.playerIdentifier() : string.Empty;

    lastProfile = SecurePlayerPrefs.GetString("lastProfile", garbage);
  }

  /// <summary>
  /// Order matters: the profile must be known before LoadCounters picks its storage key, and both
  /// dictionaries must hold every enum value before any AddValue call, which only logs an error for
  /// absent keys.
  /// </summary>
  private void Start()
  {
    InitProfile();
    InitAchievements();
    InitLeaderboards();

    // setup counters
    foreach (AllGamesCounter counter in Enum.GetValues(typeof(AllGamesCounter))) allGamesCounters.Add(counter, 0);
    foreach (SingleGameCounter counter in Enum.GetValues(typeof(SingleGameCounter))) singleGameCounters.Add(counter, 0);

    // Handlers are attached before LoadAchievements is called, so the stats it reports reach
    // onUserStatsReceived.
    OnlineGameController.Get.authenticationSucessful += onAuthenticationSucessful;
    OnlineGameController.Get.onUnlockAchievementSucceeded += onUnlockAchievementSucceeded;
    OnlineGameController.Get.onAchievementsLoaded += onAchievementsLoaded;
    OnlineGameController.Get.onUserStatsReceived += onUserStatsReceived;

    LoadCounters();
    // Local-only pass: marks achievements unlocked from the restored counters without contacting
    // the platform.
    onAchievementsLoaded(null);
    // Asks the platform for stats and unlock states; the result arrives through
    // onUserStatsReceived, and only when stats exist.
    OnlineGameController.Get.LoadAchievements();
  }

  /// <summary>
  /// Removes the same four handlers Start added, so the controller keeps no reference to a
  /// destroyed manager.
  /// </summary>
  private void OnDestroy()
  {
    OnlineGameController.Get.authenticationSucessful -= onAuthenticationSucessful;
    OnlineGameController.Get.onUnlockAchievementSucceeded -= onUnlockAchievementSucceeded;
    OnlineGameController.Get.onAchievementsLoaded -= onAchievementsLoaded;
    OnlineGameController.Get.onUserStatsReceived -= onUserStatsReceived;
  }

  /// <summary>
  /// Cross-game counters are saved on quit; per-game counters are never saved.
  /// </summary>
  private void OnApplicationQuit()
  {
    SaveCounters();
  }

  #endregion

  #region Counters

  /// <summary>
  /// Adds value (default 1) to a cross-game counter, pushes the new total as a platform stat, then
  /// checks achievements. Example: Gold at 90 plus 15 becomes 105 and SetStat receives "Gold" and
  /// 105.
  /// </summary>
  public void AddValue(AllGamesCounter counter, int value = 1)
  {
    if (!allGamesCounters.ContainsKey(counter)) { Debug.LogError(string.Format("Achievement counter not found: {0}", counter)); return; }
    
    allGamesCounters[counter] += value;

    // The stat name is counter.ToString(), which LoadAchievements parses back with Enum.Parse, so
    // renaming an enum member makes parsing of stats stored under the old name throw.
    OnlineGameController.Get.SetStat(counter.ToString(), allGamesCounters[counter]);
    
    CheckAchievements(counter, value);
  }

  /// <summary>
  /// Same as the cross-game overload, but nothing goes to the platform here; these values leave
  /// only through leaderboard submission.
  /// </summary>
  public void AddValue(SingleGameCounter counter, int value = 1)
  {
    if (!singleGameCounters.ContainsKey(counter)) { Debug.LogError(string.Format("Achievement counter not found: {0}", counter)); return; }
    
    singleGameCounters[counter] += value;

    CheckAchievements(counter, value);
  }

  private void LoadCounters()
  {
    string profile;
    // Profile choice by case: signed out uses lastProfile, and signed in uses currentProfile only
    // when a lastProfile exists. An empty lastProfile gives an empty profile in both cases, so the
    // key read is "counters_".
    if (String.IsNullOrEmpty(currentProfile))
    {
      if (String.IsNullOrEmpty(lastProfile))
        profile = String.Empty;
      else
        profile = lastProfile;
    }
    else
    {
      if (String.IsNullOrEmpty(lastProfile))
        profile = String.Empty;
      else
        profile = currentProfile;
    }

    foreach (AllGamesCounter counterId in Enum.GetValues(typeof(AllGamesCounter)))
    {
      // Zeroed first so a missing, unreadable or partial record leaves zeros instead of values
      // from a previously loaded profile.
      allGamesCounters[counterId] = 0; // init the counters with 0
    }

    // first attempt to load the previous record for this profile, if exists
    string storedData = SecurePlayerPrefs.GetString("counters_" + profile, garbage);
    if (!String.IsNullOrEmpty(storedData))
    { // can get the correct entry
      Dictionary<int, int> records = UnitySerializer.JSONDeserialize<Dictionary<int, int>>(storedData);
      if (records != null && records.Count > 0)
      {
        foreach (AllGamesCounter counterId in Enum.GetValues(typeof(AllGamesCounter)))
        {
          // Counters absent from the record keep 0, and record keys matching no enum value are
          // ignored.
          if (records.ContainsKey((int)counterId)) allGamesCounters[counterId] = records[(int)counterId]; // restore the stored values
        }
      }
      else
      { // corrupted record
        Debug.LogWarning(String.Format("Achievements: Unable to unserialize profile [{0}].", profile));
      }
    }
    else
    { // unable to load profile -> reset achievements
      Debug.Log(String.Format("Achievements: Unable to load profile [{0}]. Reset counters.", profile));
    }
  }

  /// <summary>
  /// Copies the cross-game counters into a dictionary keyed by their numeric enum values,
  /// serializes it to JSON and stores it under "counters_" plus the profile, then records that
  /// profile as lastProfile. Because keys are numbers, renumbering AllGamesCounter would restore
  /// values into the wrong counters.
  /// </summary>
  private void SaveCounters()
  {
    // first clone the entries
    Dictionary<int, int> records = new Dictionary<int, int>();
    foreach (AllGamesCounter counterId in Enum.GetValues(typeof(AllGamesCounter)))
    {
      records.Add((int)counterId, allGamesCounters[counterId]);
    }
    
    // now transform it into a string and encrypt
    string storedData = UnitySerializer.JSONSerialize(records);
    // Uses the signed-in profile, else the last one, so this must run before currentProfile
    // changes, as onAuthenticationSucessful does.
    string profile = String.IsNullOrEmpty(currentProfile) ? lastProfile : currentProfile;
    SecurePlayerPrefs.SetString("counters_" + profile, storedData, garbage);

    SecurePlayerPrefs.SetString("lastProfile", profile, garbage);
  }

  /// <summary>
  /// Builds one "Name: value" line per cross-game counter, for example "Gold: 120" followed by a
  /// newline.
  /// </summary>
  private string CountersToString()
  {
    string result = string.Empty;
    foreach (AllGamesCounter counterId in Enum.GetValues(typeof(AllGamesCounter)))
    {
      result += string.Format("{0}: {1}\n", counterId, allGamesCounters[counterId]);
    }

    return result;
  }

  /// <summary>
  /// Runs ProcessAchievements on every achievement list registered for this counter in
  /// allGamesCountersUsage.
  /// </summary>
  private void CheckAchievements(AllGamesCounter counter, int value = 0)
  {
    // get the correspondent achievements
    foreach (KeyValuePair<AllGamesCounter, List<Achievement>> achPair in allGamesCountersUsage.Where(a => a.Key == counter))
    {
      ProcessAchievements(achPair.Value, value);
    }
  }

  private void CheckAchievements(SingleGameCounter counter, int value = 0)
  {
    // get the correspondent achievements
    foreach (KeyValuePair<SingleGameCounter, List<Achievement>> achPair in singleGameCountersUsage.Where(a => a.Key == counter))
    {
      ProcessAchievements(achPair.Value, value);
    }
  }

  /// <summary>
  /// Evaluates only achievements not yet unlocked, so each is raised at most once through this
  /// path; Achievement.IsFulfilled decides the condition.
  /// </summary>
  private void ProcessAchievements(List<Achievement> achList, int value)
  {
    // for each achievement not unlocked
    foreach (Achievement ach in achList.Where(a => !a.isUnlocked))
    {
      // check if it was fulfilled. If so, raise it
      if (ach.IsFulfilled())
      {
        RaiseAchievement(ach);
      }
    }
  }

  /// <summary>
  /// The local flag is set before the platform call, so a failed remote unlock is not retried here;
  /// onAchievementsLoaded resends it when the remote state comes back locked.
  /// </summary>
  private void RaiseAchievement(Achievement ach)
  {
    ach.isUnlocked = true;

    OnlineGameController.Get.UnlockAchievement(ach.remoteId);
  }
  #endregion

  #region Game life cycle

  /// <summary>
  /// Called at the end of a game. Scores are submitted first because Leaderboard.Value reads the
  /// per-game counters this method then zeroes; a value of 0 is not submitted.
  /// </summary>
  public void ResetGame()
  {
    // submit leaderboards before reseting ccounters
    foreach (Leaderboard lead in leaderboards)
    {
      lead.SubmitScore();
    }

    foreach (SingleGameCounter counterId in Enum.GetValues(typeof(SingleGameCounter)))
    {
      singleGameCounters[counterId] = 0;
    }
  }
  #endregion

  #region Achivements UI API

  /// <summary>
  /// Counts local unlock flags, including those set by the local pass without remote confirmation.
  /// </summary>
  public int GetUnlockedCount()
  {
    return achievements.Where(a => a.isUnlocked).Count();
  }

  #endregion

  #region Event handlers

  /// <summary>
  /// First throws InvalidOperationException when no achievement has this remote id; that case is
  /// caught and only logged.
  /// </summary>
  private void onUnlockAchievementSucceeded(string achievementId)
  {
    try
    {
      Achievement ach = achievements.First(a => a.remoteId == achievementId);
      ach.isUnlocked = true;
    }
    catch (InvalidOperationException)
    {
      Debug.LogWarning("Achievement not found: " + achievementId);
    }
  }

  /// <summary>
  /// With null metadata every fulfilled achievement is unlocked locally with no platform calls.
  /// With metadata, remote unlocked states are copied, and achievements that are fulfilled but
  /// locked remotely are raised again. Remote ids with no local achievement are logged and skipped.
  /// </summary>
  private void onAchievementsLoaded(List<AchievementMetadata> achievementsMeta)
  {
    /* apply change at controller level
     * 
     * we also check if the achievement has been fulfilled but remotelly locked
     * this may happen if the unlock call has failed
     */
    if (achievementsMeta == null)
    { // local mode
      foreach (Achievement ach in achievements)
      {
        if (ach.IsFulfilled())
        {
          ach.isUnlocked = true;
        }
      }
    }
    else
    {
      foreach (AchievementMetadata meta in achievementsMeta)
      {
        try
        {
          // search for the correct achievement by remote id
          Achievement ach = achievements.First(a => a.remoteId == meta.achievementId);

          // check if the remote state indicates it as unlocked
          if (meta.unlocked)
          {
            // A remote state can only set the local flag to true; a remotely locked achievement
            // never clears a local unlock.
            ach.isUnlocked = meta.unlocked;
          }
          else if (ach.IsFulfilled()) // there's a chance the remote unlock was misseds
          {
            RaiseAchievement(ach);
          }
        }
        catch (InvalidOperationException)
        { // not found
          Debug.LogWarning("Achievement not found: " + meta.achievementId);
        }
      }
    }
  }

  /// <summary>
  /// Merges remote counters so the higher value wins. Local 40 with remote 55 becomes 55 locally;
  /// local 60 with remote 55 resends 60 as a stat; equal values do nothing. Only counters present
  /// in the remote dictionary are touched.
  /// </summary>
  private void onUserStatsReceived(List<AchievementMetadata> achievementsMeta, Dictionary<AllGamesCounter, int> counters)
  {
    foreach(KeyValuePair<AllGamesCounter, int> remoteCounter in counters)
    {
      AllGamesCounter counterId = remoteCounter.Key;

      if (remoteCounter.Value > allGamesCounters[counterId])
      { // the remote points out a count higher than the local one, so sync it
        allGamesCounters[counterId] = remoteCounter.Value;
      }
      else if (allGamesCounters[counterId] > remoteCounter.Value)
      { // the local counts are higher so there's a chance a call to update has failed. Retry it
        OnlineGameController.Get.SetStat(counterId.ToString(), allGamesCounters[counterId]);
      }
    }

    // The local pass checks the just-merged counters; the remote pass then copies remote states
    // and resends unlocks the platform lacks.
    onAchievementsLoaded(null); // run the local verification first
    onAchievementsLoaded(achievementsMeta);
  }

  /// <summary>
  /// Order matters: counters are saved under the old profile before InitProfile switches to the
  /// authenticated one. The new profile's counters are then loaded and the remote state is
  /// requested.
  /// </summary>
  private void onAuthenticationSucessful()
  {
    // store the local achievements state
    SaveCounters();

    // update the profile
    InitProfile();

    // load local stored achievements
    LoadCounters();
    
    OnlineGameController.Get.LoadAchievements();
  }
  #endregion
}
