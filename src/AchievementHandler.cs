/*
 * Tracks 30 achievement flags, keeps each in PlayerPrefs and reports unlocks to Google Play.
 * Callers report either a finished level (level number, time, stars) or a finished trick combo.
 * Each report fans out to check methods that compare the values with fixed thresholds and call
 * CompleteAchievement. CompleteAchievement sets the flag, saves it and sends the matching Play
 * key. It then awards the final achievement once every other flag is set. The cast integer of an
 * eAchievements value indexes both the flag array and the Play key table. Start must run before
 * any report, because it creates the array.
 */
using UnityEngine;
using AVAndroidInterface;
using AVSimpleUI;

public class AchievementHandler : MonoBehaviour {

    public GameDataCache gameDataCache;

    /// <summary>
    /// One flag per achievement, indexed by (int)eAchievements; null until Start runs, readable by
    /// other classes but only written here.
    /// </summary>
    public bool[] achievementsCompleted { get; private set; }



    // keys for Google play
    private static string[] playAchievementKeys = new string[] {
        "PLAY_ACHIEVEMENT_ID_00",
		"PLAY_ACHIEVEMENT_ID_01",
		"PLAY_ACHIEVEMENT_ID_02",
		"PLAY_ACHIEVEMENT_ID_03",
		"PLAY_ACHIEVEMENT_ID_04",
		"PLAY_ACHIEVEMENT_ID_05",
		"PLAY_ACHIEVEMENT_ID_06",
		"PLAY_ACHIEVEMENT_ID_07",
		"PLAY_ACHIEVEMENT_ID_08",
		"PLAY_ACHIEVEMENT_ID_09",
		"PLAY_ACHIEVEMENT_ID_10",
		"PLAY_ACHIEVEMENT_ID_11",
		"PLAY_ACHIEVEMENT_ID_12",
		"PLAY_ACHIEVEMENT_ID_13",
		"PLAY_ACHIEVEMENT_ID_14",
		"PLAY_ACHIEVEMENT_ID_15",
		"PLAY_ACHIEVEMENT_ID_16",
		"PLAY_ACHIEVEMENT_ID_17",
		"PLAY_ACHIEVEMENT_ID_18",
		"PLAY_ACHIEVEMENT_ID_19",
		"PLAY_ACHIEVEMENT_ID_20",
		"PLAY_ACHIEVEMENT_ID_21",
		"PLAY_ACHIEVEMENT_ID_22",
		"PLAY_ACHIEVEMENT_ID_23",
		"PLAY_ACHIEVEMENT_ID_24",
		"PLAY_ACHIEVEMENT_ID_25",
		"PLAY_ACHIEVEMENT_ID_26",
		"PLAY_ACHIEVEMENT_ID_27",
		"PLAY_ACHIEVEMENT_ID_28",
		"PLAY_ACHIEVEMENT_ID_29"
	};
    /// <summary>
    /// Thirty names, the same count as the flag array and the Play key table.
    /// </summary>
    static string[] gameCenterAchievementKeys = {
        "completeLevel1",
        "completeLevel10",
        "completeLevel20",
        "completeLevel30",
        "completeLevel40",
        "get3StarsOn1_10",
        "get3StarsOn11_20",
        "get3StarsOn21_30",
        "get3StarsOn31_40",
        "get3StarsOn_All",
        "completeALevelIn10Secs",
        "completeLevel31In80Secs",
        "doABackFlip",
        "combo2BackFlips",
        "combo3BackFlips",
        "doAFrontFlip",
        "combo2FrontFlips",
        "combo3FrontFlips",
        "comboFrontAndBackFlip",
        "score100PointWheelie",
        "score250PointWheelie",
        "score500PointWheelie",
        "score100PointEndo",
        "score250PointEndo",
        "score500PointEndo",
        "score25AirTime",
        "score50AirTime",
        "score100AirTime",
        "score140AirTime",
        "completeAllAchievements"
    };

    /// <summary>
    /// PlayerPrefs key for a flag is this prefix followed by the decimal index, e.g. index 12 uses
    /// the prefix with "12" appended.
    /// </summary>
    static string achievementKeyPrefix = "0x3x";

