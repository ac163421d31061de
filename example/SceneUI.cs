// The UI side of the scene: the canvases with the buttons, toggles and texts their scripts use, and
// the animations (placeholder clips) whose events move the screens on.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using MobileJoyPad;
using SimpleInputManager;
using Anim = Kit.SpineAnim;

public static partial class GameScene
{
    /// <summary>
    /// Assigned by BuildHud. Like the other s_ fields, it is null until BuildCanvases has run.
    /// </summary>
    static ScoringViewManager s_scoringView;
    /// <summary>
    /// Assigned by BuildPause along with s_pauseMenu. The two scripts are handed to each other
    /// there.
    /// </summary>
    static PauseHandler s_pauseHandler;
    static PauseMenu s_pauseMenu;
    /// <summary>
    /// Assigned by BuildPowerUps on the power-up canvas.
    /// </summary>
    static PowerUpPanel s_powerUpPanel;
    /// <summary>
    /// These four canvases are made with false as RootCanvas's active argument, unlike the main
    /// menu, HUD, end screen, options, shop, touch feedback and input canvases.
    /// </summary>
    static GameObject s_pauseCanvas;
    static GameObject s_powerUpCanvas;
    static GameObject s_reviveCanvas;
    static GameObject s_objectivesCanvas;
    static GameObject s_tutorialCanvas;
    /// <summary>
    /// The two tutorial highlights are children of s_tutorialCanvas and go through Kit.Hidden when
    /// made.
    /// </summary>
    static GameObject s_tutorialJumpHighlight;
    static GameObject s_tutorialShootHighlight;
    /// <summary>
    /// Assigned by BuildTouchFeedback.
    /// </summary>
    static TouchFeedback s_touchFeedback;

    /// <summary>
    /// Each Build step makes its own root canvas, and what draws on top is set by each
    /// sortingOrder, not by this call order. From back to front: options and shop (0), input (1),
    /// HUD (5), objectives (6), power-ups (7), main menu (10), tutorial (50), touch feedback (60),
    /// pause (100), revive (150), end screen (160). BuildMenu, BuildHud and BuildOptions read
    /// s_menuCamera, s_mainCamera and s_mixer when they run, so those must be set before this is
    /// called. BuildHud calls GetComponent on s_mainCamera and would throw if it were null.
    /// </summary>
    static void BuildCanvases()
    {
        BuildMenu();
        BuildHud();
        BuildObjectives();
        BuildPowerUps();
        BuildPause();
        BuildRevive();
        BuildEndScreen();
        BuildOptions();
        BuildShop();
        BuildTutorialCanvas();
        BuildTouchFeedback();
        BuildInput();
    }

    // --- main menu --------------------------------------------------------------------------------

    static void BuildMenu()
    {
        // The main menu's canvas sits at order 10: above the HUD, power-ups and objectives, below
        // the tutorial and everything after it.
        GameObject root = UI.RootCanvas("MenuUI", 10);
        MenuManager menu = Kit.Add<MenuManager>(root);

        GameObject panel = UI.Panel("MainMenu", root.transform);
        // The title's text starts empty. Its TranslationByKey with the key TouchToStart is what
        // fills it.
        UI.Label(panel.transform, "Title", string.Empty, "TouchToStart");
        // Kit.Set takes the member name as a string, so each name here must match MenuManager's
        // member exactly. The compiler cannot check a string.
        Kit.Set(menu, "_mainMenuPanel", panel);
        Kit.Set(menu, "_playButton", UI.Button(panel.transform, "PlayButton", "MenuPlay"));
        Kit.Set(menu, "_optionsButton", UI.Button(panel.transform, "OptionsButton", "MenuOptions"));
        Kit.Set(menu, "_shopButton", UI.Button(panel.transform, "ShopButton", "MenuShop"));
        Kit.Set(menu, "_levelText", UI.Label(panel.transform, "Level", string.Empty));
        Kit.Set(menu, "_coinText", UI.Label(panel.transform, "Coins", string.Empty));
        Kit.Set(menu, "_menuCamera", s_menuCamera);

        // The intro: the boat comes in, then the menu takes input.
        GameObject intro = UI.Panel("Intro", root.transform);
        Animator introAnimator = Kit.Anim(intro);
        // The clip lasts 2 s. LaunchRunBoat fires at 0 s, LaunchIdleBoat at 1.5 s, and
        // LongIntroFinished at 2 s, the clip's very end.
        introAnimator.AddClip("LongIntro", 2f, (0f, "LaunchRunBoat"), (1.5f, "LaunchIdleBoat"), (2f, "LongIntroFinished"));
        introAnimator.MapTrigger("LongIntro", "LongIntro");
        // IntroAnimation goes on the same object as the intro's Animator, the object whose scripts
        // receive the clip's event names.
        IntroAnimation introScript = Kit.Add<IntroAnimation>(intro);
        // The boat and the sail get the same two animations, idle and run, which the
        // LaunchIdleBoat and LaunchRunBoat events switch between.
        introScript.baseSkeleton = Kit.Skeleton(Kit.Obj("Boat", intro), new Anim("idle", 1f), new Anim("run", 1f));
        introScript.sailSkeleton = Kit.Skeleton(Kit.Obj("Sail", intro), new Anim("idle", 1f), new Anim("run", 1f));
        Kit.Set(menu, "_introAnimation", introScript);

        GameObject flash = UI.Panel("DeathFlash", root.transform);
        // The flash has a single 0.3 s trigger, Flash. The menu keeps the result of Kit.OnTrigger
        // as its death-flash animator.
        Kit.Set(menu, "_deathFlashAnimator", Kit.OnTrigger(Kit.Anim(flash), "Flash", 0.3f));
    }

    // --- in-run HUD -------------------------------------------------------------------------------

