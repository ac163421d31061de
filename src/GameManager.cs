/*
 * Runs a single play session of an archer runner game. On awake it fetches sibling components and
 * scene objects, wires their UnityEvents to its own handlers, and hands the scoring and objective
 * models to the menu singleton. A run begins when the menu raises its launch event: the cameras
 * switch, the brick spawner starts, and the session either enters the tutorial or starts scoring
 * directly. During play, world, character, scoring and power-up events pass through this class to
 * the views, analytics and the character controller. A death leads to a revive offer or the end
 * screen, and a restart reloads the active scene while run state lives in GamePlayVariables.
 */
using System;
using System.Collections.Generic;
using PaperPlaneTools;
using SmartLocalization;
using UnityEngine;
using GameAnalyticsSDK;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Audio;
using UnityEngine.Advertisements;
using UnityEngine.Analytics;
using SimpleInputManager;


/// <summary>
/// Unity adds a PerformanceLevel when this component is added, so the GetComponent in
/// SingletonAwake finds one. The other sibling components fetched there (TutorialManager,
/// HudColorManager, ScoringModel, PowerUpsModel, GameManagerCheatMode) are not enforced this way
/// and must be placed on the same object by hand.
/// </summary>
[RequireComponent(typeof(PerformanceLevel))]
public class GameManager : SingleMonoBehaviour<GameManager>
{
    // Def of game state
    public enum GameStatus
    {
        InMenu,
        InGame
    }

    [SerializeField] float delayBetweenTutoAndStart = 1f;
    /// <summary>
    /// Delay in seconds, counted from FinishGameOver, before the camera is sent upward through
    /// Invoke.
    /// </summary>
    [SerializeField] float timeBeforeMoveToSky = 1f;
    /// <summary>
    /// Delay in seconds, counted from FinishGameOver, before DisplayEndScreen runs. It is
    /// independent of timeBeforeMoveToSky because both Invokes are scheduled at the same moment.
    /// </summary>
    [SerializeField] float timeBeforeEndScreen = 1f;
    /// <summary>
    /// Applied to Cursor.visible once, in SingletonAwake.
    /// </summary>
    [SerializeField] bool cursorVisibleAtStart = true;
    [SerializeField] bool playTutoOnlyOnce;

    [Header("Game System Variables")]
    public string DefaultLanguage = "en_US";

    // PlayerPref keys
    const string TUTORIAL_ALREADY_SEEN_PREF = "TUTORIAL_ALREADY_SEEN_PREF";

    [SerializeField] AudioMixer masterMixer;


    [SerializeField] PowerUpPanel powerUpPanel;
    [SerializeField] NoFallGround noFallGround;
    /// <summary>
    /// Current character controller. ChangeCurrentCharacterController replaces it and subscribes
    /// this manager to its events; until then the serialized reference is used.
    /// </summary>
    [SerializeField] ArcherCharacterStateController m_viking;

    /// <summary>
    /// Filled in Start with the SystemLanguage enum name, such as "English", which differs from the
    /// "en_US" form of DefaultLanguage.
    /// </summary>
    public string Language;

    bool gameManagerPlayerCanInputTouch;

    // Publics Variables
    public bool GameManagerPlayerCanInputTouch {
        get {
            return gameManagerPlayerCanInputTouch;
        }
        // Writing the flag also pushes it to the current controller, so the controller sees the
        // change at once. If no controller is assigned, only the local flag changes.
        set {
            gameManagerPlayerCanInputTouch = value;
            if (m_viking != null) {
                m_viking.ControllerPlayerCanInputTouch = value;
            }
            
        }
    }

    /// <summary>
    /// Starts true and uses the same mirroring as the touch flag: the setter copies the value onto
    /// the controller when one is assigned.
    /// </summary>
    bool playerCanShoot = true;
    public bool PlayerCanShoot {
        get {
            return playerCanShoot;
        }
        set {
            playerCanShoot = value;
            if (m_viking != null)
                m_viking.ControllerPlayerCanShoot = value;
        }
    }

    /// <summary>
    /// Starts true and is mirrored onto the controller in the same way as the shooting flag.
    /// </summary>
    bool playerCanJump = true;
    public bool PlayerCanJump {
        get {
            return playerCanJump;
        }
        set {
            playerCanJump = value;
            if (m_viking != null)
                m_viking.ControllerPlayerCanJump = value;
        }
    }

    // Managers
    [Header("Other Managers")]
    [SerializeField] WorldStateController worldStateController;
    [SerializeField] ParallaxController parallaxController;
    [SerializeField] ScoringViewManager scoringViewManager;
    [SerializeField] PauseHandler pauseHandler;
    [SerializeField] PauseMenu pauseMenu;
    [SerializeField] LoopLayerManager loopLayerManager;
    [SerializeField] CharacterSelect characterSelect;
    /// <summary>
    /// Taken from reviveCanvasGO in SingletonAwake rather than serialized directly.
    /// </summary>
    ReviveMenu _reviveMenu;
    EndScreen endScreen;

    ObjectivesManager objectiveManager;
    TutorialManager tutorialManager;
    HudColorManager hudColorScript;

    // Obtained automatically at start
    PerformanceLevel performanceLevelScript;
    GameObject _mainCamera;
    /// <summary>
    /// The object named "MainCamera" is looked up lazily and cached. GameObject.Find only returns
    /// active objects, so the first access must happen while the camera is active. SingletonAwake
    /// reads it before DisableMainCamera deactivates it, and every later access uses the cached
    /// reference.
    /// </summary>
    GameObject mainCamera {
        get {
            if (_mainCamera == null) {
                _mainCamera = GameObject.Find("MainCamera");
            }
            return _mainCamera;
        }
    }

    CameraFollowPlayer cameraFollowPlayer;
    CameraEffect mainCameraEffect;

    PowerUpsModel powerUpsModel;
    ScoringModel scoringModel;
    RectTransform canvasUI;

    // Local game state variables
    bool isEndReached;
    /// <summary>
    /// While true, Update eases the music and world audio pitch toward the bullet-time factor;
    /// while false it eases the pitch back to 1.
    /// </summary>
    bool inBulletTime;
    /// <summary>
    /// True from the tutorial branch of StartCurrentScene until OnTutorialCompleted. It routes
    /// world, pause and damage events to the tutorial, and makes OnGameOver skip the run-ending
    /// flow.
    /// </summary>
    bool inTutorial;
    /// <summary>
    /// Set when a group-kill bonus is scored and consumed by the next OnPlayerQuitDarkZone, so a
    /// zone cleared by a group kill does not also show a zero result.
    /// </summary>
    bool darkZoneAllKill;

    [Header("Canvas")]
    [SerializeField] GameObject pauseCanvasGO;
    [SerializeField] GameObject powerUpCanvasGO;
    [SerializeField] GameObject reviveCanvasGO;
    [SerializeField] GameObject objectiveCanvasGO;

    [Header("starting Title Bricks")]
    [SerializeField] GameObject boatBrick;
    [SerializeField] GameObject forgeBrick;

