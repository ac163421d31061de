/*
 * Keeps the current run's score, coins, combo streak and shot-type tallies. Lifetime totals and
 * per-run bests are stored in PlayerPrefs through properties whose setters also report achievement
 * progress. OnGameStart clears the run counters and lets Update add points on a timer. Each hit
 * goes through ProcessScoringAction, which stacks shot multipliers and a combo bonus, then raises
 * OnScoringUpdateEvent. OnProjectileLost ends the streak, and OnGameOver folds the run into the
 * stored totals and records.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using Object = System.Object;

public class ScoringModel : MonoBehaviour {
    
	public static readonly string[] SCORING_ACTION_COMBO_PREFIX = new string[] { 
                                                                            string.Empty, 
                                                                            string.Empty,
                                                                            string.Empty, 
                                                                            string.Empty, 
                                                                            string.Empty, 
                                                                            string.Empty
                                                                        };
	/// <summary>
	/// Indexed by the distance band from CalculateLongshotIndex, where 0 is close and 2 is long.
	/// Entries 0 and 2 also serve as the PlayerPrefs keys for the close and long totals.
	/// </summary>
	public static readonly string[] SCORING_ACTION_LONGSHOT_PREFIX = new string[] { 
                                                                            "Close", 
                                                                            string.Empty, 
                                                                            "Long " 
                                                                        };
	/// <summary>
	/// These label strings also act as PlayerPrefs keys for the matching lifetime counters below,
	/// so editing a label's text also moves where its count is stored.
	/// </summary>
	public static readonly string SCORING_ACTION_JUMPSHOT_PREFIX = "Jump ";
    public static readonly string SCORING_ACTION_QUICK_PREFIX = "Quick ";
    public static readonly string SCORING_ACTION_BACKWARDSHOT_PREFIX = "Reverse ";
    public static readonly string SCORING_ACTION_BASE_BODY = string.Empty;
    public static readonly string SCORING_ACTION_BASE_HEAD = "Head ";
	public static readonly string SCORING_ACTION_WEAPON_ARROW_SUFFIX = "Shot";
    public static readonly string SCORING_GROUPKILL_SUCCESS = "Group Kill";

    public const string PLAYER_PREF_BEST_SCORE_KEY = "BEST_SCORE";
	public const string PLAYER_PREF_TOTAL_SCORE_KEY = "TOTAL_SCORE";
	public const string PLAYER_PREF_BEST_COMBO_KEY = "BEST_COMBO";
    public const string PLAYER_PREF_BEST_DISTANCE_KEY = "BEST DISTANCE";
    public const string PLAYER_PREF_KIND_OF_SHOT_KEY = "KIND_OF_SHOT";
    public const string PLAYER_PREF_BEST_RUN_KILL = "BEST_RUN_KILL";
    public const string PLAYER_PREF_BEST_RUN_HEAD = "BEST_RUN_HEAD";
    public const string PLAYER_PREF_BEST_RUN_SPECIAL = "BEST_RUN_SPECIAL";
    public const string PLAYER_PREF_BEST_RUN_DISTANCE = "BEST_RUN_DISTANCE";
    public const string PLAYER_PREF_BEST_RUN_COMBO = "BEST_RUN_COMBO";
    public const string PLAYER_PREF_TOT_KILL_KEY = "TOTAL_KILL";
    public const string PLAYER_PREF_TOT_DEATH_KEY = "TOTAL_DEATH";
    public const string PLAYER_PREF_TOT_COINS = "TOTAL_COINS";

    public const string TNT_SHOP_LVL = "TNT_SHOP_LVL";
    public const string MULTIPLE_SHOP_LVL = "TRIPLE_SHOP_LVL";
    public const string GUIDE_SHOP_LVL = "GUIDE_SHOP_LVL";
    public const string BOOTS_COUNT = "BOOTS_COUNT";
    public const string HOOK_COUNT = "HOOK_COUNT";
    public const string COIN_DOUBLER_ACTIVE = "COIN_DOUBLER_ACTIVE";

	/// <summary>
	/// Payload of OnScoringUpdateEvent. Start and the time tick fill only currentTotalScore and
	/// leave the other fields at their defaults.
	/// </summary>
	public class ScoreUpdate {
		public int actionScore;
		public string actionLabel;
		public bool isHeadshot;
		public Vector3 position;
		public int currentTotalScore;
	}

    /// <summary>
    /// Input to ProcessScoringAction for one scoring hit. basePoints is scaled by the quick,
    /// backward and jump flags and by the distance between projectileInitialPos and
    /// projectileFinalPos. coin and enemyPos feed the coin event.
    /// </summary>
    public class ActionScoringData {
        public string actionWeaponSuffix;
        public int basePoints;
        public int coin;
        public bool isHeadshot;
        public string baseActionLabel;

        public bool jumpShot;
        public bool backwardShot;
        public bool quickShot;
        
        public Vector3 projectileInitialPos;
        public Vector3 projectileFinalPos;

        public Vector3 enemyPos;
        public bool TntShot;
        public bool isMultiple;
    }

    public static bool showWhereAchievementIsReport = false;

    [HideInInspector] public int currentScore;
    [HideInInspector] public int previousBestScore;
    [HideInInspector] public int currentCoin;

    [HideInInspector] public ScoreUpdateUnityEvent OnScoringUpdateEvent = new ScoreUpdateUnityEvent();
    [HideInInspector] public IntVector3UnityEvent OnCoinUpdateEvent = new IntVector3UnityEvent();
    [HideInInspector] public IntUnityEvent OnScoreComboUpdateEvent = new IntUnityEvent();
    [HideInInspector] public IntUnityEvent OnScoreBonusPointsEvent = new IntUnityEvent();
    [HideInInspector] public IntUnityEvent OnComboMultiplierChangedEvent = new IntUnityEvent();

    /// <summary>
    /// Reads and writes PlayerPrefs on every access, and a missing key reads as 0.
    /// </summary>
    public int TotalCoin {
        get { return PlayerPrefs.GetInt(ScoringModel.PLAYER_PREF_TOT_COINS); }
        set { PlayerPrefs.SetInt(ScoringModel.PLAYER_PREF_TOT_COINS, value); }
    }

    /// <summary>
    /// Stored lifetime best, which OnGameOver compares against; previousBestScore is the best
    /// captured in Awake.
    /// </summary>
    public int bestScore {
        get { return PlayerPrefs.GetInt(ScoringModel.PLAYER_PREF_BEST_SCORE_KEY);}
        set { PlayerPrefs.SetInt(ScoringModel.PLAYER_PREF_BEST_SCORE_KEY, value); }
    }

    public int jumpRunCounter;
    /// <summary>
    /// The ++ in ProcessScoringAction runs this setter once, which saves the new count and reports
    /// it against both jump-shot achievement targets.
    /// </summary>
    public int jumpTotalCounter {
        get { return PlayerPrefs.GetInt(ScoringModel.SCORING_ACTION_JUMPSHOT_PREFIX); }
        set { PlayerPrefs.SetInt(ScoringModel.SCORING_ACTION_JUMPSHOT_PREFIX, value);
            AchievementManager.Instance.ReportAchievementProgress(AchievementManager.achievementID.reach_jump_shot_lvl2, value, 600);
            AchievementManager.Instance.ReportAchievementProgress(AchievementManager.achievementID.reach_jump_shot_lvl1, value, 10);
        }
    }

    public int reverseRunCounter;
    public int reverseTotalCounter {
        get { return PlayerPrefs.GetInt(ScoringModel.SCORING_ACTION_BACKWARDSHOT_PREFIX); }
        set { PlayerPrefs.SetInt(ScoringModel.SCORING_ACTION_BACKWARDSHOT_PREFIX, value); 
            AchievementManager.Instance.ReportAchievementProgress(AchievementManager.achievementID.reach_reverse_lvl1, value, 5);
            AchievementManager.Instance.ReportAchievementProgress(AchievementManager.achievementID.reach_reverse_lvl2, value, 300);
        }
    }

    public int quickRunCounter;
    public int quickTotalCounter {
        get { return PlayerPrefs.GetInt(ScoringModel.SCORING_ACTION_QUICK_PREFIX); }
        set { PlayerPrefs.SetInt(ScoringModel.SCORING_ACTION_QUICK_PREFIX, value); }
    }

    public int headRunCounter { get; private set; }
    public int headBestRunCounter
    {
        get { return PlayerPrefs.GetInt(ScoringModel.PLAYER_PREF_BEST_RUN_HEAD); }
        private set { PlayerPrefs.SetInt(ScoringModel.PLAYER_PREF_BEST_RUN_HEAD, value); }
    }
    /// <summary>
    /// Every assignment, such as headTotalCounter++, also advances headRunCounter by one, so the
    /// run's head-shot count rises only through this setter.
    /// </summary>
    public int headTotalCounter {
        get { return PlayerPrefs.GetInt(ScoringModel.SCORING_ACTION_BASE_HEAD); }
        set { 
            PlayerPrefs.SetInt(ScoringModel.SCORING_ACTION_BASE_HEAD, value);
            headRunCounter++;
            AchievementManager.Instance.ReportAchievementProgress(AchievementManager.achievementID.reach_head_shot_lvl1, value, 10);
            AchievementManager.Instance.ReportAchievementProgress(AchievementManager.achievementID.reach_head_shot_lvl2, value, 1500);
        }
    }

    public int closeRunCounter;
    public int closeTotalCounter {
        get { return PlayerPrefs.GetInt(ScoringModel.SCORING_ACTION_LONGSHOT_PREFIX[0]); }
        set { 
            PlayerPrefs.SetInt(ScoringModel.SCORING_ACTION_LONGSHOT_PREFIX[0], value);
            AchievementManager.Instance.ReportAchievementProgress(AchievementManager.achievementID.reach_close_shot_lvl1, value, 15, true);
            AchievementManager.Instance.ReportAchievementProgress(AchievementManager.achievementID.reach_close_shot_lvl2, value, 300);
        }
    }

    public int longRunCounter;
    public int longTotalCounter {
        get { return PlayerPrefs.GetInt(ScoringModel.SCORING_ACTION_LONGSHOT_PREFIX[2]); }
        set { 
            PlayerPrefs.SetInt(ScoringModel.SCORING_ACTION_LONGSHOT_PREFIX[2], value);
            AchievementManager.Instance.ReportAchievementProgress(AchievementManager.achievementID.reach_long_lvl1, value, 20);
            AchievementManager.Instance.ReportAchievementProgress(AchievementManager.achievementID.reach_long_lvl2, value, 2000);
        }
    }

    public int groupKillRunCounter;
    public int groupKillTotalCounter {
        get { return PlayerPrefs.GetInt(ScoringModel.SCORING_GROUPKILL_SUCCESS); }
        set { PlayerPrefs.SetInt(ScoringModel.SCORING_GROUPKILL_SUCCESS, value); }
    }
    public int specialRunCounter { get; private set; }
    public int specialBestRunCounter
    {
        get { return PlayerPrefs.GetInt(ScoringModel.PLAYER_PREF_BEST_RUN_SPECIAL); }
        private set { PlayerPrefs.SetInt(ScoringModel.PLAYER_PREF_BEST_RUN_SPECIAL, value); }
    }

    public int killTotalCounter {
        get { return PlayerPrefs.GetInt(ScoringModel.PLAYER_PREF_TOT_KILL_KEY); }
        set { PlayerPrefs.SetInt(ScoringModel.PLAYER_PREF_TOT_KILL_KEY, value);
            AchievementManager.Instance.ReportAchievementProgress(AchievementManager.achievementID.reach_total_kill_lvl1, value, 100, true);
            AchievementManager.Instance.ReportAchievementProgress(AchievementManager.achievementID.reach_total_kill_lvl2, value, 2000);
        }
    }
    public int killRunCounter { get; private set; }
    public int killBestRunCounter
    {
        get { return PlayerPrefs.GetInt(ScoringModel.PLAYER_PREF_BEST_RUN_KILL); }
        private set { PlayerPrefs.SetInt(ScoringModel.PLAYER_PREF_BEST_RUN_KILL, value); }
    }
    public int deathTotalCounter {
        get { return PlayerPrefs.GetInt(ScoringModel.PLAYER_PREF_TOT_DEATH_KEY); }
        set { PlayerPrefs.SetInt(ScoringModel.PLAYER_PREF_TOT_DEATH_KEY, value);
            AchievementManager.Instance.ReportAchievementProgress(AchievementManager.achievementID.die_time_lvl1, value, 50);
            AchievementManager.Instance.ReportAchievementProgress(AchievementManager.achievementID.die_time_lvl2, value, 500);
        }
    }

    private int _comboRunCounter;
    public int comboRunCounter { 
        get { return _comboRunCounter; } 
        set { 
            _comboRunCounter = value;
            AchievementManager.Instance.ReportAchievementProgress(AchievementManager.achievementID.reach_combo_lvl1, value, 10, true);
            AchievementManager.Instance.ReportAchievementProgress(AchievementManager.achievementID.reach_combo_lvl2, value, 20);
            AchievementManager.Instance.ReportAchievementProgress(AchievementManager.achievementID.reach_combo_lvl3, value, 99);
        } 
    }
    /// <summary>
    /// Stores the larger of the new value and the stored one, so assigning a smaller combo never
    /// lowers the record.
    /// </summary>
    public int bestComboCounter { 
        get { return PlayerPrefs.GetInt(ScoringModel.PLAYER_PREF_BEST_COMBO_KEY); }
        set { PlayerPrefs.SetInt(ScoringModel.PLAYER_PREF_BEST_COMBO_KEY, Mathf.Max(value, bestComboCounter)); }
    }
    public int comboBestRunCounter
    {
        get { return PlayerPrefs.GetInt(ScoringModel.PLAYER_PREF_BEST_RUN_COMBO); }
        private set { PlayerPrefs.SetInt(ScoringModel.PLAYER_PREF_BEST_RUN_COMBO, value); }
    }
    
    public int distanceTotalCounter {
        get { return PlayerPrefs.GetInt(ScoringModel.PLAYER_PREF_BEST_DISTANCE_KEY); }
        set { 
            // Only a value above the stored one is written, so this key holds the largest distance
            // ever assigned rather than a running sum.
            if(value > distanceTotalCounter)
                PlayerPrefs.SetInt(ScoringModel.PLAYER_PREF_BEST_DISTANCE_KEY, value);
        }
    }
    public int distanceRunCounter { get; private set; }
    public int distanceBestRunCounter
    {
        get { return PlayerPrefs.GetInt(ScoringModel.PLAYER_PREF_BEST_RUN_DISTANCE); }
        private set { PlayerPrefs.SetInt(ScoringModel.PLAYER_PREF_BEST_RUN_DISTANCE, value); }
    }
    
    public int scoreTotalCounter {
        get { return PlayerPrefs.GetInt(ScoringModel.PLAYER_PREF_TOTAL_SCORE_KEY); }
        set { PlayerPrefs.SetInt(ScoringModel.PLAYER_PREF_TOTAL_SCORE_KEY, value); }
    }
    

    /// <summary>
    /// Counts one kill for the run and for the lifetime total. The total's setter reports lifetime
    /// kill achievements, and the run count is reported here against run targets of 50 and 400.
    /// </summary>
    public void allKillCounterUp()
    {
        killRunCounter++;
        killTotalCounter++;
        AchievementManager.Instance.ReportAchievementProgress(AchievementManager.achievementID.kill_run_lvl2, killRunCounter, 400);
        AchievementManager.Instance.ReportAchievementProgress(AchievementManager.achievementID.kill_run_lvl1, killRunCounter, 50);
    }

    private PerformanceLevel performanceLevelScript;

    private bool gameIsRunning;

    /// <summary>
    /// Every assignment, including a reset to 0, recomputes the combo multiplier level. It may also
    /// raise OnComboMultiplierChangedEvent and the run combo records.
    /// </summary>
    public int CurrentConsecutiveShots {
        get { return _currentConsecutiveShots; }
        set {
            _currentConsecutiveShots = value;
            CalculateCurrentComboMultiplier();
        }
    }
    private int _currentConsecutiveShots = 0;
    private int _currentComboMultiplierIndex = 0;

    /// <summary>
    /// Seconds left until the next survival point. Update counts it down in bullet-time-scaled time
    /// and refills it from GamePlayVariables.scoreOnTimeTic.
    /// </summary>
    private float currentScoreOnTimeTic=0.5f;

    void Awake() 
    {
        // Read once at startup, so a best score written later in the same session does not change
        // the best the end screen compares against.
        if(PlayerPrefs.HasKey(ScoringModel.PLAYER_PREF_BEST_SCORE_KEY))
        {
            previousBestScore = bestScore;
        }
    }

    /// <summary>
    /// Sends the starting total so displays show it before any points arrive. Scoring by time stays
    /// off until OnGameStart, and in debug mode the stored coin total is overwritten with the
    /// configured start amount.
    /// </summary>
    void Start()
    {
        // PerformanceLevel must be on this same object, because Update calls it on every tick once
        // the game runs.
        performanceLevelScript = this.GetComponent<PerformanceLevel>();

        ScoringModel.ScoreUpdate scoreUpdate = new ScoringModel.ScoreUpdate();
        scoreUpdate.currentTotalScore = currentScore;
        OnScoringUpdateEvent.Invoke(scoreUpdate);

        this.currentScoreOnTimeTic = GamePlayVariables.Instance.scoreOnTimeTic;
        this.gameIsRunning = false;

        if (GamePlayVariables.Instance.debugMode)
            TotalCoin = GamePlayVariables.Instance.startCoin;
    }

    void Update()
    {
        if(this.gameIsRunning)
        {
            // With scoreOnTimeTic at 0.5 and a bullet-time coefficient of 1, a point lands about
            // every half second. At a coefficient of 0.5 the countdown runs half as fast, giving
            // one point per second. Any overshoot below zero is dropped, because the timer is
            // refilled to the full value.
            this.currentScoreOnTimeTic -= Time.deltaTime * GamePlayVariables.Instance.CurrentBulletTimeCoef;
            if(this.currentScoreOnTimeTic <= 0f)
            {
                this.currentScore++;
                this.currentScoreOnTimeTic = GamePlayVariables.Instance.scoreOnTimeTic;
                
                ScoringModel.ScoreUpdate scoreUpdate = new ScoringModel.ScoreUpdate();
                scoreUpdate.currentTotalScore = this.currentScore;
                OnScoringUpdateEvent.Invoke(scoreUpdate);

                // Each tick also adds one unit of run distance and one PerformanceLevel point, so
                // run distance is measured in ticks.
                this.distanceRunCounter++;
                this.performanceLevelScript.AddOrSubtractPoints(1);
            }
        }
    }

    /// <summary>
    /// A null entry is ignored entirely and leaves the combo untouched. The streak is incremented
    /// first, so the first hit of a streak already counts as one shot in the combo bonus.
    /// </summary>
    public void ProcessScoringAction(ScoringModel.ActionScoringData scoringData)
    {
        if(scoringData != null)
        {
            CurrentConsecutiveShots++;

            string actionBase = string.Empty;
            // Shot modifiers multiply together, and each appends its prefix to the label in a
            // fixed order: quick, reverse, distance band, jump, then the base label and the weapon
            // suffix.
            float scoreMultiplier = 1f;

            bool specialShot = false;
            if(scoringData.quickShot)
            {
                scoreMultiplier *= GamePlayVariables.Instance.quickShotMultiplier;
                actionBase += ScoringModel.SCORING_ACTION_QUICK_PREFIX;
                specialShot = true;
                this.quickTotalCounter++;
                this.quickRunCounter++;
            }

            if(scoringData.backwardShot)
            {
                scoreMultiplier *= GamePlayVariables.Instance.backwardshotMultiplier;
                actionBase += ScoringModel.SCORING_ACTION_BACKWARDSHOT_PREFIX;
                specialShot = true;
                this.reverseTotalCounter++;
                this.reverseRunCounter++;
            }

            // Distance is measured between the projectile's start and end points, not to the
            // enemy. The band picks both a multiplier from longshotMultipliers and a label prefix.
            int distanceIndex = CalculateLongshotIndex(Vector3.Distance(scoringData.projectileInitialPos, scoringData.projectileFinalPos));
            scoreMultiplier *= GamePlayVariables.Instance.longshotMultipliers[distanceIndex];
            actionBase += ScoringModel.SCORING_ACTION_LONGSHOT_PREFIX[distanceIndex];
            incrementDistanceShot(distanceIndex);

            // Only band 0, a close shot, marks the hit as special here. A long shot in band 2
            // still gets its multiplier and counts toward the long totals, but it is not special.
            if(distanceIndex != 1 //if distanceIndex == 1, that mean a normal shot, don't need to do anything
                && distanceIndex != 2)
            {
                specialShot = true;
            }

            if(scoringData.jumpShot)
            {
                scoreMultiplier *= GamePlayVariables.Instance.jumpshotMultiplier;
                actionBase += ScoringModel.SCORING_ACTION_JUMPSHOT_PREFIX;
                specialShot = true;
                this.jumpTotalCounter++;
                this.jumpRunCounter++;
            }
            
            actionBase += scoringData.baseActionLabel;
            if(scoringData.actionWeaponSuffix != null && scoringData.actionWeaponSuffix != string.Empty)
                actionBase += " " + scoringData.actionWeaponSuffix;

            // Example with base 10, a quick multiplier of 2 and a distance multiplier of 1.5: 10 ×
            // 3 = 30. The int cast truncates, so fractional points are lost.
            int basePointsMultiplied = (int)(scoringData.basePoints * scoreMultiplier);

            // The combo bonus grows linearly with the streak. With comboFactor 0.1 on the third
            // consecutive shot, 30 + (int)(30 × 0.3) = 39.
            basePointsMultiplied += (int)(basePointsMultiplied * (CurrentConsecutiveShots * GamePlayVariables.Instance.comboFactor));
            
            currentScore += basePointsMultiplied;
            // Coins go to the run total and to OnCoinUpdateEvent with the enemy position. The
            // stored TotalCoin is not changed here.
            currentCoin += scoringData.coin;
            OnCoinUpdateEvent.Invoke(scoringData.coin, scoringData.enemyPos);

            // Reported with this hit's points alone, not the running score.
            AchievementManager.Instance.ReportAchievementProgress(AchievementManager.achievementID.score_arrow_lvl1, basePointsMultiplied, 300);

            if (specialShot)
            {
                specialRunCounter++;
            }

            // Counts how many of six shot kinds (quick, jump, head, reverse, close, long) have
            // happened at least once this run. The result runs from 0 to 6 and is reported toward
            // a target of 5.
            int typeOfShotMade = Convert.ToInt32(quickRunCounter > 0) +
                                   Convert.ToInt32(jumpRunCounter > 0) + Convert.ToInt32(headRunCounter > 0) + Convert.ToInt32(reverseRunCounter > 0) + Convert.ToInt32(closeRunCounter > 0) + Convert.ToInt32(longRunCounter > 0);
            AchievementManager.Instance.ReportAchievementProgress(AchievementManager.achievementID.every_kind_shot, typeOfShotMade, 5);

            ScoringModel.ScoreUpdate scoreUpdate = new ScoringModel.ScoreUpdate();
            scoreUpdate.actionScore = basePointsMultiplied;
            // The headshot flag is only passed to listeners and does not change the points.
            scoreUpdate.isHeadshot = scoringData.isHeadshot;
            scoreUpdate.actionLabel = actionBase;
            scoreUpdate.position = scoringData.enemyPos;
            scoreUpdate.currentTotalScore = this.currentScore;
            // Fires after currentScore is updated, so listeners see both this hit's points and the
            // new total.
            OnScoringUpdateEvent.Invoke(scoreUpdate);

            AchievementManager.Instance.ReportAchievementProgress(AchievementManager.achievementID.score_reach_lvl3, this.currentScore, 20000);
            AchievementManager.Instance.ReportAchievementProgress(AchievementManager.achievementID.score_reach_lvl2, this.currentScore, 5000);
            // The combo display event comes after these reports and fires only from the second
            // consecutive shot onward, so a lone hit shows no combo.
            AchievementManager.Instance.ReportAchievementProgress(AchievementManager.achievementID.score_reach_1000, this.currentScore, 1000, true);

            //combo update
            if(CurrentConsecutiveShots > 1)
                OnScoreComboUpdateEvent.Invoke(CurrentConsecutiveShots);
        }
    }

    /// <summary>
    /// Clears the per-run counters and starts the time tick in Update. Resetting comboRunCounter
    /// goes through its setter, so its achievement reports also run with 0.
    /// </summary>
    public void OnGameStart()
    {
        this.gameIsRunning = true;
        this.comboRunCounter = 0;
        this.headRunCounter = 0;
        this.killRunCounter = 0;
        this.specialRunCounter = 0;
        this.distanceRunCounter = 0;
        this.jumpRunCounter = 0;
        this.quickRunCounter = 0;
        this.reverseRunCounter = 0;
        this.closeRunCounter = 0;
        this.longRunCounter = 0;
        this.groupKillRunCounter = 0;
    }

    /// <summary>
    /// Each call counts one death and adds the whole run score to the lifetime total again, so it
    /// belongs once per finished run. It stops the time tick before the best-score and per-run-best
    /// updates.
    /// </summary>
    public void OnGameOver()
    {
        this.deathTotalCounter++;
        
        this.scoreTotalCounter += this.currentScore;
        this.gameIsRunning = false;
        
        // Compared against the stored best, so a second run in the same session never
        // overwrites a higher best set by the first run.
        if(currentScore > this.bestScore)
        {
            bestScore = currentScore;
        }

        setBestStats();
    }


    /// <summary>
    /// Copies each run counter into its stored best when the run value beats it. The combo best is
    /// usually already current, because MaxComboUpdate raises it during the run.
    /// </summary>
    public void setBestStats()
    {
        if (killBestRunCounter < killRunCounter)
            killBestRunCounter = killRunCounter;
        if (headRunCounter > headBestRunCounter)
            headBestRunCounter = headRunCounter;
        if (specialRunCounter > specialBestRunCounter)
            specialBestRunCounter = specialRunCounter;
        if (distanceRunCounter > distanceBestRunCounter)
            distanceBestRunCounter = distanceRunCounter;
        
        if (comboBestRunCounter < comboRunCounter)
            comboBestRunCounter = comboRunCounter;
    }

    /// <summary>
    /// Builds a name-to-value snapshot of run and lifetime statistics, and the first keys are
    /// padded with spaces to an equal width. Dictionary.Add throws on a repeated key, so any new
    /// entry needs a unique name. The "Total combo" entry holds the best run combo.
    /// </summary>
    public IDictionary<String, Object> statsToDictionary()
    {
        IDictionary<String, Object> dictionary = new Dictionary<String, Object>();
        dictionary.Add("Run Score          ", currentScore);
        dictionary.Add("Total score        ", scoreTotalCounter);
        dictionary.Add("Best score         ", bestScore);

        dictionary.Add("killBestRunCounter ", killBestRunCounter);
        dictionary.Add("Run kill           ", killRunCounter);
        dictionary.Add("Total kill         ", killTotalCounter);

        dictionary.Add("Run combo          ", comboRunCounter);
        dictionary.Add("Total combo        ", comboBestRunCounter);

        dictionary.Add("Run distance       ", distanceRunCounter);
        dictionary.Add("Total distance     ", distanceTotalCounter);

        dictionary.Add("groupkill          ", groupKillTotalCounter);
        dictionary.Add("Total death        ", deathTotalCounter);
        dictionary.Add("specialBestRunCount", specialBestRunCounter);


        dictionary.Add("Total jump shot", jumpTotalCounter);
        dictionary.Add("Total quick shot", quickTotalCounter);
        dictionary.Add("Total head shot", headTotalCounter);
        dictionary.Add("headBestRunCounter", headBestRunCounter);
        dictionary.Add("Total reverse shot", reverseTotalCounter);
        dictionary.Add("Total close shot", closeTotalCounter);
        dictionary.Add("Total long shot", longTotalCounter);

        return dictionary;
    }

    public void showAchievementProgressInConsole()
    {
    }

    /// <summary>
    /// A projectile that is lost ends the combo streak.
    /// </summary>
    public void OnProjectileLost()
    {
        ResetCombo();
    }

    /// <summary>
    /// Does nothing when no streak is running, so the 0 combo event is sent once per broken streak.
    /// Setting the streak to 0 recomputes the multiplier level for zero shots. That raises
    /// OnComboMultiplierChangedEvent if the level was higher.
    /// </summary>
    public void ResetCombo()
    {
        if(CurrentConsecutiveShots > 0)
        {
            CurrentConsecutiveShots = 0;
            OnScoreComboUpdateEvent.Invoke(0);
        }
    }

    /// <summary>
    /// Bonus points go straight into the score with no shot or combo multiplier, and the group kill
    /// is counted for both the run and the lifetime total. Only OnScoreBonusPointsEvent fires, so a
    /// display fed by OnScoringUpdateEvent shows the new total at the next tick or hit.
    /// </summary>
    public void OnBrickEmptiedBonusPoints(int bonusPoints)
    {
        currentScore += bonusPoints;
        this.groupKillTotalCounter++;
        this.groupKillRunCounter++;
        OnScoreBonusPointsEvent.Invoke(bonusPoints);
    }

    /// <summary>
    /// Band 0 counts a close shot and band 2 a long shot. Band 1 and any other index count nothing.
    /// </summary>
    private void incrementDistanceShot(int distanceIndex)
    {
        switch (distanceIndex)
        {
            case 0:
            {
                closeTotalCounter++;
                closeRunCounter++;
                break;
            }
                
            case 2:
            {
                longTotalCounter++;
                longRunCounter++;
                break;
            }
                
            default:
            {
                break;
            }
        }
    }

    /// <summary>
    /// Returns the band just below the first step greater than the distance, or the last index when
    /// no step is greater. With steps {0, 5, 15}, a distance of 3 gives 0, 10 gives 1 and 20 gives
    /// 2. Element 0 is never compared, so any distance under step 1 falls in band 0.
    /// </summary>
    private int CalculateLongshotIndex(float shotDistance)
    {
        int distanceIndex = GamePlayVariables.Instance.longshotDistanceSteps.Length - 1;
        for(int i = 1; i < GamePlayVariables.Instance.longshotDistanceSteps.Length; i++)
        {
            if(GamePlayVariables.Instance.longshotDistanceSteps[i] > shotDistance)
            {
                distanceIndex = i-1;
                break;
            }
        }
        return distanceIndex;
    }

    /// <summary>
    /// Picks the highest index whose threshold the streak meets; with comboLevels {0, 5, 10}, 7
    /// shots give 1 and 12 give 2. The change event fires before the new index is stored, so it
    /// compares against the previous level. It fires on drops as well as rises.
    /// </summary>
    private void CalculateCurrentComboMultiplier()
    {
        int newComboMultiplierIndex = 0;
        for(int i = 0; i < GamePlayVariables.Instance.comboLevels.Count; i++)
        {
            if(_currentConsecutiveShots >= GamePlayVariables.Instance.comboLevels[i])
            {
                newComboMultiplierIndex = i;
            }
        }

        if(_currentComboMultiplierIndex != newComboMultiplierIndex)
        {
            //We have level up combo to
            OnComboMultiplierChangedEvent.Invoke(newComboMultiplierIndex);
        }

        // Runs on every streak change, so the run and stored best combos rise while the streak is
        // still going, not only at game over.
        MaxComboUpdate();

        _currentComboMultiplierIndex = newComboMultiplierIndex;
    }

    /// <summary>
    /// Assigning comboRunCounter goes through its setter, so each new run high also reports combo
    /// achievements.
    /// </summary>
    private void MaxComboUpdate()
    {
        if (_currentConsecutiveShots > comboRunCounter)
            comboRunCounter = _currentConsecutiveShots;
        if(_currentConsecutiveShots > comboBestRunCounter)
            comboBestRunCounter = _currentConsecutiveShots;
    }
}