    static void BuildHud()
    {
        GameObject root = UI.RootCanvas("HUD", 5);
        // Unity only accepts a tag that is defined in the project's tag list, so ScoringUI has to
        // exist there or this assignment fails.
        root.tag = "ScoringUI";
        s_scoringView = Kit.Add<ScoringViewManager>(root);

        Animator hud = Kit.Anim(root);
        // These four triggers each get a 0.5 s clip with no events.
        foreach (string trigger in new[] { "Show", "Hide", "ShowScore", "ShowScoreDirect" })
        {
            Kit.OnTrigger(hud, trigger, 0.5f);
        }
        // Only Reset has an event: ResetCoinInHudAnimationEvent, at 0.5 s, the end of its clip.
        Kit.OnTrigger(hud, "Reset", 0.5f, (0.5f, "ResetCoinInHudAnimationEvent"));
        s_scoringView.animator = hud;
        s_scoringView.scoreText = UI.Label(root.transform, "Score", "0");
        s_scoringView.lvlText = UI.Label(root.transform, "Level", string.Empty);

        GameObject coins = UI.Panel("CoinCounter", root.transform);
        Animator coinAnimator = Kit.Anim(coins);
        foreach (string trigger in new[] { "Get", "NotEnough", "Update", "Idle" })
        {
            Kit.OnTrigger(coinAnimator, trigger, 0.3f);
        }
        s_scoringView.coinAnimator = coinAnimator;
        s_scoringView.coinText = UI.Label(coins.transform, "CoinText", "0");
        s_scoringView.gainedCoinText = UI.Label(coins.transform, "GainedCoin", string.Empty);
        Kit.Set(s_scoringView, "_coinRect", coins.GetComponent<RectTransform>());
        // GetComponent returns null if the main camera object has no Camera, and the scoring view
        // would then get null.
        Kit.Set(s_scoringView, "_cam", s_mainCamera.GetComponent<Camera>());

        // ComboFeedback gets no member set here. Its animator, with Update and Reset, is on its
        // own object, and the count label is its child.
        GameObject combo = UI.Panel("Combo", root.transform);
        Animator comboAnimator = Kit.Anim(combo);
        Kit.OnTrigger(comboAnimator, "Update", 0.5f);
        Kit.OnTrigger(comboAnimator, "Reset", 0.5f);
        UI.Label(combo.transform, "count", string.Empty);
        Kit.Add<ComboFeedback>(combo);

        GameObject history = UI.Panel("History", root.transform);
        GameObject lines = UI.Panel("Lines", history.transform);
        Kit.Add<VerticalLayoutGroup>(lines).spacing = 40f;
        ShotHistoric historic = Kit.Add<ShotHistoric>(history);
        // The historic gets the ShotDetail template and the Lines transform, so each detail it
        // puts there is laid out by the group above.
        historic.shotDetailPrefab = UIPrefab("ShotDetail");
        historic.containerTransform = lines.transform;
    }

    // --- objectives -------------------------------------------------------------------------------

    static readonly (Objective.ObjectiveType type, float target)[] ObjectiveTable =
    {
        (Objective.ObjectiveType.Kills, 3), (Objective.ObjectiveType.Meters, 30), (Objective.ObjectiveType.Headshots, 1),
        (Objective.ObjectiveType.JumpShots, 1), (Objective.ObjectiveType.Combos, 3), (Objective.ObjectiveType.Kills, 10),
        (Objective.ObjectiveType.SpecialShots, 3), (Objective.ObjectiveType.LongShots, 2), (Objective.ObjectiveType.ReverseShots, 1),
        (Objective.ObjectiveType.GroupKills, 1), (Objective.ObjectiveType.CloseShots, 2), (Objective.ObjectiveType.QuickShots, 2),
        (Objective.ObjectiveType.Meters, 150), (Objective.ObjectiveType.Kills, 25), (Objective.ObjectiveType.Combos, 8),
        (Objective.ObjectiveType.Update, 0),
    };

    /// <summary>
    /// ObjectiveTable is copied row by row, in order, into ObjectiveStructure entries. It has 16
    /// rows, and a type may repeat: Kills appears with targets 3, 10 and 25. The last row is Update
    /// with target 0.
    /// </summary>
    static void BuildObjectives()
    {
        // The objectives canvas is made inactive, at order 6, above the HUD.
        s_objectivesCanvas = UI.RootCanvas("ObjectivesCanvas", 6, false);
        ObjectivesManager objectives = Kit.Add<ObjectivesManager>(s_objectivesCanvas);
        List<ObjectivesManager.ObjectiveStructure> list = new List<ObjectivesManager.ObjectiveStructure>();
        foreach (var row in ObjectiveTable)
        {
            list.Add(new ObjectivesManager.ObjectiveStructure { type = row.type, target = row.target });
        }
        Kit.Set(objectives, "_objectiveList", list);
        // In the run, the slot texts show only while Appear or Done plays.
        Kit.Set(objectives, "_currentObjectives", ObjectiveSlots(s_objectivesCanvas.transform, "Appear", "Done"));
    }

    /// <summary>
    /// Three objective slots: in the run they appear, show a while and hide (ObjectiveHidden); a
    /// done one is struck (ObjectiveStriked) and shows its strike line. Their text shows while the
    /// states listed play (none: always, as in the pause menu).
    /// </summary>
    static List<Objective> ObjectiveSlots(Transform parent, params string[] shownStates)
    {
        // There are always three slots, Objective0 to Objective2, and each has its own Animator
        // with five triggers and an inPause bool.
        List<Objective> slots = new List<Objective>();
        for (int i = 0; i < 3; i++)
        {
            GameObject slot = UI.Panel("Objective" + i, parent);
            Animator animator = Kit.Anim(slot);
            // Appear plays 3 s and fires ObjectiveHidden at its end. Done plays 0.5 s and fires
            // ObjectiveStriked at its end.
            Kit.OnTrigger(animator, "Appear", 3f, (3f, "ObjectiveHidden"));
            Kit.OnTrigger(animator, "Done", 0.5f, (0.5f, "ObjectiveStriked"));
            Kit.OnTrigger(animator, "Result", 0.5f);
            Kit.OnTrigger(animator, "Hide", 0.5f);
            Kit.OnTrigger(animator, "Reset", 0.1f);
            // Only the true side of inPause gets a clip, lasting 0.3 s.
            Kit.OnBool(animator, "inPause", true, 0.3f);
            Text text = UI.Label(slot.transform, "Text", string.Empty, "ObjectiveUpdate");
            // The line drawn through a done objective, in the Done state.
            AnimatorStateShows struck = Kit.Add<AnimatorStateShows>(slot);
            struck.animator = animator;
            struck.states.Add("Done");
            // The strike label reads "(struck)" and goes through Kit.Hidden. Its
            // AnimatorStateShows ties it to the Done state.
            struck.target = Kit.Hidden(UI.Label(slot.transform, "Strike", "(struck)").gameObject);
            // A slot may carry two AnimatorStateShows, each with its own target: the strike line,
            // and here the text. With no states given, the text gets no component at all.
            if (shownStates.Length > 0)
            {
                AnimatorStateShows shows = Kit.Add<AnimatorStateShows>(slot);
                shows.animator = animator;
                shows.states.AddRange(shownStates);
                shows.target = text.gameObject;
            }
            // The Objective script is added last, after the animator and both labels exist on the
            // slot.
            slots.Add(Kit.Add<Objective>(slot));
        }
        return slots;
    }

