using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Game play variables.
/// Singleton that gathers multiple variables useful throughout the game
/// Contain some data saved in the player prefs / devices data.
/// Mostly data that are never supposed to change or just fine tweaking.
/// </summary>
public class GamePlayVariables : MonoBehaviour
{
	/// <summary>
	/// Set by the first Awake and kept across scene loads. It is null until then, so callers test
	/// it before use.
	/// </summary>
	public static GamePlayVariables Instance = null;

	/// <summary>
	/// These strings are PlayerPrefs keys. Renaming one leaves existing saved values unread, and
	/// the setting falls back to its default.
	/// </summary>
	public const string MUSIC_ENABLE = "MUSIC_ENABLE";
	public const string SFX_ENABLE = "SFX_ENABLE";
	public const string ICLOUD_SYNC_ENABLE = "ICLOUD_SYNC_ENABLE";
	public const string INVERT_TAP_AREA = "INVERT_TAP_AREA";
	public const string INVERT_SHOOT_DIRECTION = "INVERT_SHOOT_DIRECTION";
	public const string HAPTIC_ENABLE = "Settings.Haptics";
	public const string PLAYER_ALREADY_PLAYED = "PlayerAlreadyPlayed";
	public const string SHOOT_HELPER_ENABLED = "SHOOT_HELPER_ENABLED";

	[Header("Debug")]
	[Tooltip("A boolean stating that the cheat mode is active (only available on computer)")]
	public bool debugMode=false;										// A boolean stating that the cheat mode is active (only available on computer)
	[HideInInspector]
	public int CharacterToUnlockIndex;
	// Cheat options
	public bool invincible;												// cheat is active if true
	// No fall ground
	public bool noFallGroundActivated;									// if true the fall ground is not activated
	public bool resetObjectiveSavedAtStart;								// if true, we reset the objective count that is saved
	public bool resetAllPlayerPrefAtStart;								// if true, we reset all the playerprefs except the one at 0 or 1
	public bool resetAllPowerUpLevel;									// if true, we reset the all the power up level
	public bool resetAllPurchase;										// if true, we reset the all the purchase (coin Doubler and no Ads)

	public debugVector debugShootTools;                            // Used to select/debug one tool
	public int startCoin;													// the number of coins the player gets when starting the game (for debug purpose)
	public int startObjectiveDone;											// the number of objective already done when starting the game (for debug purpose)
	public int startHookCount;
	public int startBootsCount;
	public PoolableObject firstBrickInstantiate;                            // the first brick instantiate (for debug purpose)
	public PoolableObject onlyBrickInstantiated;                            // only brick instantiate (for debug purpose)

	[Space(20, order=-1)]
	[Tooltip("the camera offset relative to the target position")]
	[Header("Camera Follow Player variables")]
	public Vector3 offsetFromCenter;									// the camera offset relative to the target position
	[Tooltip("the anticipation value of the camera when the player falls down")]
	public float downMovementForce;										// the anticipation value of the camera when the player falls down

	[Space(20, order=-1)]
	[Header("Character Select variables")]
	public List<int> ObjToUnlocks;
	public AnimationCurve LerpDampValueFromTouchSpeedCurve;				//This animation curve defines the lerp damping behavior that is linked with the touch speed on screen when aiming (brutal for very fast touch, smooth for very slow touch)

	public AnimationCurve JumpVerticalForceOverTimeCurve;				//the animation curve that defines the strength of the viking's jump force according to time (prep and release time)

	public AnimationCurve nottTouchForceOnLerpCurve;					//the animation curve used for the lerp of the Nott Touch Force Model
	public AnimationCurve nottJumpVerticalForceOverTimeCurve;			//the animation curve that defines the strength of the viking's jump force according to time (prep and release time)

	public AnimationCurve crossBowTouchForceOnLerpCurve;				//the animation curve used for the lerp of the Crossbow Touch Force Model
	[Tooltip("the multiplier applied to the projectile gravity, to tweak its physics")]
	public float crossbowProjectileGravityMultiplier;					// The projectile gravity scale is different for each variation of Nott.
	public AnimationCurve crossbowJumpVerticalForceOverTimeCurve;		//the animation curve that defines the strength of the viking's jump force according to time (prep and release time)