    protected override void SingletonAwake()
    {
        // The camera components are read here, before DisableMainCamera deactivates the camera
        // below, while Find can still see the object.
        cameraFollowPlayer = mainCamera.GetComponent<CameraFollowPlayer>();
        mainCameraEffect = mainCamera.GetComponent<CameraEffect>();

        // In debug mode, pause and resume write GamePlayVariables.timeScale instead of
        // Time.timeScale, so that value is reset to 1 here.
        if (GamePlayVariables.Instance.debugMode)
        {
            GamePlayVariables.Instance.timeScale = 1f;
        }
        // The flag is cleared before the reset, so the reset happens once for as long as the
        // GamePlayVariables instance keeps the value.
        if (GamePlayVariables.Instance.resetAllPlayerPrefAtStart)
        {
            GamePlayVariables.Instance.resetAllPlayerPrefAtStart = false;
            GamePlayVariables.Instance.PlayerAlreadyPlayedThisGame = false;
            iCloudTools.ResetPlayerPrefs();
        }

        Cursor.visible = cursorVisibleAtStart;

        // GM gets components itself to ease prefab setup
        objectiveManager = objectiveCanvasGO.GetComponent<ObjectivesManager>();
        // Init must run before objectiveDoneCount is read for unlocking characters below and for
        // the level label.
        objectiveManager.Init();
        characterSelect.Init();
        characterSelect.UnlockCharacters(objectiveManager.objectiveDoneCount);
        characterSelect.InitCharacterSelect();


        // Launching from the menu calls TouchToStartGame. Moving the menu to the last sibling
        // makes it draw over its earlier UI siblings.
        MenuManager.Instance.OnGameLaunchedEvent.AddListener(TouchToStartGame);
        MenuManager.Instance.transform.SetAsLastSibling();

        MenuManager.Instance.SetCharacterSelectScript(characterSelect);

        tutorialManager = GetComponent<TutorialManager>();
        // OnTutorialCompleted persists the seen flag and then restarts the scene flow without the
        // tutorial.
        tutorialManager.OnTutorialDone.AddListener(OnTutorialCompleted);

        hudColorScript = GetComponent<HudColorManager>();

        performanceLevelScript = GetComponent<PerformanceLevel>();

        performanceLevelScript.CurrentPerformanceLevelUpdatedEvent.AddListener(OnCurrentPerformanceLevelUpdated);

        pauseMenu.OnClickBackEvent.AddListener(OnClickBackFromPause);

        // The gameplay camera stays off while the menu camera is in use; ChangeCamera turns it
        // back on when a run starts.
        DisableMainCamera();

        scoringModel = GetComponent<ScoringModel>();
        scoringModel.OnScoringUpdateEvent.AddListener(OnScoringUpdate);
        scoringModel.OnCoinUpdateEvent.AddListener(OnCoinUpdate);
        scoringModel.OnScoreComboUpdateEvent.AddListener(OnComboUpdate);
        // Runtime listeners on this event are cleared first, so OnBonusPointsScored becomes its
        // only runtime listener. Persistent listeners assigned in the inspector are not affected
        // by RemoveAllListeners.
        scoringModel.OnScoreBonusPointsEvent.RemoveAllListeners();
        scoringModel.OnScoreBonusPointsEvent.AddListener(OnBonusPointsScored);
        scoringModel.OnComboMultiplierChangedEvent.AddListener(OnMultiplierChanged);

        scoringViewManager.OnHeadShotEvent.AddListener(OnHeadShotMade);
        scoringViewManager.OnCoinInHudResetEvent.AddListener(ResetCoinInHud);
        // The level label shows the completed objective count; for example, 7 objectives done
        // gives "Lvl 7".
        scoringViewManager.lvlText.text = "Lvl " + objectiveManager.objectiveDoneCount;

        // The canvas rect size is used in OnScoringUpdate to scale viewport coordinates into
        // canvas units.
        canvasUI = scoringViewManager.GetComponent<RectTransform>();


        powerUpsModel = GetComponent<PowerUpsModel>();
        powerUpsModel.ActivatePowerUpEffectRequestedEvent.AddListener(ActivatePowerUpEffect);
        powerUpsModel.OnPowerUpEffectUpdatedEvent.AddListener(UpdatePowerUpEffect);
        powerUpsModel.OnPowerUpEffectTerminatedEvent.AddListener(OnPowerUpEffectTerminated);

        pauseMenu.GetObjInfo(objectiveManager.CurrentObjectives);

        // When the tutorial plays only once, the seen state is loaded from PlayerPrefs, and any
        // nonzero value counts as seen. Otherwise TutorialAlreadySeen keeps whatever
        // GamePlayVariables already holds.
        if (GamePlayVariables.Instance.playTutoOnlyOnce)
        {
            GamePlayVariables.Instance.TutorialAlreadySeen = PlayerPrefs.GetInt(TUTORIAL_ALREADY_SEEN_PREF, 0) != 0;
        }

        objectiveManager.OnObjDoneInGameEvent.AddListener(OnObjectiveDoneInGame);

        // The menu receives the same model instances that this manager feeds during the run.
        MenuManager.Instance.SetScoringAndObjectiveManager(scoringModel, objectiveManager);

        _reviveMenu = reviveCanvasGO.GetComponent<ReviveMenu>();
        _reviveMenu.OnCancelReviveEvent.AddListener(OnCancelRevive);
        _reviveMenu.OnReviveEvent.AddListener(OnReviveValidated);

        // Listeners are attached before the end screen is deactivated at the end of this method;
        // it stays hidden until DisplayEndScreen enables it.
        endScreen = EndScreen.Instance;

        endScreen.OnObjectiveCountUpEvent.AddListener(OnObjectiveCountUp);

        endScreen.OnRestartButtonClicked.AddListener(Restart);
        endScreen.OnQuitButtonClicked.AddListener(Quit);

        endScreen.gameObject.SetActive(false);
    }

    /// <summary>
    /// These subscriptions are made every time the component is enabled. Before the scene reloads,
    /// Restart removes only the pause, resume, cheat-toggle and world stop/move subscriptions; the
    /// rest stay on their senders.
    /// </summary>
    void OnEnable()
    {
        pauseHandler.OnPause.AddListener(PauseGame);
        pauseHandler.OnResume.AddListener(ResumeGame);
        pauseHandler.OnInvincibleChange.AddListener(OnInvincibleChangeInDbgMenu);
        pauseHandler.OnDifficultyChange.AddListener(OnDifficultyChangeInDbgMenu);
        pauseHandler.OnComboChange.AddListener(OnComboChangeInDbgMenu);

        GameManagerCheatMode cheatMode = gameObject.GetComponent<GameManagerCheatMode>();
        // The cheat toggle is wired straight to the world controller, so toggling world movement
        // skips this manager. The cheat component is assumed to be on this same object.
        cheatMode.OnToggleWorldMoving.AddListener(worldStateController.ToggleWorldMoving);

        worldStateController.OnWorldInitializedEvent.AddListener(OnWorldInitialized);
        worldStateController.OnWorldIsStoppedEvent.AddListener(OnWorldStopped);
        worldStateController.OnWorldIsMovingEvent.AddListener(OnWorldMoving);
        worldStateController.OnAnyEnemyDeadEvent.AddListener(OnEnemyDead);
        worldStateController.OnLevelEndReachedEvent.AddListener(OnLevelEndReached);
        worldStateController.OnScoringForEnemyDamagedEvent.AddListener(OnScoringActionOccurred);
        worldStateController.OnBrickEmptiedEvent.AddListener(OnBrickEmptied);
        worldStateController.OnPowerUpCollectedEvent.AddListener(OnPowerUpCollected);

    }