    // --- power-ups --------------------------------------------------------------------------------

    static void BuildPowerUps()
    {
        // The power-up canvas is inactive at order 7, above the HUD and objectives.
        s_powerUpCanvas = UI.RootCanvas("PowerUpCanvas", 7, false);
        s_powerUpPanel = Kit.Add<PowerUpPanel>(s_powerUpCanvas);
        GameObject icons = UI.Panel("Icons", s_powerUpCanvas.transform);
        Kit.Set(s_powerUpPanel, "_containerTransform", icons.transform);

        // In the order of PowerUpPanel.PowerUpTypes.
        List<PowerUpIcon> list = new List<PowerUpIcon>();
        // List index i holds the icon for the i-th power-up type. A new type needs its name added
        // here at the matching position.
        foreach (string name in new[] { "BulletTime", "MultipleShot", "Guide", "Tnt" })
        {
            GameObject icon = UI.Panel(name, icons.transform);
            Animator animator = Kit.Anim(icon);
            Kit.OnTrigger(animator, "Show", 0.3f);
            Kit.OnTrigger(animator, "Update", 0.3f);
            Kit.OnTrigger(animator, "Hide", 0.3f);
            PowerUpIcon script = Kit.Add<PowerUpIcon>(icon);
            // The gage image is named Gage, so it gets the blank sprite for that name.
            Kit.Set(script, "_whiteGage", UI.Image(icon.transform, "Gage"));
            list.Add(script);
        }
        Kit.Set(s_powerUpPanel, "_powerUpIcons", list);
    }

    // --- pause and debug menu ---------------------------------------------------------------------

    static void BuildPause()
    {
        // The pause canvas is inactive at order 100. It draws over the HUD, the tutorial and the
        // touch marks, and under the revive and end screens.
        s_pauseCanvas = UI.RootCanvas("PauseCanvas", 100, false);

        GameObject menu = Kit.Hidden(UI.Panel("PauseMenu", s_pauseCanvas.transform));
        s_pauseMenu = Kit.Add<PauseMenu>(menu);
        UI.Label(menu.transform, "Title", string.Empty, "PauseTitle");
        UI.Label(menu.transform, "ObjectivesTitle", string.Empty, "Objectives");
        // With no states given, the pause slots get no text AnimatorStateShows, unlike the run's
        // and the end screen's.
        List<Objective> slots = ObjectiveSlots(menu.transform);
        Kit.Set(s_pauseMenu, "_objectives", slots);
        // Its opening clip, played each time it shows, strikes the objectives done so far one by
        // one; it plays while time is stopped, in unscaled time, as its slots do.
        Animator animator = Kit.Anim(menu);
        // The menu's clip lasts 0.5 s.
        animator.AddClip("Open", 0.5f);
        for (int i = 0; i < slots.Count; i++)
        {
            // For the three slots, the events fall at 0.2, 0.3 and 0.4 s and carry the indices 0,
            // 1 and 2. A fourth slot's event would land at 0.5 s, the clip's end.
            animator.AddClipEvent("Open", 0.2f + 0.1f * i, "CheckIfOneObjectiveDone", i);
            // Only the pause menu's slots are switched to unscaled time. The objectives canvas and
            // the end screen keep the default update mode from ObjectiveSlots.
            slots[i].GetComponent<Animator>().updateMode = AnimatorUpdateMode.UnscaledTime;
        }
        // Open is made the default clip, so it plays on its own each time the menu object becomes
        // active.
        animator.SetDefaultClip("Open");
        animator.updateMode = AnimatorUpdateMode.UnscaledTime;
        Kit.Set(s_pauseMenu, "_ResumeButton", UI.Button(menu.transform, "ResumeButton", "Resume", s_pauseMenu, "OnClickResume"));
        Kit.Set(s_pauseMenu, "_BackButton", UI.Button(menu.transform, "BackButton", "BackToMenu", s_pauseMenu, "OnClickBack"));
        // The debug button has no label key and no target, so no label and no click call are made
        // for it here. The pause menu gets only the Button.
        Kit.Set(s_pauseMenu, "debugtton", UI.Button(menu.transform, "DebugButton", null));

        // The debug menu is made as a sibling of the pause menu on the pause canvas, not inside
        // it.
        MenuDebug debug = BuildDebugMenu(s_pauseCanvas.transform);

        GameObject pauseButton = UI.Panel("PauseButton", s_pauseCanvas.transform);
        UI.Image(pauseButton.transform, "Icon");
        // The Button sits on the panel, and the panel's only image is its Icon child.
        Kit.Add<Button>(pauseButton);
        // The variable is reused here for the pause button's own Animator. The menu's animator is
        // already set up.
        animator = Kit.Anim(pauseButton);
        Kit.OnTrigger(animator, "Click", 0.2f);
        // The interactable bool gets a 0.2 s clip for each value.
        Kit.OnBool(animator, "interactable", true, 0.2f);
        Kit.OnBool(animator, "interactable", false, 0.2f);
        s_pauseHandler = Kit.Add<PauseHandler>(pauseButton);
        Kit.Set(s_pauseHandler, "menuPause", s_pauseMenu);
        Kit.Set(s_pauseHandler, "debugMenu", debug);
        Kit.Set(s_pauseMenu, "_pauseHandler", s_pauseHandler);
        // The button's click goes to PauseHandler.OnClickButton.
        Kit.OnEvent(pauseButton, s_pauseHandler, "OnClickButton");
    }