	public AnimationCurve berserkTouchForceOnLerpCurve;					//the animation curve used for the lerp of the berserk Touch Force Model
	public AnimationCurve berserkJumpVerticalForceOverTimeCurve;		//the animation curve that defines the strength of the viking's jump force according to time (prep and release time)

	public AnimationCurve oldManTouchForceOnLerpCurve;					//the animation curve used for the lerp of the oldMan Touch Force Model
	public AnimationCurve oldManJumpVerticalForceOverTimeCurve;			//the animation curve that defines the strength of the viking's jump force according to time (prep and release time)

	[Tooltip("if true, the game saves the fact that the player has seen the tuto to not present it again later")]
	public bool playTutoOnlyOnce;
	public int lastPlayerCharacterIndex;
	[Tooltip("An array where the index is the performance level, and the value the number of kills to reach the corresponding performance level")]
	[Header("Performance Variables")]
	public int[] performanceTimeSteps;

	[Tooltip("the number of points lost (if negative) when the viking is killed")]
	public int PerformancePointsForVikingDeath;

	[Tooltip("the performance level at which the game starts (mostly used for testing, because it should be 0 otherwise)")]
	public int StartingPerformanceLevel;
	/// <summary>
	/// Runtime counters hidden from the inspector; they are not saved to PlayerPrefs by this class.
	/// </summary>
	[HideInInspector]
	public int deathCount;
	[HideInInspector]
	public float runTime;
	[HideInInspector]
	public float pubReviveCount;
	[Header("Scoring Levels")]
	public List<int> scoringSteps;												// required points to get to the next level

	public Color feedbackColor;													// the default feedback color (when hitting an enemy)
	public Color feedbackHeadshotColor;											// the headshot feedback color (when hitting an enemy in the head)
	public Color feedbackDarkZoneColor;											// the dark zone feedback color
	public Color objectiveColor;												// the objective color
	public List<Vector3> feedbackSizes;											// the feedback scale depending on the shot performance

	public List<int> comboLevels;												// the different level combo messages (game, go, combo,...)
	public List<float> comboBonusLevels;										// the various combo multipliers (mostly used for the combo time and visual effect)

	[Tooltip("the list of power ups duration. same for all powerUp.")]
	public float[] powerUpsDuration;

	[Space(20, order=-1)]
	[Header("HUD Colors")]
	public Color defaultColor;			// the default HUD color
	public Color darkZoneColor;			// the dark zone HUD color

	[Space(20, order=-1)]
	[Tooltip("A boolean stating the the tutorial has already been seen by the player")]
	[Header("Tutorial Variables")]
	[HideInInspector]
	public bool TutorialAlreadySeen;											// A boolean stating the the tutorial has already been seen by the player
	[Tooltip("Force the display of the tutorial, even if it has already been seen")]
	public bool ForceTutorialDisplay;											// Force the display of the tutorial, even if it has already been seen

	[Space(20, order=-1)]
	[Header("Shop")]
	public List<int> tntUpgradePrices;											// the different prices to afford to upgrade the TNT level
	public List<int> guideUpgradePrices;										// the different prices to afford to upgrade the Guide level
	public List<int> tripleUpgradePrices;										// the different prices to afford to upgrade the Triple level
	public int hookPrice;														// the hook price
	public int bootsPrice;														// the boots prices

	[Tooltip("A boolean stating that the game should start without displaying the home menu. Mostly used when clicking Retry after a Game Over")]
	public bool QuickStartOnLoad;												// A boolean stating that the game should start without displaying the home menu. Mostly used when clicking Retry after a Game Over

	[Tooltip("A boolean stating that the game is started (aka we are not in the home menu or tutorial anymore)")]
	public bool IsGameStarted;													// A boolean stating that the game is started (aka we are not in the home menu or tutorial anymore)

