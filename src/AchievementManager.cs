/*
 * Keeps one persistent achievement service for the game. On start it maps achievement enum values
 * to Google Play Games IDs, activates Play Games as the Social platform and signs the player in.
 * Gameplay code then calls ReportAchievementProgress on the shared Instance. That call does
 * nothing until sign-in has succeeded; otherwise it translates the enum to a platform ID and
 * either unlocks the achievement outright or increments it. The show methods open the platform's
 * own screens through the same Social API.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.GameCenter;
using GooglePlayGames;
using GooglePlayGames.BasicApi;


public class AchievementManager : MonoBehaviour {

    /// <summary>
    /// For values with no entry in androidAchievementsList, the enum name doubles as the platform
    /// ID, so renaming an unmapped value changes the ID that gets reported.
    /// </summary>
    public enum achievementID
    {
        reach_jump_shot_lvl1,
        reach_jump_shot_lvl2,
        reach_reverse_lvl1,
        reach_reverse_lvl2,
        reach_head_shot_lvl1,
        reach_head_shot_lvl2,
        reach_close_shot_lvl1,
        reach_close_shot_lvl2,
        reach_long_lvl1,
        reach_long_lvl2,
        reach_very_long_lvl1,
        reach_very_long_lvl2,
        reach_total_kill_lvl1,
        reach_total_kill_lvl2,
        die_time_lvl1,
        die_time_lvl2,
        reach_combo_lvl1,
        reach_combo_lvl2,
        reach_combo_lvl3,
        kill_run_lvl1,
        kill_run_lvl2,
        score_arrow_lvl1,
        every_kind_shot,
        score_reach_1000,
        score_reach_lvl2,
        score_reach_lvl3,
        group_kill,
        kill_arrow_lvl1,

        //new Achievements
        triple_shot_3_kill,
        head_bird_flight,
        fisrt_spike_death
    }

    /// <summary>
    /// Set by the first instance to wake; later duplicates remove their own component.
    /// </summary>
    public static AchievementManager Instance = null;

    IAchievement[] achievements;

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
        // Destroy(this) removes only this component, so a duplicate's game object stays in the
        // scene.
        if (Instance != this)
        {
            Destroy(this);
        }
    }


    /// <summary>
    /// Filled once in Start, and each key may be added only once because Dictionary.Add throws on a
    /// duplicate. triple_shot_3_kill, head_bird_flight and fisrt_spike_death have no entry.
    /// </summary>
    Dictionary<achievementID, string> androidAchievementsList;

	// Use this for initialization
	void Start () {
        androidAchievementsList = new Dictionary<achievementID, string>();
        androidAchievementsList.Add(achievementID.score_reach_1000, "YOUR_ACHIEVEMENT_ID_SCORE_REACH_1000");
        androidAchievementsList.Add(achievementID.score_reach_lvl2, "YOUR_ACHIEVEMENT_ID_SCORE_REACH_LVL2");
        androidAchievementsList.Add(achievementID.score_reach_lvl3, "YOUR_ACHIEVEMENT_ID_SCORE_REACH_LVL3");
        androidAchievementsList.Add(achievementID.reach_combo_lvl1, "YOUR_ACHIEVEMENT_ID_REACH_COMBO_LVL1");
        androidAchievementsList.Add(achievementID.reach_combo_lvl2, "YOUR_ACHIEVEMENT_ID_REACH_COMBO_LVL2");
        androidAchievementsList.Add(achievementID.reach_combo_lvl3, "YOUR_ACHIEVEMENT_ID_REACH_COMBO_LVL3");
        androidAchievementsList.Add(achievementID.reach_total_kill_lvl1, "YOUR_ACHIEVEMENT_ID_REACH_TOTAL_KILL_LVL1");
        androidAchievementsList.Add(achievementID.reach_total_kill_lvl2, "YOUR_ACHIEVEMENT_ID_REACH_TOTAL_KILL_LVL2");
        androidAchievementsList.Add(achievementID.group_kill, "YOUR_ACHIEVEMENT_ID_GROUP_KILL");
        androidAchievementsList.Add(achievementID.reach_close_shot_lvl1, "YOUR_ACHIEVEMENT_ID_REACH_CLOSE_SHOT_LVL1");
        androidAchievementsList.Add(achievementID.reach_close_shot_lvl2, "YOUR_ACHIEVEMENT_ID_REACH_CLOSE_SHOT_LVL2");
        androidAchievementsList.Add(achievementID.reach_long_lvl1, "YOUR_ACHIEVEMENT_ID_REACH_LONG_LVL1");
        androidAchievementsList.Add(achievementID.reach_long_lvl2, "YOUR_ACHIEVEMENT_ID_REACH_LONG_LVL2");
        androidAchievementsList.Add(achievementID.reach_jump_shot_lvl1, "YOUR_ACHIEVEMENT_ID_REACH_JUMP_SHOT_LVL1");
        androidAchievementsList.Add(achievementID.reach_jump_shot_lvl2, "YOUR_ACHIEVEMENT_ID_REACH_JUMP_SHOT_LVL2");
        androidAchievementsList.Add(achievementID.reach_head_shot_lvl1, "YOUR_ACHIEVEMENT_ID_REACH_HEAD_SHOT_LVL1");
        androidAchievementsList.Add(achievementID.reach_head_shot_lvl2, "YOUR_ACHIEVEMENT_ID_REACH_HEAD_SHOT_LVL2");
        androidAchievementsList.Add(achievementID.reach_reverse_lvl1, "YOUR_ACHIEVEMENT_ID_REACH_REVERSE_LVL1");
        androidAchievementsList.Add(achievementID.reach_reverse_lvl2, "YOUR_ACHIEVEMENT_ID_REACH_REVERSE_LVL2");
        androidAchievementsList.Add(achievementID.every_kind_shot, "YOUR_ACHIEVEMENT_ID_EVERY_KIND_SHOT");
        androidAchievementsList.Add(achievementID.kill_run_lvl1, "YOUR_ACHIEVEMENT_ID_KILL_RUN_LVL1");
        androidAchievementsList.Add(achievementID.kill_run_lvl2, "YOUR_ACHIEVEMENT_ID_KILL_RUN_LVL2");
        androidAchievementsList.Add(achievementID.die_time_lvl1, "YOUR_ACHIEVEMENT_ID_DIE_TIME_LVL1");
        androidAchievementsList.Add(achievementID.die_time_lvl2, "YOUR_ACHIEVEMENT_ID_DIE_TIME_LVL2");
        androidAchievementsList.Add(achievementID.score_arrow_lvl1, "YOUR_ACHIEVEMENT_ID_SCORE_ARROW_LVL1");
        androidAchievementsList.Add(achievementID.kill_arrow_lvl1, "YOUR_ACHIEVEMENT_ID_KILL_ARROW_LVL1");


        PlayGamesClientConfiguration config = new  PlayGamesClientConfiguration.Builder()              
                .Build();
        
        // Initialization and activation must come before Authenticate, since Activate is what
        // routes the Social calls below to Play Games.
        PlayGamesPlatform.InitializeInstance(config);
        // recommended for debugging:
        PlayGamesPlatform.DebugLogEnabled = true;
        // Activate the Play Games platform. This will make it the default
        // implementation of Social.Active
        PlayGamesPlatform.Activate();

        // Sign in to Google Play Games
        Social.localUser.Authenticate(ProcessAuthentication);
    }

    void ProcessAuthentication(bool success)
    {
        // A failed sign-in is neither retried nor reported here, so every later report is dropped
        // by the authentication check.
        if (success)
        {
            // Load achievements to use.
            Social.LoadAchievements(ProcessLoadedAchievements);
        }
    }

    void ProcessLoadedAchievements(IAchievement[] achievements)
    {
    }

    public void ReportAchievementProgress(achievementID id, int progressValue, int unlockValue = 100, bool nonProgressive = false)
    {
        // Progress reported while the player is not signed in is discarded, not queued.
        if (!Social.localUser.authenticated)
        {
            return;
        }
   
        // Unmapped ids fall back to the enum name, for example triple_shot_3_kill.
        string platformID = id.ToString();

        if (androidAchievementsList.ContainsKey(id))
        {
            platformID = androidAchievementsList[id];
        }

        if (nonProgressive)
        {
            // Integer division makes this true only once progressValue reaches unlockValue. For
            // example, 250/100 is 2 and unlocks at 100 percent, while 99/100 is 0 and reports
            // nothing. An unlockValue of zero throws.
            if (progressValue / unlockValue >= 1)
            {
                Social.ReportProgress(platformID, 100.0,
                        (bool success) =>
                        {
                        });
            }
        }
        else
        {
            // Values above 10000 are rescaled by unlockValue/10000 in integer arithmetic. With the
            // default of 100, 20000 becomes 20000*100/10000 = 200 steps.
            if (progressValue > 10000)
            {
                progressValue = progressValue * unlockValue / 10000;
            }
        
            // The value is passed as a number of steps to add, not as a running total, and the
            // callback ignores whether the increment succeeded.
            PlayGamesPlatform.Instance.IncrementAchievement(platformID, progressValue, (bool success) =>
            {
            });
        }

    }

    /// <summary>
    /// Opens the Play Games achievements screen, because Start pointed Social at Play Games.
    /// </summary>
    public void ShowAchievementsUI()
    {
        Social.ShowAchievementsUI();
    }
    public void ShowLeaderboardUI()
    {
        Social.ShowLeaderboardUI();
    }

    public void ResetAllAchievements()
    {
    }


}