    static MenuDebug BuildDebugMenu(Transform parent)
    {
        // The debug menu's root goes through Kit.Hidden. Its public members are set directly and
        // the rest of its buttons are only wired.
        GameObject root = Kit.Hidden(UI.Panel("DebugMenu", parent));
        MenuDebug debug = Kit.Add<MenuDebug>(root);
        debug.back = UI.Button(root.transform, "BackButton", "Back");
        debug.invincible = UI.Toggle(root.transform, "InvincibleToggle", null);
        // The Slider and the InputField are added to bare panels, with no child graphics or text
        // given to them here.
        debug.difficulty = Kit.Add<Slider>(UI.Panel("DifficultySlider", root.transform));
        debug.comboChange = Kit.Add<InputField>(UI.Panel("ComboField", root.transform));
        debug.statText = UI.Label(root.transform, "Stats", string.Empty);
        // These eight buttons have no label key, so none gets a Label child. Each click calls the
        // named MenuDebug method.
        UI.Button(root.transform, "TntButton", null, debug, "OnClickTntPowerUp");
        UI.Button(root.transform, "TripleButton", null, debug, "OnClick3WaysPowerUp");
        UI.Button(root.transform, "BulletTimeButton", null, debug, "OnClickBulletTimePowerUp");
        UI.Button(root.transform, "GuideButton", null, debug, "OnClickGuidePowerUp");
        UI.Button(root.transform, "TestKeyButton", null, debug, "OnClickTestReseau");
        UI.Button(root.transform, "LoadDataButton", null, debug, "OnClickLoadData");
        UI.Button(root.transform, "ResetPrefsButton", null, debug, "OnClickResetPlayerPrefs");
        UI.Button(root.transform, "TestConnectionButton", null, debug, "OnClickTestConnection");
        return debug;
    }

    // --- revive -----------------------------------------------------------------------------------

    static void BuildRevive()
    {
        // The revive canvas is inactive at order 150, above the pause canvas and below the end
        // screen.
        s_reviveCanvas = UI.RootCanvas("ReviveCanvas", 150, false);
        ReviveMenu revive = Kit.Add<ReviveMenu>(s_reviveCanvas);
        Animator animator = Kit.Anim(s_reviveCanvas);
        // Show plays 0.5 s and fires StartTimerButton at its end. Hide plays 0.3 s and fires
        // HideFinishAnimationEvent at its end.
        Kit.OnTrigger(animator, "Show", 0.5f, (0.5f, "StartTimerButton"));
        Kit.OnTrigger(animator, "Hide", 0.3f, (0.3f, "HideFinishAnimationEvent"));
        Kit.Set(revive, "_animator", animator);
        Kit.Set(revive, "_initialTimer", 5f);
        // The three icon sprites come from Kit.Blank, named for the icon each stands for.
        Kit.Set(revive, "_bootsIcon", Kit.Blank("BootsIcon"));
        Kit.Set(revive, "_hookIcon", Kit.Blank("HookIcon"));
        Kit.Set(revive, "_pubIcon", Kit.Blank("VideoIcon"));

        UI.Label(s_reviveCanvas.transform, "Title", string.Empty, "ReviveTitle");
        Kit.Set(revive, "_icon", UI.Image(s_reviveCanvas.transform, "Icon"));
        Kit.Set(revive, "_backRound", UI.Image(s_reviveCanvas.transform, "CountBack"));
        Kit.Set(revive, "_countTxt", UI.Label(s_reviveCanvas.transform, "Count", string.Empty));
        Kit.Set(revive, "_descriptiontxt", UI.Label(s_reviveCanvas.transform, "Description", string.Empty));
        Kit.Set(revive, "_maskRect", UI.Panel("TimerBar", s_reviveCanvas.transform).GetComponent<RectTransform>());
        // The revive button's label uses the same key as the title, ReviveTitle.
        Button reviveButton = UI.Button(s_reviveCanvas.transform, "ReviveButton", "ReviveTitle", revive, "OnClickRevive");
        Button cancelButton = UI.Button(s_reviveCanvas.transform, "NoThanksButton", "NoThanks", revive, "OnClickNoThanks");
        // Both buttons start with interactable false, so clicks do nothing until something sets it
        // back to true.
        reviveButton.interactable = false;
        cancelButton.interactable = false;
        Kit.Set(revive, "_reviveButton", reviveButton);
        Kit.Set(revive, "_cancelButton", cancelButton);
    }

    // --- end screen -------------------------------------------------------------------------------