	public bool WorldIsMoving;													// A boolean stating that the world is currently moving
	/// <summary>
	/// Update copies this into Time.timeScale every frame, but only in debug mode while the game is
	/// started. The inspector limits it to 0 to 2.
	/// </summary>
	[Range(0.0f,2.0f)]
	public float timeScale = 1f;												// The global time scale, used to pause the game or to deal with power-ups influences

	[Tooltip("the lerp value so the camera doesn't follow the target too abruptly")]
	public float defaultLerpSmoothForTargetFollowing=1.5f;                      // the lerp value so the camera doesn't follow the target too abruptly
	[Tooltip("a softer version of the lerp when the viking dies")]
	public float softLerpSmoothForTargetFollowing=1.2f;							// the lerp value so the camera doesn't follow the target too abruptly
	[Tooltip("the offset the camera aims at on end screen")]
	public Vector2 moveToSkyDelta=new Vector2(0,20f);							// the offset the camera aims at on end screen
	[Tooltip("the lerp value when the camera doesn't have any target to follow")]
	public float defaultLerpSmoothForOtherMove=1f;								// the lerp value when the camera doesn't have any target to follow
	public float minHeightToMoveCameraUp=4.7f;								// landings below this height keep the camera at its default height

	/// <summary>
	/// Example: at current difficulty 5 with a delta of 1, the factory looks for bricks of
	/// difficulty 4 to 5.
	/// </summary>
	[Space(20, order=-1)]
	[Tooltip("the difficulty delta used by the brick factory to select a new brick to spawn. The factory tries to select a brick which difficulty is set between (current difficulty - baseDifficultyDelta) and (current difficulty).")]
	[Header("World Brick Prefab Factory Variables")]
	public int baseDifficultyDelta=1;											//the difficulty delta used by the brick factory to select a new brick to spawn. The factory tries to select a brick which difficulty is set between (current difficulty - baseDifficultyDelta) and (current difficulty).

	[Space(20, order=-1)]
	[Header("Generic Archer Bow State Controller Variables")]
	public float deadZoneDistance=1f;											//The distance from the screen middle below which the bow is not oriented
	public float touchLerpDamping=12f;											//the value of the lerp of the bow orientation
	[Tooltip("the delay to wait between two shots")]
	public float minDelayBetweenShots=1.0f;                                    // the delay to wait between two shots
	[Tooltip("the force multiplier to apply to the touch gesture to calculate the force of the shot")]
	public Vector2 forceMultiplier=new Vector2(1.0f,1.0f);					    // the force multiplier to apply to the touch gesture to calculate the force of the shot
	[Tooltip("the max force, to cap the strength of the shot")]
	public float maxBowForce=1.5f;												// the max force, to cap the strength of the shot
	[Tooltip("the multiplier applied to the projectile gravity, to tweak its physics")]
	public float projectileGravityMultiplier=1f;                               // The projectile gravity scale is different for each variation of Nott.
	[Tooltip("the offset to apply to the projectile when it is instanciated, so it appears at the right place in front of the archer (Actually : change by the script : OffsetSetByPosition.cs) ")]
	public Vector2 arrowLaunchOffset=new Vector2(0,0);						// the offset to apply to the projectile when it is instanciated, so it appears at the right place in front of the archer (Actually : change by the script : OffsetSetByPosition.cs)

	[Tooltip("the gap between two points of the prediction trajectory")]
	[Header("Archer Trajectory Prediction Variables")]
	public float predictionPointsGapFactor=1f;                                 // the gap between two points of the prediction trajectory
	[Tooltip("the alpha value of the prediction trajectory points")]
	public float baseTrajectoryPointAlpha=1f;                                  // the alpha value of the prediction trajectory points
	[Tooltip("the number of points displayed in the prediction trajectory")]
	public int predictionPointsNumber=10;                                      // the number of points displayed in the prediction trajectory