    void Start() {
        // Size 30 matches both key tables; any index past 29 would throw in the lookups below.
        achievementsCompleted = new bool[30];

        // A missing key reads as 0, so achievements never saved start as not completed; any stored
        // value above 0 counts as done.
        for(int i = 0; i < achievementsCompleted.Length; i++)
            achievementsCompleted[i] = PlayerPrefs.GetInt(achievementKeyPrefix + i) > 0;
    }

    /// <summary>
    /// Reads only the cached array, so it is valid only after Start has filled it.
    /// </summary>
    public bool AchievementCompleted(eAchievements ach) {

        return achievementsCompleted[(int)ach];
    }

    /// <summary>
    /// The three checks are independent; one finish can award several achievements at once.
    /// </summary>
    public void CompletedLevel(int level, float time, int stars) {

        CheckLevelAchievement(level);
        Check3StarAchievement(stars, level);
        CheckTimeAchievement(time, level);
    }

    public void CompletedTrickCombo(int backflips, int frontflips, int wheelieScore, int endoScore, int airScore) {

        CheckFlipAchievement(backflips, frontflips);
        CheckWheelieEndoAchievement(wheelieScore, endoScore);
        CheckAirTimeAchievement(airScore);
    }

    #region Acheivement Check methods
    /// <summary>
    /// Only the exact milestone levels 1, 10, 20, 30 and 40 award anything; other level numbers
    /// pass through silently.
    /// </summary>
    void CheckLevelAchievement(int level) {

        if(level == 1)
            CompleteAchievement(eAchievements.completeLevel1);
        else if(level == 10)
            CompleteAchievement(eAchievements.completeLevel10);
        else if(level == 20)
            CompleteAchievement(eAchievements.completeLevel20);
        else if(level == 30)
            CompleteAchievement(eAchievements.completeLevel30);
        else if(level == 40)
            CompleteAchievement(eAchievements.completeLevel40);
    }

    /// <summary>
    /// Runs only on a 3-star finish and checks only the ten-level block holding that level, e.g.
    /// level 14 checks levels 11 through 20. Levels above 40 check nothing, and levels at or below
    /// 0 fall into the first block. The block test reads stars from gameDataCache, so it passes
    /// only if that cache already holds 3 stars for every level in the block, including this one.
    /// </summary>
    void Check3StarAchievement(int stars, int level) {

        if(stars == 3) {

            bool foundStarAch = false;

            if(level <= 10) {
                
                if(AllLevels3StarsBetween(1, 10)) {
                    CompleteAchievement(eAchievements.get3StarsOn1_10);
                    foundStarAch = true;
                }

            } else if(level <= 20) {

                if(AllLevels3StarsBetween(11, 20)) {
                    CompleteAchievement(eAchievements.get3StarsOn11_20);
                    foundStarAch = true;
                }

            } else if(level <= 30) {

                if(AllLevels3StarsBetween(21, 30)) {
                    CompleteAchievement(eAchievements.get3StarsOn21_30);
                    foundStarAch = true;
                }

            } else if(level <= 40) {

                if(AllLevels3StarsBetween(31, 40)) {
                    CompleteAchievement(eAchievements.get3StarsOn31_40);
                    foundStarAch = true;
                }

            }

            // The all-blocks award is evaluated only on a call that just awarded a block, and then
            // needs all four block flags set.
            if(foundStarAch && achievementsCompleted[(int)eAchievements.get3StarsOn1_10] && achievementsCompleted[(int)eAchievements.get3StarsOn11_20] &&
                achievementsCompleted[(int)eAchievements.get3StarsOn21_30] && achievementsCompleted[(int)eAchievements.get3StarsOn31_40]
            ) {
                CompleteAchievement(eAchievements.get3StarsOn_All);
            }
        }
    }

    /// <summary>
    /// Inclusive range; returns false at the first level whose cached star count is anything other
    /// than exactly 3.
    /// </summary>
    bool AllLevels3StarsBetween(int lowestLevel, int highestLevel) {

        for(int level = lowestLevel; level <= highestLevel; level++) {


            if(gameDataCache.GetStarsForLevel(level) != 3)
                return false;
        }

        return true;
    }