    static void BuildEndScreen()
    {
        // The end screen is the topmost canvas at 160, and unlike the revive and pause canvases it
        // is made active.
        GameObject root = UI.RootCanvas("EndScreen", 160);
        EndScreen end = Kit.Add<EndScreen>(root);
        Animator animator = Kit.Anim(root);
        // Show lasts 1 s and Reset 0.1 s, and neither has events.
        Kit.OnTrigger(animator, "Show", 1f);
        Kit.OnTrigger(animator, "Reset", 0.1f);
        Kit.Set(end, "_animator", animator);
        Kit.Set(end, "_restartButton", UI.Button(root.transform, "RestartButton", "Restart"));
        Kit.Set(end, "_quitButton", UI.Button(root.transform, "QuitButton", "Quit"));

        UI.Label(root.transform, "ScoreTitle", string.Empty, "EndScore");
        Kit.Set(end, "_scoreText", UI.Label(root.transform, "Score", string.Empty));
        UI.Label(root.transform, "BestScoreTitle", string.Empty, "EndBestScore");
        Kit.Set(end, "_bestScoreText", UI.Label(root.transform, "BestScore", string.Empty));
        // The new-best-score panel goes through Kit.Hidden. Its label reads the NewBestScore key.
        GameObject newBest = Kit.Hidden(UI.Panel("NewBestScore", root.transform));
        UI.Label(newBest.transform, "Text", string.Empty, "NewBestScore");
        Kit.Set(end, "_newBestScoreObject", newBest);
        UI.Label(root.transform, "CoinsTitle", string.Empty, "EndCoins");
        Kit.Set(end, "_coinText", UI.Label(root.transform, "Coins", string.Empty));
        UI.Label(root.transform, "TotalCoinsTitle", string.Empty, "EndTotalCoins");
        Kit.Set(end, "_totalCoinText", UI.Label(root.transform, "TotalCoins", string.Empty));

        GameObject stats = UI.Panel("Stats", root.transform);
        UI.Label(stats.transform, "Title", string.Empty, "EndStats");
        foreach (string stat in new[] { "kill", "head", "special", "distance", "combo" })
        {
            // The member and label names come from each stat. For example, "kill" becomes the
            // labels Kill and KillBest, set into _killText and _killBestText.
            string name = char.ToUpper(stat[0]) + stat.Substring(1);
            Kit.Set(end, "_" + stat + "Text", UI.Label(stats.transform, name, string.Empty));
            Kit.Set(end, "_" + stat + "BestText", UI.Label(stats.transform, name + "Best", string.Empty));
        }

        GameObject objectives = UI.Panel("Objectives", root.transform);
        // The end screen's slots show their text while Result or Done plays.
        Kit.Set(end, "_objectives", ObjectiveSlots(objectives.transform, "Result", "Done"));
        Kit.Set(end, "_levelText", UI.Label(root.transform, "Level", string.Empty));
        Kit.Set(end, "_nextHeroText", UI.Label(root.transform, "NextHero", string.Empty));

        // The hero the count unlocks: the Show clip's event shows the one at CharacterToUnlockIndex
        // (one object a hero, in CharacterSelect order, its name standing for its art) with smoke;
        // the heroes stay shown from Show until Hide.
        GameObject unlocked = UI.Panel("UnlockedHero", root.transform);
        Animator unlockedAnimator = Kit.Anim(unlocked);
        // Show lasts 1 s and fires EnableRightViking halfway, at 0.5 s. Hide lasts 0.5 s with no
        // event.
        Kit.OnTrigger(unlockedAnimator, "Show", 1f, (0.5f, "EnableRightViking"));
        Kit.OnTrigger(unlockedAnimator, "Hide", 0.5f);
        GameObject heroes = UI.Panel("Heroes", unlocked.transform);
        // The Heroes panel is shown only while Show plays.
        AnimatorStateShows shows = Kit.Add<AnimatorStateShows>(unlocked);
        shows.animator = unlockedAnimator;
        shows.states.Add("Show");
        shows.target = heroes;
        List<GameObject> vikings = new List<GameObject>();
        // Each HeroTable entry gets a label named after it and reading its name, passed through
        // Kit.Hidden. The vikings list keeps HeroTable's order, so an index into it means the same
        // hero as in the table.
        foreach (var hero in HeroTable)
        {
            vikings.Add(Kit.Hidden(UI.Label(heroes.transform, hero.name, hero.name).gameObject));
        }
        VikingUnlockedAnimation unlockedHero = Kit.Add<VikingUnlockedAnimation>(unlocked);
        Kit.Set(unlockedHero, "_vikings", vikings);
        Kit.Set(unlockedHero, "_smoke", Kit.Particles(Kit.Obj("Smoke", heroes), 0.5f));
        Kit.Set(end, "_vikingUnlockedAnimation", unlockedHero);
    }

    // --- options ----------------------------------------------------------------------------------

    static void BuildOptions()
    {
        // The options canvas is active at order 0, the back of the scene.
        GameObject root = UI.RootCanvas("OptionsMenu", 0);
        MenuOptions options = Kit.Add<MenuOptions>(root);
        // The options menu shares its show and hide clips with the shop, and both fire
        // LaunchMenuAnimationEvent when the hide ends.
        MenuAnimations(root, "LaunchMenuAnimationEvent");
        Kit.Set(options, "_audioMixer", s_mixer);
        UI.Label(root.transform, "Title", string.Empty, "OptionsTitle");

        Transform list = UI.Panel("List", root.transform).transform;
        // Every toggle starts on, as UI.Toggle sets it, and a change calls the named MenuOptions
        // method.
        Kit.Set(options, "_musicToggle", UI.Toggle(list, "MusicToggle", "OptionsMusic", options, "OnClickMusic"));
        Kit.Set(options, "_sfxToggle", UI.Toggle(list, "SfxToggle", "OptionsSfx", options, "OnClickSFX"));
        Kit.Set(options, "_hapticToggle", UI.Toggle(list, "HapticToggle", "OptionsHaptics", options, "OnClickHaptic"));
        // The iCloud toggle has no label key, so it gets no label.
        Kit.Set(options, "_iCloudToggle", UI.Toggle(list, "ICloudToggle", null, options, "OnClickICloundSync"));
        Kit.Set(options, "_invertTapAreaToggle", UI.Toggle(list, "InvertTapAreaToggle", "OptionsInvertTapArea", options, "OnToggleInverTapAreas"));
        Kit.Set(options, "_invertShootDirectionToggle", UI.Toggle(list, "InvertShootToggle", "OptionsInvertShoot", options, "OnToggleInverShootDirection"));
        Kit.Set(options, "_displayShootHelperToggle", UI.Toggle(list, "ShootHelperToggle", "OptionsShootHelper", options, "OnToggleDisplyShootHelper"));
        Kit.Set(options, "_tutorialToggle", UI.Toggle(list, "TutorialToggle", "OptionsReplayTutorial", options, "OnClickTutorial"));
        Kit.Set(options, "_rateButton", UI.Button(list, "RateButton", "OptionsRate", options, "OnCLickRateThisGame"));
        Kit.Set(options, "_restoreButton", UI.Button(list, "RestoreButton", "OptionsRestorePurchases", options, "OnClickRestorePurchase"));
        Kit.Set(options, "_clearData", UI.Button(list, "ClearDataButton", "OptionsClearData", options, "OnClickClearData"));
        Kit.Set(options, "_backButton", UI.Button(root.transform, "BackButton", "Back", options, "OnClickBackButton"));

        GameObject confirm = Popup(root.transform, "ConfirmPopup", "OptionsClearDataConfirm");
        // GetComponent finds the Animator that Popup made on the popup object itself.
        Kit.Set(options, "_confirmPopUpAnimator", confirm.GetComponent<Animator>());
        Kit.Set(options, "_yesButton", UI.Button(confirm.transform, "YesButton", "Yes", options, "ConfirmClearData"));
        // No's click calls SetTrigger("Hide") on the popup's animator. The 0.3 s Hide clip fires
        // OnAnimationFinish, and the listener Popup added switches the popup off.
        UI.Button(confirm.transform, "NoButton", "No", confirm.GetComponent<Animator>(), "SetTrigger", "Hide");

        GameObject info = Popup(root.transform, "InfoPopup", null);
        Kit.Set(options, "_infoPopUpAnimator", info.GetComponent<Animator>());
        // At this point the popup's only Text is its own label, because the Ok button's label is
        // made on the next line. Passing true also searches inactive objects. The label has no
        // key, so nothing translates over what the options write there.
        Kit.Set(options, "_infoPopUpText", info.GetComponentInChildren<Text>(true));
        Kit.Set(options, "_okButton", UI.Button(info.transform, "OkButton", "Ok", options, "OnClickOk"));
    }