	[Space(15, order=-1)]
	[Tooltip("the delay to wait between two shots")]
	[Header("Nott Archer Bow State Controller Variables")]
	public float nottMinDelayBetweenShots=0.15f;                                // the delay to wait between two shots
	[Tooltip("the force multiplier to apply to the touch gesture to calculate the force of the shot")]
	public Vector2 nottForceMultiplier=new Vector2(300,150);					    // the force multiplier to apply to the touch gesture to calculate the force of the shot
	[Tooltip("the max force, to cap the strength of the shot")]
	public float nottMaxBowForce=42.42f;                                        // the max force, to cap the strength of the shot
	[Tooltip("the multiplier applied to the projectile gravity, to tweak its physics")]
	public float nottProjectileGravityMultiplier=1f;                            // The projectile gravity scale is different for each variation of Nott.

	[Tooltip("the delay to wait between two shots")]
	[Header("Crossbow Archer Bow State Controller Variables")]
	public float crossbowMinDelayBetweenShots=0.17f;                            // the delay to wait between two shots
	[Tooltip("the force multiplier to apply to the touch gesture to calculate the force of the shot")]
	public Vector2 crossbowForceMultiplier=new Vector2(1500,0);					// the force multiplier to apply to the touch gesture to calculate the force of the shot
	[Tooltip("the max force, to cap the strength of the shot")]
	public float crossbowMaxBowForce=50f;                                       // the max force, to cap the strength of the shot

	[Tooltip("the delay to wait between two shots")]
	[Header("berserk Archer Bow State Controller Variables")]
	public float berserkMinDelayBetweenShots=0.15f;                             // the delay to wait between two shots
	[Tooltip("the force multiplier to apply to the touch gesture to calculate the force of the shot")]
	public Vector2 berserkForceMultiplier=new Vector2(300,150);					// the force multiplier to apply to the touch gesture to calculate the force of the shot
	[Tooltip("the max force, to cap the strength of the shot")]
	public float berserkMaxBowForce=42.42f;										// the max force, to cap the strength of the shot
	[Tooltip("the multiplier applied to the projectile gravity, to tweak its physics")]
	public float berserkProjectileGravityMultiplier=1f;                         // The projectile gravity scale is different for each variation of BErserk.

	[Tooltip("the delay to wait between two shots")]
	[Header("oldMan Archer Bow State Controller Variables")]
	public float oldManMinDelayBetweenShots=0.15f;                              // the delay to wait between two shots
	[Tooltip("the force multiplier to apply to the touch gesture to calculate the force of the shot")]
	public Vector2 oldManForceMultiplier=new Vector2(300,150);					// the force multiplier to apply to the touch gesture to calculate the force of the shot
	[Tooltip("the max force, to cap the strength of the shot")]
	public float oldManMaxBowForce=42.42f;                                      // the max force, to cap the strength of the shot
	[Tooltip("the multiplier applied to the projectile gravity, to tweak its physics")]
	public float oldManProjectileGravityMultiplier=1f;                          // The projectile gravity scale is different for each variation of oldMan.

	[Space(20, order=-1)]
	[Tooltip("the delay between the game over and the display of the end screen")]
	[Header("Game Manager Variables")]
	public float timeBeforeEndScreen=1f;										// the delay between the game over and the display of the end screen
	[Tooltip("the delay between the game over and the camera move towards the sky")]
	public float timeBeforeMoveToSky=1f;										// the delay between the game over and the camera move towards the sky
	[Tooltip("the delay between the end of the tutorial and the actual start of the game")]
	public float delayBetweenTutoAndStart=1f;									// the delay between the end of the tutorial and the actual start of the game
	[Tooltip("the number of points earned for killing an enemy")]
	public int PerformancePointsForEnemyKill=1;									// the number of points earned for killing an enemy
	[Tooltip("the number of points earned for saving a viking")]
	public int PerformancePointsForVikingSaving=5;								// the number of points earned for saving a viking