    /// <summary>
    /// Both tests are separate, so finishing level 31 in 8 seconds awards both the 10-second and
    /// the 80-second achievement.
    /// </summary>
    void CheckTimeAchievement(float time, int level) {

        if(time <= 10f)
            CompleteAchievement(eAchievements.completeALevelIn10Secs);

        if(level == 31 && time <= 80f)
            CompleteAchievement(eAchievements.completeLevel31In80Secs);
    }


    /// <summary>
    /// Tiers are nested, so a count of 3 back flips awards the one-flip, two-flip and three-flip
    /// achievements in the same call. The mixed award needs at least one flip of each kind.
    /// </summary>
    void CheckFlipAchievement(int backFlip, int frontFlip) {

        if(backFlip >= 1) {

            CompleteAchievement(eAchievements.doABackFlip);

            if(backFlip >= 2) {

                CompleteAchievement(eAchievements.combo2BackFlips);

                if(backFlip >= 3)
                    CompleteAchievement(eAchievements.combo3BackFlips);
            }
        }

        if(frontFlip >= 1) {

            CompleteAchievement(eAchievements.doAFrontFlip);

            if(frontFlip >= 2) {

                CompleteAchievement(eAchievements.combo2FrontFlips);

                if(frontFlip >= 3)
                    CompleteAchievement(eAchievements.combo3FrontFlips);
            }
        }

        if(backFlip >= 1 && frontFlip >= 1)
            CompleteAchievement(eAchievements.comboFrontAndBackFlip);
    }

    /// <summary>
    /// Wheelie and endo use the same 100/250/500 tiers independently; e.g. a wheelie score of 300
    /// awards the 100 and 250 tiers only.
    /// </summary>
    void CheckWheelieEndoAchievement(int wheelieScore, int endoScore) {

        if(wheelieScore >= 100) {

            CompleteAchievement(eAchievements.score100PointWheelie);

            if(wheelieScore >= 250) {

                CompleteAchievement(eAchievements.score250PointWheelie);

                if(wheelieScore >= 500)
                    CompleteAchievement(eAchievements.score500PointWheelie);
            }
        }

        if(endoScore >= 100) {

            CompleteAchievement(eAchievements.score100PointEndo);

            if(endoScore >= 250) {

                CompleteAchievement(eAchievements.score250PointEndo);

                if(endoScore >= 500)
                    CompleteAchievement(eAchievements.score500PointEndo);
            }
        }
    }

    /// <summary>
    /// Four nested tiers at 25, 50, 100 and 140; e.g. a score of 120 awards the first three.
    /// </summary>
    void CheckAirTimeAchievement(int airTimeScore) {

        if(airTimeScore >= 25) {

            CompleteAchievement(eAchievements.score25AirTime);

            if(airTimeScore >= 50) {

                CompleteAchievement(eAchievements.score50AirTime);

                if(airTimeScore >= 100) {

                    CompleteAchievement(eAchievements.score100AirTime);

                    if(airTimeScore >= 140)
                        CompleteAchievement(eAchievements.score140AirTime);
                }
            }
        }
    }

    #endregion

    /// <summary>
    /// Runs even when the flag is already set, so a repeated report saves again and resends the
    /// unlock. PlayerPrefs.Save writes to disk at once, so the flag survives a crash right after.
    /// </summary>
    void CompleteAchievement(eAchievements ach) {

        achievementsCompleted[(int)ach] = true;
        PlayerPrefs.SetInt(achievementKeyPrefix + (int)ach, 1);
        PlayerPrefs.Save();

        AVGooglePlayInterface.UnlockAchievement(playAchievementKeys[(int)ach]);

        // make sure all acheivements were made
        if(ach != eAchievements.completeAllAchievements) {
            // Scans every index except the last. It returns at the first unset flag, so the final
            // award happens only when all the others are set.
            for(int a = 0; a < achievementsCompleted.Length - 1; a++)
                if(!achievementsCompleted[a]) {
                    return;
                }

            // Recurses once; the guard above stops the nested call from looping again.
            CompleteAchievement(eAchievements.completeAllAchievements);
        }
    }

    /// <summary>
    /// Sends every Play key directly, without touching the local flags or PlayerPrefs.
    /// </summary>
    public static void UnlockAllAchievements() {

        for(int i = 0; i < playAchievementKeys.Length; i++)
            AVGooglePlayInterface.UnlockAchievement(playAchievementKeys[i]);
    }
}