    /// <summary>
    /// The show and hide animations of a menu kept across loads: the end of the hide hands back to
    /// the main menu and switches the menu off.
    /// </summary>
    static void MenuAnimations(GameObject menu, string backEvent)
    {
        Animator animator = Kit.Anim(menu);
        Kit.OnTrigger(animator, "Show", 0.3f);
        // Both events sit at 0.3 s, the end of the Hide clip: backEvent first, then
        // DesableGameObject.
        Kit.OnTrigger(animator, "Hide", 0.3f, (0.3f, backEvent), (0.3f, "DesableGameObject"));
    }

    /// <summary>
    /// A popup that starts hidden; the end of its hide animation switches it off.
    /// </summary>
    static GameObject Popup(Transform parent, string name, string textKey)
    {
        // Popup does the same thing for every popup: the Animator comes from Kit.Anim, Hide lasts
        // 0.3 s, and then comes the end listener and a label.
        GameObject popup = Kit.Hidden(UI.Panel(name, parent));
        Kit.OnTrigger(Kit.Anim(popup), "Hide", 0.3f, (0.3f, "OnAnimationFinish"));
        AnimationEndEvent end = Kit.Add<AnimationEndEvent>(popup);
        // The lambda captures this popup, so each popup's listener switches off only itself.
        end.OnAnimationEndedEvent.AddListener(() => popup.SetActive(false));
        // A null textKey gives a label without TranslationByKey, as the info popups use.
        UI.Label(popup.transform, "Text", string.Empty, textKey);
        return popup;
    }

    // --- shop -------------------------------------------------------------------------------------

    static readonly (MenuShop.ShopArticleType type, string key)[] ShopTable =
    {
        (MenuShop.ShopArticleType.RewardedVideo, "ShopVideo"),
        (MenuShop.ShopArticleType.TntUpgrade, "ShopTnt"),
        (MenuShop.ShopArticleType.TripleUpgrade, "ShopTriple"),
        (MenuShop.ShopArticleType.GuideUprade, "ShopGuide"),
        (MenuShop.ShopArticleType.Hook, "ShopHook"),
        (MenuShop.ShopArticleType.Boots, "ShopBoots"),
        (MenuShop.ShopArticleType.CoinDoubler, "ShopCoinDoubler"),
        (MenuShop.ShopArticleType.AdsRemover, "ShopAdsRemover"),
        (MenuShop.ShopArticleType.BronzePack, "ShopBronzePack"),
        (MenuShop.ShopArticleType.SilverPack, "ShopSilverPack"),
        (MenuShop.ShopArticleType.GoldPack, "ShopGoldPack"),
    };

    static void BuildShop()
    {
        // The shop canvas is active at order 0, the same order as options.
        GameObject root = UI.RootCanvas("ShopMenu", 0);
        MenuShop shop = Kit.Add<MenuShop>(root);
        MenuAnimations(root, "LaunchMenuAnimationEvent");
        UI.Label(root.transform, "Title", string.Empty, "ShopTitle");

        List<MenuShop.ShopArticle> articles = new List<MenuShop.ShopArticle>();
        // Each row becomes one article, in table order. For example, (Hook, "ShopHook") gives the
        // sprite Kit.Blank("HookIcon"), the title key ShopHookTitle and the description key
        // ShopHookDescription. All 11 articles are available.
        foreach (var row in ShopTable)
        {
            articles.Add(new MenuShop.ShopArticle
            {
                type = row.type,
                iconSprite = Kit.Blank(row.type + "Icon"),
                titleKey = row.key + "Title",
                descriptionKey = row.key + "Description",
                available = true,
            });
        }
        Kit.Set(shop, "_articles", articles);
        // The shop gets the ShopCard template and the Cards panel's transform as the container for
        // its cards.
        Kit.Set(shop, "_cardShopPrefab", UIPrefab("ShopCard"));
        Kit.Set(shop, "_cardShopContainer", UI.Panel("Cards", root.transform).transform);
        shop.backButton = UI.Button(root.transform, "BackButton", "Back", shop, "OnClickBackButton");

        GameObject confirm = Popup(root.transform, "ConfirmPopup", "ShopConfirmBuy");
        // The icon is added to the confirm popup after Popup's Text label, so it draws over that
        // label.
        shop.popUpIcon = UI.Image(confirm.transform, "Icon");
        Kit.Set(shop, "_confirmPopUpAnimator", confirm.GetComponent<Animator>());
        Kit.Set(shop, "_yesButton", UI.Button(confirm.transform, "YesButton", "Yes", shop, "ConfirmBuy"));
        UI.Button(confirm.transform, "NoButton", "No", confirm.GetComponent<Animator>(), "SetTrigger", "Hide");

        GameObject info = Popup(root.transform, "InfoPopup", null);
        Kit.Set(shop, "_infoPopUpAnimator", info.GetComponent<Animator>());
        // As with options, this runs before the Ok button's label exists, so the popup's own Text
        // is the one found.
        Kit.Set(shop, "_infoPopupText", info.GetComponentInChildren<Text>(true));
        Kit.Set(shop, "_okButton", UI.Button(info.transform, "OkButton", "Ok", shop, "OnClickOk"));
    }