	[Space(20, order=-1)]
	[Tooltip("the points multiplier for hitting an enemy from behind")]
	[Header("Scoring Model Variables")]
	public float backwardshotMultiplier=1.5f;									// the points multiplier for hitting an enemy from behind
	public float quickShotMultiplier=1.5f;										// the points multiplier for repetitively hitting an enemy
	/// <summary>
	/// Keep this array and longshotMultipliers the same length, since one index reads both. With
	/// the defaults, index 1 pairs distance 4 with multiplier 1.
	/// </summary>
	[Tooltip("the various distances to measure the long shots.")]
	public int[] longshotDistanceSteps=new int[] {0,4,14};						// the various distances to measure the long shots.
	[Tooltip("the points multipliers for hitting an enemy from distance. The index follows the one from the longshotDistanceSteps array")]
	public float[] longshotMultipliers=new float[] {1.5f,1f,2f};				// the points multipliers for hitting an enemy from distance. The index follows the one from the longshotDistanceSteps array
	[Tooltip("the points multiplier for hitting an enemy while shooting in the air")]
	public float jumpshotMultiplier=1.5f;										// the points multiplier for hitting an enemy while shooting in the air
	[Tooltip("the delay between each point scored as time goes by")]
	public float scoreOnTimeTic=0.5f;											// the delay between each point scored as time goes by
	public float quickShotTimer=1f;												// the time the quick shot message stays on screen
	[Tooltip("the value is used in the lerp that the combo message uses to follow the character")]
	[Header("Scoring Display")]
	public float scoringComboDamping=8f;										// the value is used in the lerp that the combo message uses to follow the character
	[Tooltip("the visual offset of the scoring feedbacks UI elements")]
	public Vector3 scoringFeedbackOffset=new Vector3(0,2);						// the visual offset of the scoring feedbacks UI elements
	[Tooltip("the visual offset of the scoring combo UI element")]
	public Vector3 scoringComboOffset=new Vector3(0,2);							// the visual offset of the scoring combo UI element
	public float runTimeMinimumToVideo=5;										// the minimum of runTime before to display the advertisement to lower flow
	public float comboFactor = 0.05f;											// Factor for calclulation of combo bonuses.

	[Space(20, order=-1)]
	[Tooltip("the direction the world moves towards")]
	[Header("World Variables")]
	public Vector3 WorldMoveDirection=Vector3.left;								// the direction the world moves towards
	[Tooltip("the speed of the world")]
	public float WorldSpeed=1;													// the speed of the world
	[Tooltip("the gravity of the world")]
	public float WorldGravity=1;												// the gravity of the world
	public float baseGroundYPos=0.84f;

	/// <summary>
	/// With the defaults, a held jump starts at 8 and grows by 20 per second, reaching the max of
	/// 20 after (20 - 8) / 20 = 0.6 s. The capped value of 16 sits below that max.
	/// </summary>
	[Space(20, order=-1)]
	[Tooltip("the vertical strength applied to the character when the player started touching the screen for a jump")]
	[Header("Character Variables")]
	public float VikingJumpInitialStrength=8;									// the vertical strength applied to the character when the player started touching the screen for a jump
	[Tooltip("the acceleration of the vertical strength each seconds while the player keeps touching the screen during a jump")]
	public float VikingJumpAccelerationPerSeconds=20;							// the acceleration of the vertical strength each seconds while the player keeps touching the screen during a jump
	[Tooltip("the max vertical strength the character can reach while jumping")]
	public float VikingMaxJumpStrength=20;										// the max vertical strength the character can reach while jumping
	[Tooltip("the value at which the jump is set when the player releases the touch on screen (if above) or when the max is reached")]
	public float VikingCappedJumpStrength=16;									// the value at which the jump is set when the player releases the touch on screen (if above) or when the max is reached

