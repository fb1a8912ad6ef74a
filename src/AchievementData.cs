/*
 * Holds static achievement lookup data: a small record of an achievement's string id and unlocked
 * flag, and the table that maps each AchId to the string reported remotely, which
 * Achievement.remoteId and MetaAchievement.remoteId both read.
 */
using System.Collections.Generic;

/// <summary>
/// Plain record pairing an achievement's string id with whether it has been unlocked.
/// </summary>
public class AchievementMetadata
{
	public string achievementId;
	/// <summary>
	/// New records start locked until something sets this flag.
	/// </summary>
	public bool unlocked = false;
}

public class AchievementData
{
    /// <summary>
    /// Each string here matches its enum member's name, but lookups go through this table, so it is
    /// the one place to change if a remote id must differ from the enum name. Lookups use the
    /// indexer, so an AchId missing from this table throws KeyNotFoundException when its remoteId
    /// is read. The dictionary is built once when the class is first used; readonly only stops the
    /// field from being replaced, and entries can still be added or removed.
    /// </summary>
    public static readonly Dictionary<AchId, string> remoteIds = new Dictionary<AchId, string>()
    {
        { AchId.ACH_DONT_WALK_AWAY                                        , "ACH_DONT_WALK_AWAY" },
        { AchId.ACH_OVERACHIEVER                                          , "ACH_OVERACHIEVER" },
        { AchId.ACH_THE_NEXT_BEST_THING                                   , "ACH_THE_NEXT_BEST_THING" },
        { AchId.ACH_HELPING_HAND                                          , "ACH_HELPING_HAND" },
        { AchId.ACH_I_SHOULD_BE_SO_LUCKY                                  , "ACH_I_SHOULD_BE_SO_LUCKY" },
        { AchId.ACH_TRUE_DETECTIVE                                        , "ACH_TRUE_DETECTIVE" },
        { AchId.ACH_DIE_DIE_MY_DARLING                                    , "ACH_DIE_DIE_MY_DARLING" },
        { AchId.ACH_WHERE_AM_I_GOING_TO_PUT_ALL_THIS                      , "ACH_WHERE_AM_I_GOING_TO_PUT_ALL_THIS" },
        { AchId.ACH_WELCOME_TO_VIVALDI_BANK                               , "ACH_WELCOME_TO_VIVALDI_BANK" },
        { AchId.ACH_VIVALDIS_BEST_CLIENT                                  , "ACH_VIVALDIS_BEST_CLIENT" },
        { AchId.ACH_SHUT_UP_AND_TAKE_MY_MONEY                             , "ACH_SHUT_UP_AND_TAKE_MY_MONEY" },
        { AchId.ACH_SHANI_WOULD_BE_IMPRESSED                              , "ACH_SHANI_WOULD_BE_IMPRESSED" },
        { AchId.ACH_NENNEKE_WOULD_BE_PROUD                                , "ACH_NENNEKE_WOULD_BE_PROUD" },
        { AchId.ACH_KILLING_MONSTERS                                      , "ACH_KILLING_MONSTERS" },
        { AchId.ACH_KILLING_ALL_THE_MONSTERS                              , "ACH_KILLING_ALL_THE_MONSTERS" },
        { AchId.ACH_KILLING_MORE_MONSTERS                                 , "ACH_KILLING_MORE_MONSTERS" },
        { AchId.ACH_BOOKWORM                                              , "ACH_BOOKWORM" },
        { AchId.ACH_OXENFURT_LECTURER                                     , "ACH_OXENFURT_LECTURER" },
        { AchId.ACH_FOUNT_OF_KNOWLEDGE                                    , "ACH_FOUNT_OF_KNOWLEDGE" },
        { AchId.ACH_BUDDING_EMISSARY                                      , "ACH_BUDDING_EMISSARY" },
        { AchId.ACH_VETERAN_DIPLOMAT                                      , "ACH_VETERAN_DIPLOMAT" },
        { AchId.ACH_ADVISOR_TO_KINGS                                      , "ACH_ADVISOR_TO_KINGS" },
        { AchId.ACH_WANNA_FIGHT                                           , "ACH_WANNA_FIGHT" },
        { AchId.ACH_TRUST_ME__YOU_DONT_WANT_TO_FIGHT_ME                   , "ACH_TRUST_ME__YOU_DONT_WANT_TO_FIGHT_ME" },
        { AchId.ACH_WARNED_YOU                                            , "ACH_WARNED_YOU" },
        { AchId.ACH_PRINCE_OF_DARKNESS                                    , "ACH_PRINCE_OF_DARKNESS" },
        { AchId.ACH_MASOCHIST                                             , "ACH_MASOCHIST" },
        { AchId.ACH_BDSM_AFICIONADO                                       , "ACH_BDSM_AFICIONADO" },
        { AchId.ACH_LUCK_NEVER_MADE_A_MAN_WISE                            , "ACH_LUCK_NEVER_MADE_A_MAN_WISE" },
        { AchId.ACH_BORN_UNDER_A_LUCKY_STAR                               , "ACH_BORN_UNDER_A_LUCKY_STAR" },
        { AchId.ACH_SLAVES_SHALL_SERVE                                    , "ACH_SLAVES_SHALL_SERVE" },
        { AchId.ACH_I_WAS_BORN_READY                                      , "ACH_I_WAS_BORN_READY" },
        { AchId.ACH_THE_TOXICITY_IS_OVER_9000                             , "ACH_THE_TOXICITY_IS_OVER_9000" },
        { AchId.ACH_ALZUR_WOULD_BE_PROUD                                  , "ACH_ALZUR_WOULD_BE_PROUD" },
        { AchId.ACH_BRIGHT_GLOW_FLICKERING_OVER_THE_TOMBSTONES_OF_MY_ENEMIES, "ACH_BRIGHT_GLOW_FLICKERING_OVER_THE_TOMBSTONES_OF_MY_ENEMIES" },
        { AchId.ACH_HARSH_LIGHT_INUNDANTING_THE_COFFINS_OF_MY_ENEMIES     , "ACH_HARSH_LIGHT_INUNDANTING_THE_COFFINS_OF_MY_ENEMIES" },
        { AchId.ACH_WHITE_FLAME_DANCING_ON_THE_GRAVES_OF_MY_ENEMIES       , "ACH_WHITE_FLAME_DANCING_ON_THE_GRAVES_OF_MY_ENEMIES" },
        { AchId.ACH_LOCAL_CHAMPION                                        , "ACH_LOCAL_CHAMPION" },
        { AchId.ACH_NOT_IN_MY_HOUSE                                       , "ACH_NOT_IN_MY_HOUSE" },
        { AchId.ACH_MASTER_OF_MY_DOMAIN                                   , "ACH_MASTER_OF_MY_DOMAIN" },
        { AchId.ACH_THE_FELLOWSHIP_IS_COMPLETE                            , "ACH_THE_FELLOWSHIP_IS_COMPLETE" },
        { AchId.ACH_NORTHERN_GLOBETROTTER                                 , "ACH_NORTHERN_GLOBETROTTER" },
        { AchId.ACH_SPEEDSTER                                             , "ACH_SPEEDSTER" },
        { AchId.ACH_WERE_JUST_GETTING_STARTED                             , "ACH_WERE_JUST_GETTING_STARTED" },
        { AchId.ACH_FIRST_ONE_THERE_WINS_A_HORSE                          , "ACH_FIRST_ONE_THERE_WINS_A_HORSE" },
        { AchId.ACH_YOU_HAD_MY_CURIOSITY__NOW_YOUVE_GOT_MY_ATTENTION      , "ACH_YOU_HAD_MY_CURIOSITY__NOW_YOUVE_GOT_MY_ATTENTION" },
        { AchId.ACH_A_TRUE_VETERAN                                        , "ACH_A_TRUE_VETERAN" },
        { AchId.ACH_KING_OF_THE_HILL                                      , "ACH_KING_OF_THE_HILL" },
        { AchId.ACH_SIMPLY_THE_BEST                                       , "ACH_SIMPLY_THE_BEST" },
        { AchId.ACH_DONT_LET_THEM_BRING_YOU_DOWN                          , "ACH_DONT_LET_THEM_BRING_YOU_DOWN" }
    };
}