    /// <summary>
    /// Called only from Restart, just before the active scene is reloaded.
    /// </summary>
    void RemoveGameManagerListeners ()
    {
        pauseHandler.OnPause.RemoveListener(PauseGame);
        pauseHandler.OnResume.RemoveListener(ResumeGame);

        GameManagerCheatMode cheatMode = gameObject.GetComponent<GameManagerCheatMode>();
        cheatMode.OnToggleWorldMoving.RemoveListener(worldStateController.ToggleWorldMoving);

        worldStateController.OnWorldIsStoppedEvent.RemoveListener(OnWorldStopped);
        worldStateController.OnWorldIsMovingEvent.RemoveListener(OnWorldMoving);
    }

    /// <summary>
    /// Start runs after every Awake and OnEnable in the scene, so the menu is initialized only once
    /// the scoring and objective references have been handed over.
    /// </summary>
    void Start()
    {
        // Keeps the screen from dimming during play.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        // set performances features
        QualitySettings.vSyncCount = 0;
        // With vSync off, Unity uses targetFrameRate, here 60 frames per second.
        Application.targetFrameRate = 60;

        // ensure that timescale is normal
        Time.timeScale = 1f;        

        Language = Application.systemLanguage.ToString();
		
        // set default states
        isEndReached = false;

        // The world starts stopped. StartCurrentScene sets it moving once a run begins.
        worldStateController.StopMoving();

        MenuManager.Instance.Init();

        // The action key becomes a jump attempt through OnActionPressed.
        InputManager.OnActionKeyPressed.AddListener(OnActionPressed);

    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // The input manager can outlive this scene's manager, so the listener goes with it.
        if (InputManager.singleton != null)
        {
            InputManager.OnActionKeyPressed.RemoveListener(OnActionPressed);
        }
    }

    /// <summary>
    /// Time.deltaTime is zero while Time.timeScale is zero, so during a normal pause the Lerp below
    /// makes no progress and the pitch holds. The pitch is only driven while the world moves.
    /// </summary>
    void Update()
    {
        // Management of music pitch in bullet time.

        if (GamePlayVariables.Instance.WorldIsMoving)
        {

            if (inBulletTime){

                // Each frame closes the gap by 5 × deltaTime of what remains. At 60 fps, t is
                // about 0.083, so easing from 1 toward a factor of 0.5 gives 1 + (0.5 − 1) × 0.083
                // ≈ 0.958 on the first frame. Mathf.Lerp clamps t, so a frame longer than 0.2 s
                // snaps straight to the target.
                float bulletTimeCoef = Mathf.Lerp(GamePlayVariables.Instance.CurrentBulletTimeCoef, GamePlayVariables.Instance.BulletTimePowerUpTimeScaleFactor, 5 * Time.deltaTime);
                GamePlayVariables.Instance.CurrentBulletTimeCoef = bulletTimeCoef;
                loopLayerManager.changeMusicPitch(bulletTimeCoef);
                // GetComponentInParent also checks the world controller's own object, so the
                // AudioSource can sit on it or on any ancestor.
                worldStateController.GetComponentInParent<AudioSource>().pitch = bulletTimeCoef;
            }else{
                float bulletTimeCoef = Mathf.Lerp(GamePlayVariables.Instance.CurrentBulletTimeCoef, 1f, 5 * Time.deltaTime);
                GamePlayVariables.Instance.CurrentBulletTimeCoef = bulletTimeCoef;
                loopLayerManager.changeMusicPitch(bulletTimeCoef);
                worldStateController.GetComponentInParent<AudioSource>().pitch = bulletTimeCoef;
            }


        }

        // Escape, which is also the Android back button in Unity, toggles pause only after a run
        // has started.
        if (GamePlayVariables.Instance.IsGameStarted && Input.GetKeyDown(KeyCode.Escape))
        {
            if (!pauseHandler.inPause) {
                pauseHandler.Pause();
            } else {
                pauseHandler.Resume();
            }
        }


    }