    /// <summary>
    /// A shop card: its button buys, and one of its state objects shows (buy, complete, free...).
    /// </summary>
    static GameObject ShopCardPrefab()
    {
        // The card is built under s_prefabRoot, not under a canvas.
        GameObject card = UI.Panel("ShopCard", s_prefabRoot.transform);
        Kit.Add<Button>(card);
        Kit.OnTrigger(Kit.Anim(card), "Click", 0.2f);
        ShopCard script = Kit.Add<ShopCard>(card);
        // A click on the card itself, which carries the Button, calls ShopCard.OnClickBuyButton.
        Kit.OnEvent(card, script, "OnClickBuyButton");

        Kit.Set(script, "_icon", UI.Image(card.transform, "Icon"));
        Kit.Set(script, "_SelectedBack", Kit.Hidden(UI.Panel("SelectedBack", card.transform)));
        // These two labels get a TranslationByKey with no key set here, unlike keyed UI.Label
        // calls. The card is given the components themselves.
        Kit.Set(script, "_titleTranslate", Kit.Add<TranslationByKey>(UI.Label(card.transform, "Title", string.Empty).gameObject));
        Kit.Set(script, "_DescriptionTranslate", Kit.Add<TranslationByKey>(UI.Label(card.transform, "Description", string.Empty).gameObject));
        Kit.Set(script, "_stockTxt", UI.Label(card.transform, "Stock", string.Empty));

        Transform gages = UI.Panel("Gages", card.transform).transform;
        List<Image> gageList = new List<Image>();
        // There are four level gages, Gage0 to Gage3, kept in that order.
        for (int i = 0; i < 4; i++)
        {
            gageList.Add(UI.Image(gages, "Gage" + i));
        }
        Kit.Set(script, "_lvlGages", gageList);

        // None of the seven state panels below goes through Kit.Hidden here. Which ones show is
        // left to ShopCard.
        GameObject available = UI.Panel("Buy", card.transform);
        Kit.Set(script, "_buttonAvailable", available);
        Kit.Set(script, "_priceTxt", UI.Label(available.transform, "Price", string.Empty));
        GameObject purchase = UI.Panel("Purchase", card.transform);
        Kit.Set(script, "_purchaseObj", purchase);
        Kit.Set(script, "_purchasePriceTxt", UI.Label(purchase.transform, "Price", string.Empty));
        GameObject hard = UI.Panel("HardCurrency", card.transform);
        Kit.Set(script, "_hardCurrencyObj", hard);
        Kit.Set(script, "_hardPriceTxt", UI.Label(hard.transform, "Price", string.Empty));
        GameObject free = UI.Panel("Free", card.transform);
        Kit.Set(script, "_freeObj", free);
        Kit.Set(script, "_earnCoinTxt", UI.Label(free.transform, "Earn", string.Empty));
        GameObject soon = UI.Panel("ComingSoon", card.transform);
        // Coming soon and Complete are fixed texts with no translation key.
        UI.Label(soon.transform, "Text", "Coming soon");
        Kit.Set(script, "_comingSoonObj", soon);
        GameObject complete = UI.Panel("Complete", card.transform);
        UI.Label(complete.transform, "Text", "Complete");
        Kit.Set(script, "_completeObj", complete);
        GameObject notConnected = UI.Panel("NotConnected", card.transform);
        UI.Label(notConnected.transform, "Text", string.Empty, "ShopNotConnected");
        Kit.Set(script, "_notConnectedObj", notConnected);
        return card;
    }

    // --- tutorial, touch marks and touch areas ----------------------------------------------------

    static void BuildTutorialCanvas()
    {
        // The tutorial canvas is inactive at order 50, above the menu and below the touch marks.
        s_tutorialCanvas = UI.RootCanvas("TutorialCanvas", 50, false);
        Animator animator = Kit.Anim(s_tutorialCanvas);
        // Phase0 and Phase1 both call UpgardePhase, passing 0 and 1 respectively.
        Kit.OnTriggerWithArgument(animator, "Phase0", 0.5f, 0.5f, "UpgardePhase", 0);
        Kit.OnTriggerWithArgument(animator, "Phase1", 0.5f, 0.5f, "UpgardePhase", 1);
        // TutoEnd lasts 1.5 s and fires TutorialFinished at its end.
        Kit.OnTrigger(animator, "TutoEnd", 1.5f, (1.5f, "TutorialFinished"));
        // TutorialAnimationEvent sits on the same object as this Animator.
        Kit.Add<TutorialAnimationEvent>(s_tutorialCanvas);
        s_tutorialJumpHighlight = Kit.Hidden(UI.Panel("JumpHighlight", s_tutorialCanvas.transform));
        UI.Label(s_tutorialJumpHighlight.transform, "Text", string.Empty, "TutorialJump");
        s_tutorialShootHighlight = Kit.Hidden(UI.Panel("ShootHighlight", s_tutorialCanvas.transform));
        UI.Label(s_tutorialShootHighlight.transform, "Text", string.Empty, "TutorialShoot");
    }

    static void BuildTouchFeedback()
    {
        // The touch marks are active at order 60, over the tutorial and under the pause canvas.
        GameObject root = UI.RootCanvas("TouchFeedback", 60);
        s_touchFeedback = Kit.Add<TouchFeedback>(root);
        // On in the scene; a run then switches it as the shoot helper option says.
        Kit.Set(s_touchFeedback, "_active", true);
        Animator animator = Kit.Anim(root);
        // The show bool gets a 0.2 s clip for each value.
        Kit.OnBool(animator, "show", true, 0.2f);
        Kit.OnBool(animator, "show", false, 0.2f);
        Kit.Set(s_touchFeedback, "_animator", animator);
        // This is the Canvas that RootCanvas added to this object.
        Kit.Set(s_touchFeedback, "_canvas", root.GetComponent<Canvas>());
        GameObject tri = UI.Panel("Tri", root.transform);
        Kit.Set(s_touchFeedback, "_triParent", tri.GetComponent<RectTransform>());
        // The dot is a child of Tri and the arrow a child of ArrowParent. Each pair is handed over
        // as parent and child RectTransforms.
        Kit.Set(s_touchFeedback, "_dot", UI.Image(tri.transform, "Dot").rectTransform);
        GameObject arrowParent = UI.Panel("ArrowParent", root.transform);
        Kit.Set(s_touchFeedback, "_arrowParent", arrowParent.GetComponent<RectTransform>());
        Kit.Set(s_touchFeedback, "_arrow", UI.Image(arrowParent.transform, "Arrow").rectTransform);
        Image jumpDot = UI.Image(root.transform, "JumpDot");
        // The jump dot has its own Animator with a 0.3 s Show trigger.
        Kit.OnTrigger(Kit.Anim(jumpDot.gameObject), "Show", 0.3f);
        Kit.Set(s_touchFeedback, "_dotJump", jumpDot.rectTransform);
    }