	[Space(20, order=-1)]
	[Tooltip("the factor to apply to the global Timle.TimeScale when entering bullet time")]
	[Header("Power Ups")]
	public float BulletTimePowerUpTimeScaleFactor=0.5f;							// the factor to apply to the global Timle.TimeScale when entering bullet time
	/// <summary>
	/// With the defaults, this coefficient moves between 1 and 0.5.
	/// </summary>
	[Tooltip("the current time scale factor, as it is using a lerp calculation to go from the default one (1.0f) to the BulletTimePowerUpTimeScaleFactor")]
	public float CurrentBulletTimeCoef=1f;										// the current time scale factor, as it is using a lerp calculation to go from the default one (1.0f) to the BulletTimePowerUpTimeScaleFactor
	/// <summary>
	/// Example: 2 additional shots give three trajectories, each 10 degrees from the next, spanning
	/// 20 degrees in all.
	/// </summary>
	[Tooltip("the number of additional shot when getting the 'multiple shots' power-up")]
	public int MultipleShotPowerUpNbAdditionalShots=2;							// the number of additional shot when getting the 'multiple shots' power-up
	[Tooltip("the angle between the prediction trajectory of each shots when 'multiple shots' power-up is active")]
	public float MultipleShotPowerUpDeltaAngle=10f;								// the angle between the prediction trajectory of each shots when 'multiple shots' power-up is active
	[Tooltip("the number of points to display in the prediction trajectory when the 'guided shot' power-up is active")]
	public int GuidedShotPowerUpNbPredicitonPoints=15;							// the number of points to display in the prediction trajectory when the 'guided shot' power-up is active
	[Tooltip("the radius of the explosion when the 'TNT' power-up is active")]
	public float TntExplosionRadius=10f;										// the radius of the explosion when the 'TNT' power-up is active
	public float HammerExplosionRadius=5.0f;

	[Space(20, order=-1)]
	[Header("Audio")]
	public float fadeSpeed=3f;
	public float coinDoublerPrice=3.9f;							// the price of the coin doubler IAP
	public int rewardedVideoEarnCoin=300;
	[HideInInspector]
	public int bulletTimeLvl=2;                                                 // the level of bullet time power up.

	[Space(20, order=-1)]
	[Tooltip("The screen resolution used as a reference to scale and place some UI elements")]
	[Header("Various Variables")]
	public Vector2 RefScreenSize=new Vector2(1280f,720f);                      // The screen resolution used as a reference to scale and place some UI elements
	/// <summary>
	/// A value stating that the game has already been played once (require to not start a game with the home menu)
	/// </summary>
	/// <value><c>true</c> if player already played this game; otherwise, <c>false</c>.</value>
	public bool PlayerAlreadyPlayedThisGame
	{
		// PlayerPrefs.GetInt returns 0 for a missing key, so an unset flag reads false and only a
		// stored 1 reads true. Because it lives in PlayerPrefs, it survives app restarts, not just
		// the current session.
		get {
			return PlayerPrefs.GetInt (PLAYER_ALREADY_PLAYED) == 1;
		}
		set {
			PlayerPrefs.SetInt (PLAYER_ALREADY_PLAYED, value ? 1 : 0);
		}
	}

	/// <summary>
	/// A value stating is the music is enabled
	/// </summary>
	/// <value><c>true</c> if music enable; otherwise, <c>false</c>.</value>
	public bool MusicEnable
	{
		get {
			return PlayerPrefs.GetInt (MUSIC_ENABLE) == 1;
		}
		set {
			PlayerPrefs.SetInt (MUSIC_ENABLE, value ? 1 : 0);
		}
	}

	/// <summary>
	/// Awake does not seed this key, so it reads false until something sets it.
	/// </summary>
	public bool ShootHelperEnable
	{
		get {
			return PlayerPrefs.GetInt (SHOOT_HELPER_ENABLED) == 1;
		}
		set {
			PlayerPrefs.SetInt (SHOOT_HELPER_ENABLED, value ? 1 : 0);
		}
	}

	/// <summary>
	/// A value stating is the sfx is enabled
	/// </summary>
	/// <value><c>true</c> if sfx enable; otherwise, <c>false</c>.</value>
	public bool SfxEnable
	{
		get {
			return PlayerPrefs.GetInt (SFX_ENABLE) == 1;
		}
		set {
			PlayerPrefs.SetInt (SFX_ENABLE, value ? 1 : 0);
		}
	}