    public void Restart()
    {
        objectiveManager.ResetAll();
        // Pending triggers are cleared so that none of them fires after the Reset trigger set
        // below.
        scoringViewManager.animator.ResetTrigger("Show");
        scoringViewManager.animator.ResetTrigger("Hide");
        scoringViewManager.animator.ResetTrigger("ShowScore");
        scoringViewManager.animator.ResetTrigger("ShowScoreDirect");
        scoringViewManager.animator.SetTrigger("Reset");
        
        endScreen.ResetEndScreenAnimator();
        // The reloaded scene sees QuickStartOnLoad set. OnClickBackFromPause clears it again after
        // this method returns.
        GamePlayVariables.Instance.QuickStartOnLoad = true;
        GamePlayVariables.Instance.IsGameStarted = false;
        MakeFlyingBirdFlyingAgain();
        MenuManager.Instance.RestartMenu();

        RemoveGameManagerListeners();

        // LoadScene finishes on the next frame, so code after a Restart call, as in
        // OnClickBackFromPause, still runs on this instance.
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);

    }
    void Quit()
    {
        Application.Quit();
    }

    /// <summary>
    /// Going to the background opens the pause menu only during a started run with no end screen
    /// and no pause already showing. That case is logged as an analytics event with the death
    /// count.
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
            if (GamePlayVariables.Instance.IsGameStarted && !endScreen.gameObject.activeInHierarchy && !pauseHandler.inPause)
            {
                pauseHandler.OnClickButton();
                Analytics.CustomEvent("focusLost", new Dictionary<string, object>
                {
                    {"deaths", GamePlayVariables.Instance.deathCount }
                });
            }
        }
    }

    /// <summary>
    /// The gameplay camera is enabled first, then the spawner is chosen and started. The character
    /// is moved to the scene root so that it no longer follows its menu parent, and the run is
    /// started last.
    /// </summary>
    public void TouchToStartGame()
    {
        ChangeCamera();

        worldStateController.SetBrickSpawnerScript();
        worldStateController.StartBrickSpawner();

        m_viking.transform.SetParent(null);

        StartCurrentScene();

    }

    void DisableMainCamera()
    {
        mainCamera.SetActive(false);
    }

    void ChangeCamera()
    {
        mainCamera.SetActive(true);
        MenuManager.Instance.DeactivateMenuCamera();
    }

    /// <summary>
    /// This runs at launch and again from OnTutorialCompleted. On the second call
    /// TutorialAlreadySeen is true and ForceTutorialDisplay is false, so the non-tutorial branch
    /// runs and the shared tail below runs a second time.
    /// </summary>
    void StartCurrentScene()
    {
        if (!GamePlayVariables.Instance.TutorialAlreadySeen || GamePlayVariables.Instance.ForceTutorialDisplay)
        {
            scoringViewManager.animator.ResetTrigger("Show");
            scoringViewManager.animator.SetTrigger("Hide");
            tutorialManager.EnableCanvasTuto();
            GamePlayVariables.Instance.ForceTutorialDisplay = false;
            tutorialManager.OnPlayerRecoverEvent.AddListener(PlayerAndWorldRecover);
            tutorialManager.SetPlayerCanTouchEvent.AddListener(SetPlayerCanTouch);
            tutorialManager.SetPlayerCanShootEvent.AddListener(SetPlayerCanShoot);
            tutorialManager.SetPlayerCanJumpEvent.AddListener(SetPlayerCanJump);
            // Invoke with a name calls UpdateTutorialPhase on the tutorial component after 1.5 s,
            // so that method must exist there under this exact name.
            tutorialManager.Invoke("UpdateTutorialPhase", 1.5f);

            inTutorial = true;
            m_viking.OnPlayerTakeDamageEvent.AddListener(OnTakeDamageOnTutorial);
            m_viking.SetInputEvent.AddListener(SetPlayerCanTouch);
            m_viking.RecoverFinishEvent.AddListener(OnRecoverFinished);
            
            // During the tutorial the character's input is driven by the tutorial's permission
            // events instead of being enabled here.
            m_viking.SetIsInTutorial(true);
        }
        else
        {
            // The score HUD is shown and all three input permissions are granted for a normal run.
            scoringViewManager.animator.SetTrigger("ShowScore");
            SetPlayerCanJump(true);
            SetPlayerCanShoot(true);
            SetPlayerCanTouch(true);
            scoringModel.OnGameStart();
            scoringViewManager.gameObject.SetActive(true);
            Invoke("DelayPlayerCanTouchActivation", 0.5f);
            
            objectiveCanvasGO.SetActive(true);
            objectiveManager.ShowObjectives();

            // The touch feedback object follows the shoot-helper setting.
            tutorialManager.touchFeedback.SetActive(GamePlayVariables.Instance.ShootHelperEnable);
        }

        InputManager.singleton.SetActive(true);
        GamePlayVariables.Instance.PlayerAlreadyPlayedThisGame = true;
        // OnGameOver offers a revive only while this count is below 1, so resetting it to 0 makes
        // one offer available for the new run.
        GamePlayVariables.Instance.pubReviveCount = 0f;
        
        characterSelect.OnGameStart();

        noFallGround.SetPosAndGroundChecker(m_viking);
        pauseCanvasGO.SetActive(true);
        powerUpCanvasGO.SetActive(true);
        pauseMenu.SetSortingOrder(201);

        cameraFollowPlayer.CameraFollowingActive = true;
        // The world starts moving, and IsGameStarted is set just after; Escape handling and
        // background pausing depend on that flag.
        worldStateController.StartMoving();

        GamePlayVariables.Instance.IsGameStarted = true;
        // OnGameOver compares runTime with the minimum required before a revive video is offered.
        GamePlayVariables.Instance.runTime = 0f;
        MakeFlyingBirdFlyingAgain();
        pauseHandler.SetInteract(true);

        AnalyticsManager.NewDesignEvent("Game:start");

    }

    void DelayPlayerCanTouchActivation()
    {
        SetPlayerCanTouch(true);
    }

    /// <summary>
    /// When touch is disabled, the bow is first asked to release its aim, so disabling input also
    /// ends an aim in progress.
    /// </summary>
    private void SetPlayerCanTouch(bool active)
    {
        if (!active){
            m_viking.ArcherBowStateController.TryReleaseAim();
        }
        GameManagerPlayerCanInputTouch = active;
    }

    private void SetPlayerCanShoot(bool active)
    {
        PlayerCanShoot = active;
    }

    private void SetPlayerCanJump(bool active)
    {
        PlayerCanJump = active;
    }

    /// <summary>
    /// Raised by the character at the end of a recovery. The tutorial is told, and the revive
    /// canvas is hidden.
    /// </summary>
    private void OnRecoverFinished()
    {
        
        tutorialManager.OnRecoverFinished();
        reviveCanvasGO.SetActive(false);
    }

    void OnTutorialCompleted()
    {
        // The seen flag is stored even when the tutorial is not limited to one showing; it is only
        // read back when playTutoOnlyOnce is set.
        PlayerPrefs.SetInt(TUTORIAL_ALREADY_SEEN_PREF, 1);
        GamePlayVariables.Instance.TutorialAlreadySeen = true;
        inTutorial = false;
        m_viking.OnPlayerTakeDamageEvent.RemoveListener(OnTakeDamageOnTutorial);
        m_viking.SetInputEvent.RemoveListener(SetPlayerCanTouch);

		m_viking.SetIsInTutorial (false);
		GamePlayVariables.Instance.ForceTutorialDisplay = false;

        // The spawner switches from tutorial bricks to world bricks before the normal run starts.
        worldStateController.SwitchTutoToWorldBrickSpawnerScript();
        scoringViewManager.animator.SetTrigger("ShowScoreDirect");

        // The flags set above make this call take the non-tutorial branch.
        StartCurrentScene();

    }

    // When "revive" is activated
    void PlayerAndWorldRecover()
    {
        m_viking.Recover();
        worldStateController.OnRecover();
        pauseCanvasGO.SetActive(true);
        powerUpCanvasGO.SetActive(true);
    }

    void OnClickBackFromPause()
    {
        Restart();
        // Back leads to the main menu: the reloaded scene must not start a run at once.
        GamePlayVariables.Instance.QuickStartOnLoad = false;
    }

    /// <summary>
    /// The pause handler and menu receive the current performance level and run counters before
    /// time is frozen.
    /// </summary>
    void PauseGame()
    {
        pauseHandler.UpdateValue(performanceLevelScript.CurrentPerformanceLevel, scoringModel.CurrentConsecutiveShots, scoringModel.statsToDictionary());
        pauseMenu.UpdateInfo(scoringModel.killRunCounter, scoringModel.headRunCounter, scoringModel.specialRunCounter, scoringModel.distanceRunCounter, scoringModel.comboRunCounter, scoringModel.jumpRunCounter, scoringModel.quickRunCounter, scoringModel.reverseRunCounter, scoringModel.closeRunCounter, scoringModel.longRunCounter, scoringModel.groupKillRunCounter);

        SetPlayerCanTouch(false);
        if (GamePlayVariables.Instance.debugMode)
        {
            GamePlayVariables.Instance.timeScale = 0;
        }
        else
        {
            // Outside debug mode a time scale of 0 freezes physics and scaled deltaTime, which
            // also holds the pitch easing in Update.
            Time.timeScale = 0;
        }

        // Progress is saved to the cloud on every pause.
        iCloudTools.SaveInCloud();
    }

    /// <summary>
    /// This mirrors PauseGame. Touch returns first, the tutorial highlight is restored if the
    /// tutorial is active, and flying birds are put back in their flying state.
    /// </summary>
    void ResumeGame()
    {
        SetPlayerCanTouch(true);
        if (inTutorial) {
            tutorialManager.SetButtonHighlight();
        }

        MakeFlyingBirdFlyingAgain();

        if (GamePlayVariables.Instance.debugMode)
        {
            GamePlayVariables.Instance.timeScale = 1;
        }
        else
        {
            Time.timeScale = 1;
        }
    }

    void OnWorldInitialized()
    {
        if (GamePlayVariables.Instance.QuickStartOnLoad)
        {
        }
    }

    /// <summary>
    /// After the level end the character keeps moving forward while the world stops; otherwise it
    /// stops with the world.
    /// </summary>
    void OnWorldStopped()
    {
        if (inTutorial) {
            tutorialManager.OnWorldStop();
        }
        if (isEndReached)
        {
            m_viking.CharacterIsMovingForward = true;
        }
        else
        {
            m_viking.CharacterIsMovingForward = false;
        }
        parallaxController.OnWorldStops();

    }

    /// <summary>
    /// The character moves forward and the parallax resumes. While the tutorial runs, it is
    /// notified as well.
    /// </summary>
    void OnWorldMoving()
    {
        if (inTutorial) {
            tutorialManager.OnWorldMoving();
        }
        m_viking.CharacterIsMovingForward = true;
        parallaxController.OnWorldMoves();

    }

    void OnLevelEndReached()
    {
        // isEndReached is set before OnGameSuccess calls StopMoving, so an OnWorldStopped raised
        // by that call already sees it.
        isEndReached = true;
        OnGameSuccess();
    }

    void OnActionPressed ()
    {
        // A jump is attempted only when touch input is allowed, the game is not paused, and a
        // controller is assigned.
        if (GameManagerPlayerCanInputTouch && !pauseHandler.inPause && m_viking != null)
        {
            m_viking.TryStateChange(GenericCharacterStateController.CharacterStates.jumping);
        }
    }

    void OnEnemyDead()
    {
        scoringModel.allKillCounterUp();

    }

    /// <summary>
    /// FindObjectsOfType scans the scene for active birds on each call; this runs on restart, run
    /// start and resume.
    /// </summary>
    void MakeFlyingBirdFlyingAgain()
    {
        FlyingBirdStateController[] flyingBirds = FindObjectsOfType<FlyingBirdStateController>();
        for (int i = 0; i < flyingBirds.Length; i++)
        {
            flyingBirds[i].TryStateChange(EnemyStateController.EnemyStates.flying);
        }
    }

    void OnCurrentPerformanceLevelUpdated(int currentPerformanceLevel)
    {
        // The level is read back from the PerformanceLevel component rather than from the event
        // argument.
        worldStateController.UpdateCurrentPerformanceLevel(performanceLevelScript.CurrentPerformanceLevel);
    }

    /// <summary>
    /// This handler and the two below are raised by the pause handler's debug menu events
    /// subscribed in OnEnable.
    /// </summary>
    void OnDifficultyChangeInDbgMenu(int newDifficulty)
    {
        performanceLevelScript.ForcedChangeCurrentLevel(newDifficulty);
    }

    void OnComboChangeInDbgMenu(int newCombo)
    {
        scoringModel.CurrentConsecutiveShots = newCombo;
    }

    void OnInvincibleChangeInDbgMenu(bool newValue)
    {
        GamePlayVariables.Instance.invincible = newValue;
    }
    /// <summary>
    /// The camera stops following and switches to the soft smoothing value whether or not the
    /// tutorial is active. Death type and last landed brick are sent as design events in both
    /// cases.
    /// </summary>
    void OnGameOver()
    {
        cameraFollowPlayer.ResetTargetLandedPosition();
        cameraFollowPlayer.CameraFollowingActive = false;
        cameraFollowPlayer.SetSmoothValue(GamePlayVariables.Instance.softLerpSmoothForTargetFollowing);

        ReviveMenu.DeathType deathType = m_viking.deathType;

        AnalyticsManager.NewDesignEvent("GameOver:DeathType:"+deathType.ToString());
        AnalyticsManager.NewDesignEvent("GameOver:Brick:" + m_viking.lastLandedBrickName);

        // During the tutorial only the shared steps at the end of this method run. The run is not
        // ended, and OnTakeDamageOnTutorial handles the tutorial side.
        if (!inTutorial)
        {

            GamePlayVariables.Instance.IsGameStarted = false;

            // FinishGameOver reads this count to decide on push registration, and it is reported
            // with the game-over stats.
            GamePlayVariables.Instance.deathCount++;

            powerUpsModel.ResetAll();
            scoringViewManager.HideAllCoin();
            scoringViewManager.HideAllHistory();

            scoringViewManager.animator.ResetTrigger("Show");
            scoringViewManager.animator.ResetTrigger("Hide");
            scoringViewManager.animator.ResetTrigger("ShowScore");
            scoringViewManager.animator.ResetTrigger("ShowScoreDirect");
            scoringViewManager.animator.SetTrigger("Reset");
            
            pauseHandler.SetInteract(false);
            pauseHandler.gameObject.SetActive(false);
            powerUpPanel.HideAllPowerUp();
            noFallGround.RemoveGroundActive();

            // The death sound is taken from the pool without being reparented here, so
            // localPosition zero places it relative to its current parent.
            GameObject sound = PoolManager.Instance.AudioPool.GetObjectForType(PoolableObject.Types.SFX_playerDeath, false);
            sound.transform.localPosition = Vector3.zero;
            sound.GetComponent<SfxLauncher>().Play();

            // Check conditions to launch revive menu
            if ((GamePlayVariables.Instance.pubReviveCount < 1)
            && (GamePlayVariables.Instance.runTime > GamePlayVariables.Instance.runTimeMinimumToVideo)
            && (Advertisement.IsReady("rewardedVideo")))
            {
                // The bullet-time coefficient is zeroed while the revive menu is shown.
                // OnCancelRevive restores it to 1.
                GamePlayVariables.Instance.CurrentBulletTimeCoef = 0f;
                reviveCanvasGO.SetActive(true);             
                _reviveMenu.StartReviveMenu(deathType);
            }
            else
            {
                FinishGameOver();
            }
        }

        // These shared steps run for both tutorial and normal deaths: the run canvases are hidden,
        // the world stops and the death flash plays.
        objectiveCanvasGO.SetActive(false);
        powerUpCanvasGO.SetActive(false);
        pauseCanvasGO.SetActive(false);

        worldStateController.StopMoving();
        MenuManager.Instance.LaunchDeathFlash();

    }

    /// <summary>
    /// Reached directly from OnGameOver or after a cancelled revive. The dark-zone visuals are
    /// cleared and scoring is closed before objectives are checked against the final run counters.
    /// </summary>
    void FinishGameOver()
    {
        EffectOfDarkZoneQuit();

        m_viking.SetPlayerOutofDarkZone();
        scoringModel.OnGameOver();
        
        objectiveManager.CheckObjectiveDone(
            scoringModel.killRunCounter, scoringModel.headRunCounter, scoringModel.specialRunCounter, scoringModel.distanceRunCounter, scoringModel.comboRunCounter,
            scoringModel.jumpRunCounter, scoringModel.quickRunCounter, scoringModel.reverseRunCounter, scoringModel.closeRunCounter, scoringModel.longRunCounter,
            scoringModel.groupKillRunCounter);

        // Both delays start now, so the end screen and the camera move happen independently.
        Invoke("DisplayEndScreen", timeBeforeEndScreen);
        Invoke("MoveCameraToSky", timeBeforeMoveToSky);

        AnalyticsManager.NewDesignEvent("Game:completed", GamePlayVariables.Instance.runTime);
        
        // From the tenth death onward, push notification registration is requested one second
        // after each game over.
        if (GamePlayVariables.Instance.deathCount >= 10)
        {
            Invoke("LaunchNotificationPush", 1f);
        }

        if (RateBox.Instance.CheckConditionsAreMet())
        {
            // The rating prompt is scheduled 3.5 s later, only when the rate box reports its
            // conditions are met.
            Invoke("HandleRateBox", 3.5f);
        }
    }
    /// <summary>
    /// This undoes the run-ending steps of OnGameOver. The run is marked started again, the score
    /// HUD and pause return, the camera follows again, and the character, world and safety ground
    /// are restored.
    /// </summary>
    void OnReviveValidated(ReviveMenu.DeathType deathType)
    {
        GamePlayVariables.Instance.IsGameStarted = true;
        scoringViewManager.animator.SetTrigger("ShowScoreDirect");
       
        pauseHandler.gameObject.SetActive(true);
        pauseHandler.SetInteract(true);

        cameraFollowPlayer.CameraFollowingActive = true;
        PlayerAndWorldRecover();
        noFallGround.StartGroundActive();
        pauseHandler.gameObject.SetActive(true);
        pauseCanvasGO.SetActive(true);
        pauseHandler.SetInteract(true);
    }

    /// <summary>
    /// The HUD coin text is set to the run's coin count.
    /// </summary>
    public void ResetCoinInHud()
    {
        scoringViewManager.coinText.text = scoringModel.currentCoin + "";
    }

    /// <summary>
    /// The bullet-time coefficient that OnGameOver zeroed for the revive menu is restored before
    /// the game over finishes.
    /// </summary>
    void OnCancelRevive()
    {
        GamePlayVariables.Instance.CurrentBulletTimeCoef = 1f;
        FinishGameOver();
    }

    /// <summary>
    /// Shows a native yes/no alert: Yes opens the rate box and No calls the rate box's reject
    /// handler. The iOS options add Negative first and make Positive the preferred button.
    /// </summary>
    void HandleRateBox()
    {
        new Alert(LanguageManager.Instance.GetTextValue("RateboxPopupQuestionTitle"), string.Empty)
            .SetPositiveButton(LanguageManager.Instance.GetTextValue("Yes"), ShowRateBox)
            .SetNegativeButton(LanguageManager.Instance.GetTextValue("No"), RateBox.Instance.RejectDialog)
            .AddOptions(new AlertIOSOptions
            {
                PreferableButton = Alert.ButtonType.Positive,
                ButtonsAddOrder = new[] { Alert.ButtonType.Negative, Alert.ButtonType.Positive }
            })
            .Show();
        return;
    }

    void ShowRateBox()
    {
        // Each localized string is trimmed before it is used as rate box text.
        RateBox.Instance.DefaultTextSettings = new RateBoxTextSettings
        {
            Title = LanguageManager.Instance.GetTextValue("RateboxTitle").Trim(),
            Message = LanguageManager.Instance.GetTextValue("RateboxMessage").Trim(),
            RateButtonTitle = LanguageManager.Instance.GetTextValue("RateboxButtonRate").Trim(),
            PostponeButtonTitle = LanguageManager.Instance.GetTextValue("RateboxButtonPostpone").Trim(),
            RejectButtonTitle = LanguageManager.Instance.GetTextValue("RateboxButtonReject").Trim()
        };
        RateBox.Instance.Show();
    }

    void LaunchNotificationPush()
    {
        OneSignal.RegisterForPushNotifications();
    }

    /// <summary>
    /// Damage during the tutorial does not end the run. It flashes, stops the world and lets the
    /// tutorial decide what follows.
    /// </summary>
    void OnTakeDamageOnTutorial()
    {
        MenuManager.Instance.LaunchDeathFlash();

        worldStateController.StopMoving();
        tutorialManager.OnTakeDamageOnTutorial();
    }

    void MoveCameraToSky()
    {
        cameraFollowPlayer.MoveToTheSky();
    }

    /// <summary>
    /// Raised while the end screen counts objectives up; each step writes the new count back to the
    /// objective manager.
    /// </summary>
    void OnObjectiveCountUp(int newCount)
    {
        objectiveManager.objectiveDoneCount = newCount;
    }

    void DisplayEndScreen()
    {
        endScreen.gameObject.SetActive(true);
        // The end screen is activated before it is filled, since it was deactivated at the end of
        // SingletonAwake.
        endScreen.GetObjectiveInfos(objectiveManager.CurrentObjectives, objectiveManager.objectiveDoneCount, characterSelect.objectiveCountTarget);

        // A new listener is added each time the end screen is displayed. The chosen callback
        // depends on ICloudSyncEnable at display time: the cloud save is taken when sync is on.
        if(GamePlayVariables.Instance.ICloudSyncEnable == true){
            endScreen.OnNewBestScore.AddListener(iCloudTools.SaveScoreOnTheCloud);
        }else{
            endScreen.OnNewBestScore.AddListener(NewBestScore);
        }

        // SetCoin receives the total before this run's coins are added at the end of the method.
        // For example, 12 run coins and a total of 100 give SetCoin(12, 100), and the total then
        // becomes 112.
        endScreen.SetCoin(scoringModel.currentCoin, scoringModel.TotalCoin);
        endScreen.SetScore(scoringModel.currentScore, scoringModel.bestScore, scoringModel.previousBestScore);
        endScreen.SetStats(scoringModel.killRunCounter, scoringModel.headRunCounter, scoringModel.specialRunCounter, scoringModel.distanceRunCounter, scoringModel.comboRunCounter,
                           scoringModel.killBestRunCounter, scoringModel.headBestRunCounter, scoringModel.specialBestRunCounter, scoringModel.distanceBestRunCounter, scoringModel.comboBestRunCounter);

        // The final score, the run's best combo and the distance go to the leaderboards.
        ReportScoreOnLeaderboard(scoringModel.currentScore, scoringModel.comboBestRunCounter, scoringModel.distanceRunCounter);

        Dictionary<string, object> statsDict = new Dictionary<string, object>
        {
            { "kills", scoringModel.killRunCounter },
            { "headshots", scoringModel.headRunCounter },
            { "specials", scoringModel.specialRunCounter },
            { "distance", scoringModel.distanceRunCounter },
            { "combo", scoringModel.comboRunCounter },
            { "deaths", GamePlayVariables.Instance.deathCount },
            { "runTime", GamePlayVariables.Instance.runTime },
            { "jumpShots", scoringModel.jumpRunCounter },
            { "quickShots", scoringModel.quickRunCounter },
            { "reverseShots", scoringModel.reverseRunCounter },
            { "closeShots", scoringModel.closeRunCounter },
            { "longShots", scoringModel.longRunCounter },
            { "GroupKills", scoringModel.groupKillRunCounter },
            { "Lvl", objectiveManager.objectiveDoneCount },
            { "Character", characterSelect.GetCharacterSelectedIndex() },
            { "runCoin", scoringModel.currentCoin },
            { "TntLvl", GamePlayVariables.Instance.TntLvl },
            { "GuideLvl", GamePlayVariables.Instance.GuideLvl },
            { "MultipleLvl", GamePlayVariables.Instance.MultipleLvl}
        };

        // The same run stats, plus deaths, level, character and power-up levels, are sent as one
        // analytics event.
        Analytics.CustomEvent("gameOver", statsDict);
        endScreen.StartEndScreenAnimation();

        AnalyticsManager.NewDesignEvent("GameOver:Score", scoringModel.currentScore);
        AnalyticsManager.NewDesignEvent("GameOver:Distance", scoringModel.distanceRunCounter);
        AnalyticsManager.NewResourceEvent(GAResourceFlowType.Source, "Coins", scoringModel.currentCoin, "Reward", "endOfGame");
        scoringModel.TotalCoin += scoringModel.currentCoin;
       
    }

    /// <summary>
    /// Nothing is reported unless the local social user is authenticated. The three scores are sent
    /// as separate requests, and their results are only logged in debug mode.
    /// </summary>
    protected void ReportScoreOnLeaderboard(int currentScore, int combo_max, int distanceRunCounter)
    {
        // GPGS
        if (Social.localUser.authenticated)
        {
            Social.ReportScore(currentScore, "LEADERBOARD_SCORE_ID", (bool success) =>
            {
                if(GamePlayVariables.Instance.debugMode){
                    Debug.Log(success ? "Reported score successfully" : "Failed to report score");
                }
            });
            Social.ReportScore(combo_max, "LEADERBOARD_COMBO_ID", (bool success) =>
            {
                if(GamePlayVariables.Instance.debugMode){
                    Debug.Log(success ? "Reported combo successfully" : "Failed to report combo");
                }
            });
            Social.ReportScore(distanceRunCounter, "LEADERBOARD_DISTANCE_ID", (bool success) =>
            {
                if(GamePlayVariables.Instance.debugMode){
                    Debug.Log(success ? "Reported distance successfully" : "Failed to report distance");
                }
            });
        }
    }

    public void NewBestScore(int newBestScore){
    }

    /// <summary>
    /// The world stops and the camera loses its follow target, so it stays where it is while the
    /// character continues.
    /// </summary>
    void OnGameSuccess()
    {
        worldStateController.StopMoving();
        cameraFollowPlayer.CameraTargetToFollow = null;
    }

    void OnScoringActionOccurred(ScoringModel.ActionScoringData actionScoringData)
    {
        // The model processes the action; any score change comes back through OnScoringUpdate.
        scoringModel.ProcessScoringAction(actionScoringData);
    }

    void OnHeadShotMade()
    {
        scoringModel.headTotalCounter++;

        // SFX
        GameObject sound = PoolManager.Instance.AudioPool.GetObjectForType(PoolableObject.Types.SFX_shot_head, false);
        // The headshot sound is parented to this object and placed at its origin.
        sound.transform.SetParent(this.transform);
        sound.transform.localPosition = Vector3.zero;
        sound.GetComponent<SfxLauncher>().Play();
    }

    void OnCoinUpdate(int coinValue, Vector3 pos)
    {
        scoringViewManager.SpawnCoin(coinValue, pos);
    }

    /// <summary>
    /// The view is updated first. Objectives are then checked after every score update, so they can
    /// complete during the run rather than only at game over.
    /// </summary>
    void OnScoringUpdate(ScoringModel.ScoreUpdate scoreUpdate)
    {
        scoringViewManager.UpdateCurrentScore(scoreUpdate);

        if (scoreUpdate.actionScore != 0)
        {

            Vector2 screen = new Vector2(canvasUI.rect.width, canvasUI.rect.height);
            Vector3 pPosInViewport = Camera.main.WorldToViewportPoint(scoreUpdate.position);

            // Viewport coordinates run from 0 to 1 and are scaled by the canvas size. On a 1080 ×
            // 1920 canvas, a viewport point of (0.5, 0.25) becomes (540, 480); the depth is
            // dropped.
            Vector3 proportionalPosition = new Vector3(screen.x * pPosInViewport.x, screen.y * pPosInViewport.y, 0);

            scoringViewManager.DisplayActionFeedback(scoreUpdate, proportionalPosition);

        }

        objectiveManager.CheckObjectiveDone(
            scoringModel.killRunCounter, scoringModel.headRunCounter, scoringModel.specialRunCounter, scoringModel.distanceRunCounter, scoringModel.comboRunCounter,
            scoringModel.jumpRunCounter, scoringModel.quickRunCounter, scoringModel.reverseRunCounter, scoringModel.closeRunCounter, scoringModel.longRunCounter,
            scoringModel.groupKillRunCounter);
    }

    void OnObjectiveDoneInGame(Objective obj)
    {
        // The completion label is shown on the HUD, and the objective's plain label goes to
        // analytics.
        scoringViewManager.DisplayObjectiveDone(obj.GetLabelDone());
        AnalyticsManager.NewDesignEvent("Game:Objective:" + obj.GetLabel());
    }


    /// <summary>
    /// The combo feedback is only shown while a character controller is assigned.
    /// </summary>
    void OnComboUpdate(int newConsecutiveShot)
    {
        if (m_viking != null)
        {
            Vector2 screen = new Vector2(Screen.width, Screen.height);
            Bounds spriteBounds = m_viking.GetSpriteBounds();
            Vector3 TargetupwardOpening = spriteBounds.center;
            TargetupwardOpening.y = TargetupwardOpening.y + spriteBounds.extents.y;
            Vector3 pPosInViewport = Camera.main.WorldToViewportPoint(TargetupwardOpening + GamePlayVariables.Instance.scoringFeedbackOffset);

            Vector3 proportionalPosition = new Vector3(screen.x * pPosInViewport.x, screen.y * pPosInViewport.y, 0);

            scoringViewManager.DisplayComboUpdateFeedback(newConsecutiveShot);
        }
    }

    void OnProjectileLost()
    {
        scoringModel.OnProjectileLost();
    }

    /// <summary>
    /// The model may answer by raising its bonus-points event, which reaches OnBonusPointsScored.
    /// </summary>
    void OnBrickEmptied(int bonusPoints){
        scoringModel.OnBrickEmptiedBonusPoints(bonusPoints);
    }

    /// <summary>
    /// A group kill sets darkZoneAllKill and ends the dark-zone visuals at once.
    /// OnPlayerQuitDarkZone then skips its own reset and zero display for this zone.
    /// </summary>
    void OnBonusPointsScored(int points)
    {
        scoringViewManager.DisplayGroupKill(points);

        darkZoneAllKill = true;
        
        EffectOfDarkZoneQuit();
        
        AchievementManager.Instance.ReportAchievementProgress(AchievementManager.achievementID.group_kill, 1, 1, true);
    }

    void OnPowerUpCollected(GameObject powerUpObject){
        // The power-up type comes from the PoolableObject on the collected object, so that
        // component must be present.
        powerUpsModel.AddPowerUp(powerUpObject.GetComponent<PoolableObject>().PrefabType);
    }

    /// <summary>
    /// The controller receives the power-up first. Bullet time also sets inBulletTime, which Update
    /// uses to ease the pitch down, and plays its intro sound. The four known types update their
    /// panel with the duration held by the model.
    /// </summary>
    public void ActivatePowerUpEffect(PoolableObject.Types powerUpType)
    {
        if (m_viking != null)
        {
            m_viking.AddPowerUp(powerUpType);
        }

        switch (powerUpType) {
            case PoolableObject.Types.PowerUp_BulletTime:
                inBulletTime = true;
                GameObject soundBulletTime = PoolManager.Instance.AudioPool.GetObjectForType(PoolableObject.Types.SFX_bulletTime_Intro, false);
                soundBulletTime.GetComponent<SfxLauncher>().Play();
                powerUpPanel.UpdatePowerUpPanel(PowerUpPanel.PowerUpTypes.BulletTime, powerUpsModel.GetPowerUpDurationByType(PoolableObject.Types.PowerUp_BulletTime));

                break;
            case PoolableObject.Types.PowerUp_MultipleShot:
                powerUpPanel.UpdatePowerUpPanel(PowerUpPanel.PowerUpTypes.MultipleShot, powerUpsModel.GetPowerUpDurationByType(PoolableObject.Types.PowerUp_MultipleShot));
                break;
            case PoolableObject.Types.PowerUp_TNT:
                powerUpPanel.UpdatePowerUpPanel(PowerUpPanel.PowerUpTypes.Tnt, powerUpsModel.GetPowerUpDurationByType(PoolableObject.Types.PowerUp_TNT));
                break;
            case PoolableObject.Types.PowerUp_Guide:
                powerUpPanel.UpdatePowerUpPanel(PowerUpPanel.PowerUpTypes.Guide, powerUpsModel.GetPowerUpDurationByType(PoolableObject.Types.PowerUp_Guide));
                break;
            default:
                break;
        }

        // Every activation plays the bonus sound and a success haptic; the sound is parented to
        // this object at its origin.
        GameObject sound = PoolManager.Instance.AudioPool.GetObjectForType(PoolableObject.Types.SFX_bonus_get, false);
        sound.GetComponent<SfxLauncher>().Play();
        HapticPlugin.PrepareAndPlay(HapticPlugin.Type.Success);
        sound.transform.SetParent(this.transform);
        sound.transform.localPosition = Vector3.zero;
    }

    /// <summary>
    /// The panel duration is refreshed for the four known types. Any other type is ignored because
    /// there is no default case.
    /// </summary>
    void UpdatePowerUpEffect(PoolableObject.Types powerUpType)
    {
        switch (powerUpType)
        {
            case PoolableObject.Types.PowerUp_BulletTime:
                powerUpPanel.UpdatePowerUpPanel(PowerUpPanel.PowerUpTypes.BulletTime, powerUpsModel.GetPowerUpDurationByType(PoolableObject.Types.PowerUp_BulletTime));
                break;
            case PoolableObject.Types.PowerUp_MultipleShot:
                powerUpPanel.UpdatePowerUpPanel(PowerUpPanel.PowerUpTypes.MultipleShot, powerUpsModel.GetPowerUpDurationByType(PoolableObject.Types.PowerUp_MultipleShot));
                break;
            case PoolableObject.Types.PowerUp_TNT:
                powerUpPanel.UpdatePowerUpPanel(PowerUpPanel.PowerUpTypes.Tnt, powerUpsModel.GetPowerUpDurationByType(PoolableObject.Types.PowerUp_TNT));
                break;
            case PoolableObject.Types.PowerUp_Guide:
                powerUpPanel.UpdatePowerUpPanel(PowerUpPanel.PowerUpTypes.Guide, powerUpsModel.GetPowerUpDurationByType(PoolableObject.Types.PowerUp_Guide));
                break;
        }
    }
   


    /// <summary>
    /// The power-up is removed from the controller. Ending bullet time clears inBulletTime, so
    /// Update eases the pitch back to 1, and the outro sound plays.
    /// </summary>
    void OnPowerUpEffectTerminated(PoolableObject.Types terminatedPowerUpType)
    {

        if (m_viking != null)
        {
            m_viking.RemovePowerUp(terminatedPowerUpType);
        }

        switch (terminatedPowerUpType)
        {
            case PoolableObject.Types.PowerUp_BulletTime:
                inBulletTime = false;
             
				GameObject soundBulletTime = PoolManager.Instance.AudioPool.GetObjectForType(PoolableObject.Types.SFX_bulletTime_Outro, false);
				soundBulletTime.GetComponent<SfxLauncher>().Play();
                break;
            default:
                break;
        }

    }

    /// <summary>
    /// Fired shots are forwarded to the tutorial; the subscription is made in
    /// ChangeCurrentCharacterController.
    /// </summary>
    void OnVikingProjectileFired()
    {
        tutorialManager.OnArrowShotEvent.Invoke();
    }

    /// <summary>
    /// Jumps are forwarded to the tutorial through its jump-shot event.
    /// </summary>
    void OnPlayerJump()
    {
        tutorialManager.OnJumpShotEvent.Invoke();
    }

    void SetComboFeedbackPlayerRef()
    {
        // The first ComboFeedback found under the scoring view is pointed at the current
        // character's transform.
        scoringViewManager.GetComponentInChildren<ComboFeedback>().SetPlayerRef(m_viking.transform);
    }

    /// <summary>
    /// The new controller becomes the camera target and recalculates its state. Each call adds
    /// these listeners to the new controller; its dying event is what starts OnGameOver.
    /// </summary>
    public void ChangeCurrentCharacterController(ArcherCharacterStateController newCharacterController)
    {
        m_viking = newCharacterController;
        cameraFollowPlayer.CameraTargetToFollow = m_viking.gameObject;
        m_viking.CalculateCurrentState();
        m_viking.OnPlayerEnterDarkZoneEvent.AddListener(OnPlayerEnterDarkZone);
        m_viking.OnPlayerQuitDarkZoneEvent.AddListener(OnPlayerQuitDarkZone);
        m_viking.OnCharacterHasLandedEvent.AddListener(OnPlayerHasLanded);
        m_viking.OnCharacterIsDying.AddListener(OnGameOver);
        m_viking.ArcherBowStateController.OnProjectileFiredEvent.AddListener(OnVikingProjectileFired);
        m_viking.ArcherBowStateController.OnProjectileLostEvent.AddListener(OnProjectileLost);
        m_viking.OnPlayerJumpEvent.AddListener(OnPlayerJump);
    }

    void OnPlayerHasLanded()
    {
        // The camera receives the height of the last landing.
        cameraFollowPlayer.lastLandedPos = m_viking.lastLandedPosY;
    }

    /// <summary>
    /// Entering a dark zone switches the camera effect, the music and the HUD colour, and flags the
    /// scoring view.
    /// </summary>
    void OnPlayerEnterDarkZone()
    {
        mainCameraEffect.GotoDark();
        loopLayerManager.EnterDarkZone();

        hudColorScript.ChangeHudColor(true);
        scoringViewManager.isInDarkZone = true;
    }

    /// <summary>
    /// Leaving a zone without a group kill ends the dark-zone visuals and shows a zero group kill.
    /// After a group kill, OnBonusPointsScored has already done the reset. The flag is cleared
    /// either way, ready for the next zone.
    /// </summary>
    void OnPlayerQuitDarkZone()
    {
        if (!darkZoneAllKill)
        {
            EffectOfDarkZoneQuit();
            scoringViewManager.DisplayGroupKill(0);
        }
        darkZoneAllKill = false;

    }

    /// <summary>
    /// This is shared by leaving a zone, scoring a group kill and FinishGameOver, so the visuals
    /// return to normal on every path out of a dark zone.
    /// </summary>
    void EffectOfDarkZoneQuit(){
        mainCameraEffect.GotoIdle();
        loopLayerManager.QuitDarkZone();
        hudColorScript.ChangeHudColor(false);
        scoringViewManager.isInDarkZone = false;
    }

    void OnMultiplierChanged(int multiplier)
    {
        m_viking.OnMultiplierChanged(multiplier);
        // The multiplier also selects the music layer; for example, a multiplier of 3 sets
        // CurrentMusicLayer to 3.
        loopLayerManager.CurrentMusicLayer = multiplier;
    }

}