    /// <summary>
    /// The touch areas: the shot area on the left of the screen, the tap (jump) area on the right.
    /// They are switched on when a run starts.
    /// </summary>
    static void BuildInput()
    {
        // The input canvas is active at order 1, behind every canvas except options and shop.
        GameObject root = UI.RootCanvas("InputCanvas", 1);
        InputManager input = Kit.Add<InputManager>(root);
        Kit.Set(input, "m_dontDestroyOnLoad", false);
        // The touch areas are children of MobileInputs, which goes through Kit.Hidden.
        GameObject areas = Kit.Hidden(UI.Panel("MobileInputs", root.transform));
        MobileInputs mobile = Kit.Add<MobileInputs>(areas);
        ShotArea shot = Kit.Add<ShotArea>(UI.Panel("ShotArea", areas.transform));
        TapArea tap = Kit.Add<TapArea>(UI.Panel("TapArea", areas.transform));
        // The input manager reaches the areas only through MobileInputs, which holds both.
        Kit.Set(mobile, "_shotArea", shot);
        Kit.Set(mobile, "_tapArea", tap);
        Kit.Set(input, "_mobileInputs", mobile);
    }
}

/// <summary>
/// UI objects of the scene: canvases, panels, texts, images, buttons and toggles.
/// </summary>
public static class UI
{
    /// <summary>
    /// A canvas at the root of the scene, scaled for the reference resolution.
    /// </summary>
    public static GameObject RootCanvas(string name, int sortingOrder, bool active = true)
    {
        // Kit.Root takes the active flag, so callers passing false get their canvas inactive from
        // the start.
        GameObject go = Kit.Root(name, active);
        // Adding a RectTransform turns the object's Transform into one, which a Canvas needs.
        go.AddComponent<RectTransform>();
        Canvas canvas = go.AddComponent<Canvas>();
        canvas.sortingOrder = sortingOrder;
        // Every root canvas scales against GameScene.ScreenWidth by GameScene.ScreenHeight.
        go.AddComponent<CanvasScaler>().referenceResolution = new Vector2(GameScene.ScreenWidth, GameScene.ScreenHeight);
        return go;
    }

    /// <summary>
    /// Canvas nests a canvas under a parent panel, with its own sorting order.
    /// </summary>
    public static GameObject Canvas(string name, Transform parent, int sortingOrder)
    {
        GameObject go = Panel(name, parent);
        go.AddComponent<Canvas>().sortingOrder = sortingOrder;
        return go;
    }

    public static GameObject Panel(string name, Transform parent)
    {
        GameObject go = new GameObject(name);
        go.AddComponent<RectTransform>();
        // With false, the new object keeps its local position, rotation and scale instead of being
        // adjusted to keep a world position. A null parent leaves it at the scene root.
        go.transform.SetParent(parent, false);
        return go;
    }

    /// <summary>
    /// A text; with a key, its content comes from the language files (TranslationByKey).
    /// </summary>
    public static Text Label(Transform parent, string name, string text, string key = null)
    {
        // For example, Label(t, "Title", string.Empty, "TouchToStart") makes an empty Text and
        // adds a TranslationByKey with the key TouchToStart. A null key adds no TranslationByKey.
        Text label = Panel(name, parent).AddComponent<Text>();
        label.text = text;
        if (key != null)
        {
            Kit.Add<TranslationByKey>(label.gameObject).key = key;
        }
        return label;
    }

    public static Image Image(Transform parent, string name)
    {
        Image image = Panel(name, parent).AddComponent<Image>();
        // The sprite is named after the object, so every image gets Kit.Blank of its own name.
        image.sprite = Kit.Blank(name);
        return image;
    }

    /// <summary>
    /// A button with a label; with a target, a click calls that method (as a scene's onClick does).
    /// </summary>
    public static Button Button(Transform parent, string name, string labelKey, Component target = null, string method = null, object argument = null)
    {
        GameObject go = Panel(name, parent);
        // The Image goes on the button's own object and the label is a child named Label.
        go.AddComponent<Image>().sprite = Kit.Blank(name);
        Button button = go.AddComponent<Button>();
        if (labelKey != null)
        {
            Label(go.transform, "Label", string.Empty, labelKey);
        }
        // With a null target, no click call is wired, even if a method is given. The argument is
        // passed on as given, as with SetTrigger and "Hide".
        if (target != null)
        {
            Kit.OnEvent(go, target, method, argument);
        }
        return button;
    }

    /// <summary>
    /// A toggle with a label; a change calls that method (as a scene's onValueChanged does).
    /// </summary>
    public static Toggle Toggle(Transform parent, string name, string labelKey, Component target = null, string method = null)
    {
        GameObject go = Panel(name, parent);
        go.AddComponent<Image>().sprite = Kit.Blank(name);
        Toggle toggle = go.AddComponent<Toggle>();
        // On, as Unity makes a new toggle.
        toggle.isOn = true;
        if (labelKey != null)
        {
            Label(go.transform, "Label", string.Empty, labelKey);
        }
        // The listener is wired only after isOn is set. Setting isOn raises onValueChanged, so
        // wiring first would call the target method while the scene is still being built. No
        // argument is passed here.
        if (target != null)
        {
            Kit.OnEvent(go, target, method);
        }
        return toggle;
    }
}