	/// <summary>
	/// A value stating is the iCloud feature is enabled
	/// </summary>
	/// <value><c>true</c> if iCloud sync enable; otherwise, <c>false</c>.</value>
	public bool ICloudSyncEnable
	{
		// Awake does not seed this key either, so iCloud sync reads as off on a fresh install.
		get {
			return PlayerPrefs.GetInt (ICLOUD_SYNC_ENABLE) == 1;
		}
		set {
			PlayerPrefs.SetInt (ICLOUD_SYNC_ENABLE, value ? 1 : 0);
		}
	}
		
	/// <summary>
	/// A value stating if haptic is enabled
	/// </summary>
	/// <value><c>true</c> if haptic enable; otherwise, <c>false</c>.</value>
	public bool HapticEnable
	{
		get {
			return PlayerPrefs.GetInt (HAPTIC_ENABLE) == 1;
		}
		set {
			PlayerPrefs.SetInt (HAPTIC_ENABLE, value ? 1 : 0);
		}
	}

	/// <summary>
	/// A value stating if the top screen or the bottom screen should be used to shoot (tap vs. touch and aim)
	/// </summary>
	public bool InvertTapArea
	{
		// Awake does not seed this key, so a fresh install reads false.
		get {
			return PlayerPrefs.GetInt (INVERT_TAP_AREA) == 1;
		}
		set {
			PlayerPrefs.SetInt (INVERT_TAP_AREA, value ? 1 : 0);
		}
	}

	/// <summary>
	/// A value stating if the aiming direction should be inverted (aim downward vs. aim upward)
	/// </summary>
	/// <value><c>true</c> if invert shoot direction; otherwise, <c>false</c>.</value>
	public bool InvertShootDirection
	{
		get {
			return PlayerPrefs.GetInt (INVERT_SHOOT_DIRECTION) == 1;
		}
		set {
			PlayerPrefs.SetInt (INVERT_SHOOT_DIRECTION, value ? 1 : 0);
		}
	}

	/// <summary>
	/// Gets or sets the tnt upgrade level.
	/// </summary>
	/// <value>The tnt level.</value>
	public int TntLvl
	{
		// Shop levels read 0 when never saved. In debug mode, resetAllPowerUpLevel writes 0 back
		// at Awake.
		get {
			return PlayerPrefs.GetInt("TNT_SHOP_LVL");
		}
		set {
			PlayerPrefs.SetInt("TNT_SHOP_LVL",value);
		}
	}

	/// <summary>
	/// Gets or sets the guide shoots upgrade level.
	/// </summary>
	/// <value>The guide shoots level.</value>
	public int GuideLvl
	{
		get {
			return PlayerPrefs.GetInt("GUIDE_SHOP_LVL");
		}
		set {
			PlayerPrefs.SetInt("GUIDE_SHOP_LVL",value);
		}
	}

	/// <summary>
	/// Gets or sets the multiple shoots upgrade level.
	/// </summary>
	/// <value>The triple shots level.</value>
	public int MultipleLvl
	{
		// Stored under the TRIPLE_SHOP_LVL key despite the property name. Renaming the key would
		// lose saved levels.
		get {
			return PlayerPrefs.GetInt("TRIPLE_SHOP_LVL");
		}
		set {
			PlayerPrefs.SetInt("TRIPLE_SHOP_LVL",value);
		}
	}

	/// <summary>
	/// Gets or sets the bonus hook count.
	/// </summary>
	/// <value>The hook count.</value>
	public int HookCount {
		// In debug mode, Awake overwrites this with startHookCount on every launch.
		get {
			return PlayerPrefs.GetInt("HOOK_COUNT");
		}
		set {
			PlayerPrefs.SetInt("HOOK_COUNT",value);
		}
	}

	/// <summary>
	/// Gets or sets the bonus boots count.
	/// </summary>
	/// <value>The boots count.</value>
	public int BootsCount {
		// In debug mode, Awake overwrites this with startBootsCount on every launch.
		get {
			return PlayerPrefs.GetInt("BOOTS_COUNT");
		}
		set {
			PlayerPrefs.SetInt("BOOTS_COUNT",value);
		}
	}

	/// <summary>
	/// Gets or sets a value indicating whether this <see cref="GamePlayVariables"/> coin doubler is active.
	/// </summary>
	/// <value><c>true</c> if coin doubler active; otherwise, <c>false</c>.</value>
	public bool CoinDoublerActive
	{
		get{
			return (PlayerPrefs.GetInt("COIN_DOUBLER_ACTIVE") == 1);
		}
		set {
			PlayerPrefs.SetInt ("COIN_DOUBLER_ACTIVE",(value) ? 1 : 0);
		}
	}

	/// <summary>
	/// Gets or sets a value indicating whether this <see cref="GamePlayVariables"/> no ads is active.
	/// </summary>
	/// <value><c>true</c> if no ads active; otherwise, <c>false</c>.</value>
	public bool NoAdsActive
	{
		// Unlike the other flags, this uses SPrefs rather than PlayerPrefs. A missing key is
		// written as false on the first read, so later reads take the stored branch.
		get{
			if (SPrefs.HasKey ("NO_ADS_ACTIVE")) {
				return SPrefs.GetBool ("NO_ADS_ACTIVE");
			} else {
				SPrefs.SetBool ("NO_ADS_ACTIVE",false);
				return false;
			}
		}
		set {
			SPrefs.SetBool ("NO_ADS_ACTIVE",value);
		}
	}


	void Awake()
	{
		currentSessionPlayTime = 0f;
		if (Instance == null)
		{
			DontDestroyOnLoad (gameObject);
			Instance = this;
		}
		else if (Instance != this)
		{
			// Destroy takes effect at the end of the frame, so the duplicate leaves now: the steps
			// below would write saved data using its own inspector values.
			Destroy (gameObject);
			return;
		}
		// force the debugMode to false in build
		// because I keep forgeting to turn it off before building
		if (!Debug.isDebugBuild) {
			debugMode = false;
			ForceTutorialDisplay = false;
			playTutoOnlyOnce=true;
		}
		if(debugMode)
		{
			if(resetAllPowerUpLevel){
				GuideLvl = 0;
				MultipleLvl = 0;
				TntLvl = 0;
				// Cleared on this instance so the reset runs once; the persistent singleton never
				// runs Awake again.
				resetAllPowerUpLevel = false;
			}

			if (resetAllPurchase) {
				CoinDoublerActive = false;
				// This goes through NoAdsActive, so it writes the SPrefs key, not a PlayerPrefs
				// one.
				NoAdsActive = false;
				resetAllPurchase = false;
			}

			// Applied on every launch in debug mode, so hooks and boots gained during a debug
			// session return to the start counts next time.
			BootsCount = startBootsCount;
			HookCount = startHookCount;
		}

		// A missing key reads as 0, which means off. Music, sfx and haptics are therefore seeded
		// on only when never saved, and a player's saved off choice is kept.
		if(!PlayerPrefs.HasKey(MUSIC_ENABLE)){
			MusicEnable = true;
		}

		if(!PlayerPrefs.HasKey(SFX_ENABLE)){
			SfxEnable = true;
		}

		if(!PlayerPrefs.HasKey(HAPTIC_ENABLE)){
			HapticEnable = true;
		}
	}

	/// <summary>
	/// Reset to 0 in Awake, unlike runTime, which this class never resets.
	/// </summary>
	[HideInInspector]
	public float currentSessionPlayTime;

	/// <summary>
	/// Both timers add scaled deltaTime. They stop at timeScale 0, slow down when timeScale drops,
	/// and advance only once IsGameStarted is set.
	/// </summary>
	void Update(){
		if(IsGameStarted){
			runTime+= Time.deltaTime;
			currentSessionPlayTime += Time.deltaTime;

			if (debugMode) {
				// This overwrites Time.timeScale every frame, so while debugging any timeScale set
				// elsewhere, including the cheat toggle, lasts only until this Update runs again.
				Time.timeScale = timeScale;
			}
		}
	}

	/// <summary>
	/// This does not check ICloudSyncEnable; callers decide whether syncing is wanted.
	/// </summary>
	public void loadCloudData()
	{
		//synchronize the player Prefs with iCloud
		iCloudTools.LoadData ();
	}
		
}
