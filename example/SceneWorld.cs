// The game side of the scene: services, pools, cameras, the world with its brick spawners, the
// heroes and the GameManager object.
using System.Collections.Generic;
using Spine.Unity;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Types = PoolableObject.Types;
using Anim = Kit.SpineAnim;

public static partial class GameScene
{
    // Scene objects the other parts of the scene refer to.
    static GameObject s_mainCamera;
    static Camera s_menuCamera;
    static WorldStateController s_world;
    static NoFallGround s_noFallGround;
    static TutorialBrickSpawner s_tutorialSpawner;
    static List<TutorialElementMoveAndQuickRespawn> s_tutorialElements;
    static ParallaxController s_parallax;
    static LoopLayerManager s_music;
    static Transform s_trajectoryContainer;
    static GameObject s_arrowContainer;
    static CharacterSelect s_characterSelect;
    static AudioMixer s_mixer;

    static void BuildServices()
    {
        Kit.Add<AchievementManager>(Kit.Root("AchievementManager"));
        Kit.Add<EventSystem>(Kit.Root("EventSystem"));
        Kit.Add<ChangeLanguageManager>(Kit.Root("ChangeLanguageManager"));
        if (s_mixer == null)
        {
            s_mixer = new AudioMixer("MasterMixer");
        }
    }

    // --- pools ----------------------------------------------------------------------------------

    static void BuildPools()
    {
        GameObject root = Kit.Root("PoolManager");

        List<Types> bricks = new List<Types>();
        foreach (BrickSpec spec in BrickTable)
        {
            bricks.Add(spec.type);
        }
        Pool<BrickPool>(root, 2, bricks.ToArray());
        Pool<BrickTutorialPool>(root, 3, Types.Brick_Tutorial_00);

        List<Types> elements = new List<Types>();
        foreach (var row in EnemyTable)
        {
            elements.Add(row.type);
        }
        elements.AddRange(new[] { Types.Hazard_GroundSpikes_Small, Types.Hazard_GroundSpikes_Big, Types.Hazard_SpikeBall,
            Types.PowerUp_BulletTime, Types.PowerUp_TNT, Types.PowerUp_MultipleShot, Types.PowerUp_Guide, Types.Coin });
        Pool<SpawnableElementsPool>(root, 3, elements.ToArray());

        Pool<VikingPool>(root, 0);
        Pool<FxPool>(root, 3, Types.Fx_DeathEffect_1, Types.Fx_DeathEffect_flying, Types.Fx_DeathEffect_big, Types.Fx_Explosion,
            Types.FX_Hammer_wave, Types.FX_GetPowerUp, Types.Fx_landingSnow);
        Pool<ProjectilePool>(root, 6, Types.Archer_Arrow, Types.Crossbow_arrow, Types.Hammer_arrow, Types.OldMan_arrow, Types.Enemy_Spiter_Projectile);
        Pool<ScoringFeedbackPool>(root, 3, Types.UI_pointsFeedback, Types.GroupKill_Feedback, Types.ScoringBonusPointsFeedback);
        Pool<AudioPool>(root, 2, SoundTypes());

        Kit.Add<PoolManager>(root);
    }

    static void Pool<T>(GameObject root, int buffer, params Types[] types) where T : AbstractObjectPool
    {
        T pool = Kit.Add<T>(root);
        pool.objectPrefabs = Prefabs(types);
        int[] amounts = new int[types.Length];
        for (int i = 0; i < amounts.Length; i++)
        {
            amounts[i] = buffer;
        }
        pool.amountToBuffer = amounts;
    }

    // --- cameras ----------------------------------------------------------------------------------

    static void BuildCameras()
    {
        // The gameplay camera: it follows the hero, turns dark in dark zones and carries the limits
        // past which arrows are lost. GameManager finds it by its name.
        s_mainCamera = Kit.Root("MainCamera");
        s_mainCamera.tag = "MainCamera";
        s_mainCamera.transform.position = new Vector3(HeroX + 6f, GroundY + 2.2f, -10f);
        Camera camera = s_mainCamera.AddComponent<Camera>();
        camera.orthographic = true;
        camera.orthographicSize = 5.4f;
        Kit.Add<CameraFollowPlayer>(s_mainCamera);
        Animator effect = Kit.Anim(s_mainCamera);
        Kit.OnTrigger(effect, "DarkEffect", 0.5f);
        Kit.OnTrigger(effect, "Idle", 0.5f);
        Kit.Add<CameraEffect>(s_mainCamera);

        OffScreenLimitManager limits = Kit.Add<OffScreenLimitManager>(s_mainCamera);
        Kit.Set(limits, "_mainCamera", camera);
        Kit.Set(limits, "_topLimit", Limit("TopLimit", 60f, 1f));
        Kit.Set(limits, "_bottomLimit", Limit("BottomLimit", 60f, 1f));
        Kit.Set(limits, "_backLimit", Limit("BackLimit", 1f, 40f));
        Kit.Set(limits, "_farLimit", Limit("FarLimit", 1f, 40f));

        // The menu's own camera (also tagged MainCamera: it is Camera.main while the menu shows).
        GameObject menuCamera = Kit.Root("MenuCamera");
        menuCamera.tag = "MainCamera";
        menuCamera.transform.position = new Vector3(HeroX + 2f, GroundY + 2.2f, -10f);
        s_menuCamera = menuCamera.AddComponent<Camera>();
        s_menuCamera.orthographicSize = 5.4f;
    }

    static Transform Limit(string name, float w, float h)
    {
        GameObject limit = Kit.Obj(name, s_mainCamera);
        limit.layer = Layer("OffLimit");
        Kit.Box(limit, w, h, 0f, 0f, false);
        return limit.transform;
    }

    // --- the world ------------------------------------------------------------------------------

    static void BuildWorld()
    {
        GameObject root = Kit.Root("World");
        s_world = Kit.Add<WorldStateController>(root);
        Kit.Sound(root, "WorldSounds", 1f);

        Spawner<WorldBrickSpawner>(root, "WorldBrickSpawner");
        s_tutorialSpawner = Spawner<TutorialBrickSpawner>(root, "TutorialBrickSpawner");

        // Falling below the screen kills. Its (kinematic) body lets it meet the enemies' bodies,
        // which have none.
        GameObject bottom = Kit.Obj("BottomDeathTrigger", root, HeroX, -7f);
        Kit.Box(bottom, 200f, 2f);
        Kit.Body(bottom);
        Kit.Add<BottomDeathTrigger>(bottom);

        // The floor over the pits for a while after a revive: its animation switches its collider.
        GameObject floor = Kit.Obj("NoFallGround", root, HeroX, 0f);
        floor.tag = "NoFallGround";
        floor.layer = Layer("Ground");
        BoxCollider2D floorBox = Kit.Box(floor, 16f, 1f, 0f, GroundY - 0.5f, false);
        floorBox.enabled = false;
        Kit.Add<ColliderSortingLayer>(floor).sortingLayer = ColliderSortingLayer.layerName.Grounds;
        Kit.Sprite(floor, 16f, 0.2f).enabled = false;
        Animator floorAnimator = Kit.Anim(floor);
        Kit.OnBool(floorAnimator, "active", true, 0.3f, (0f, "SwitchOn"));
        Kit.OnBool(floorAnimator, "active", false, 0.3f, (0.3f, "SwitchOff"));
        Kit.Add<AnimatedSwitch>(floor).colliders.Add(floorBox);
        s_noFallGround = Kit.Add<NoFallGround>(floor);
        Kit.Set(s_noFallGround, "groundLayer", Kit.Mask("Ground"));

        s_parallax = Kit.Add<ParallaxController>(Kit.Obj("Parallax", root));

        BuildTutorialElements(root);

        // The music: one looping layer per combo level; the first child plays in dark zones.
        GameObject music = Kit.Root("Music");
        Kit.Sound(Kit.Obj("DarkZoneLoop", music), "DarkZoneLoop", 8f, true).volume = 0f;
        for (int i = 0; i < 3; i++)
        {
            Kit.Sound(music, "MusicLayer" + i, 8f, true).volume = i == 0 ? 1f : 0f;
        }
        s_music = Kit.Add<LoopLayerManager>(music);
        s_music._ambiantMusic = Kit.Sound(Kit.Obj("Ambiance", music), "Ambiance", 8f, true);

        // Where flying arrows and the aim preview dots live, outside the moving hero.
        s_arrowContainer = Kit.Root("ArrowContainer");
        s_trajectoryContainer = Kit.Root("TrajectoryContainer").transform;
    }

    /// <summary>
    /// A brick spawner with its factories and its starting brick, under which the bricks scroll.
    /// </summary>
    static T Spawner<T>(GameObject world, string name) where T : WorldBrickSpawner
    {
        GameObject go = Kit.Obj(name, world);
        T spawner = Kit.Add<T>(go);
        WorldBrickPrefabFactory factory = Kit.Add<WorldBrickPrefabFactory>(go);
        Kit.Set(factory, "defaultBrick", Prefab(Types.Brick_1_Default));
        Kit.Set(factory, "emptyBrick", Prefab(Types.Brick_1_Empty));
        Kit.Add<SpawnableElementsFactory>(go);
        Kit.Add<SpawnableVikingsFactory>(go);
        Kit.Add<WorldBrickMove>(go);

        GameObject start = BuildBrick(BrickTable[0], go.transform);
        start.transform.localPosition = new Vector3(HeroX - 15f, 0f, 0f);
        spawner.currentWorldBricks = Kit.List(start);
        return spawner;
    }

    /// <summary>
    /// What the tutorial sends at the hero, over and over while it runs: spikes to jump, then a
    /// guard to shoot. They wait inactive until the tutorial starts.
    /// </summary>
    static void BuildTutorialElements(GameObject world)
    {
        GameObject holder = Kit.Obj("TutorialElements", world);
        s_tutorialElements = new List<TutorialElementMoveAndQuickRespawn>();

        GameObject spikes = TutorialElement(holder, Types.Hazard_GroundSpikes_Small, HeroX + 24f);
        GameObject guard = TutorialElement(holder, Types.Enemy_MediumGuard, HeroX + 50f);
        // Back at the far side, the guard stands up again (its object goes through a reset).
        TutorialElementMoveAndQuickRespawn guardMove = guard.GetComponent<TutorialElementMoveAndQuickRespawn>();
        guardMove.OnResetEvent.AddListener(() =>
        {
            guard.SetActive(false);
            guard.SetActive(true);
        });
    }

    static GameObject TutorialElement(GameObject holder, Types type, float x)
    {
        GameObject element = Object.Instantiate(Prefab(type).gameObject, holder.transform);
        element.name = "Tutorial" + type;
        element.transform.localPosition = new Vector3(x, GroundY, 0f);
        element.SetActive(false);
        s_tutorialElements.Add(Kit.Add<TutorialElementMoveAndQuickRespawn>(element));
        return element;
    }

    // --- heroes -----------------------------------------------------------------------------------

    /// <summary>
    /// The heroes in CharacterSelect order: name and arrow.
    /// </summary>
    static readonly (string name, Types arrow)[] HeroTable =
    {
        ("Nott", Types.Archer_Arrow),
        ("Crossbow", Types.Crossbow_arrow),
        ("Berserk", Types.Hammer_arrow),
        ("OldMan", Types.OldMan_arrow),
    };

    static void BuildHeroes()
    {
        GameObject root = Kit.Root("CharacterSelect");
        s_characterSelect = Kit.Add<CharacterSelect>(root);
        for (int i = 0; i < HeroTable.Length; i++)
        {
            BuildHero(root, i, HeroTable[i].name, HeroTable[i].arrow);
        }
    }

    static ArcherCharacterStateController BuildHero(GameObject parent, int index, string name, Types arrowType)
    {
        GameObject hero = Kit.Obj(name, parent, HeroX, GroundY + 0.2f);
        hero.layer = Layer("Character");
        Kit.Body(hero);

        // The two skeletons: legs and, on a bone of the hip, the upper body that aims.
        GameObject charset = Kit.Obj("Charset", hero);
        GameObject lower = Kit.Obj("BodyLower", charset);
        SkeletonAnimation lowerSkeleton = Kit.Skeleton(lower, HeroAnims());
        Kit.Sprite(lower, 0.8f, 1f).transform.localPosition = new Vector3(0f, 0.5f, 0f);
        GameObject hip = Kit.Obj("LowerHip", charset, 0f, 0.9f);
        Kit.Add<BoneFollower>(hip);
        GameObject upper = Kit.Obj("BodyUpper", hip);
        SkeletonAnimation upperSkeleton = Kit.Skeleton(upper, HeroAnims());
        Kit.Sprite(upper, 0.8f, 0.9f);
        Kit.Add<SkeletonUtility>(upper);

        // Ground checks at the feet, and one lower to know a landing is near.
        GameObject checkBack = Kit.Obj("GroundCheckBack", hero, -0.25f, 0f);
        GameObject checkFront = Kit.Obj("GroundCheckFront", hero, 0.25f, 0f);
        GameObject anticipated = Kit.Obj("AnticipatedGroundCheck", hero, 0f, -0.6f);

        // The hit box: what enemies, spikes, dark zones and the bottom of the world meet.
        GameObject body = Kit.Obj("Body", hero);
        body.layer = Layer("CharacterBodyForDamage");
        Kit.Box(body, 0.7f, 1.7f, 0f, 0.85f);
        Kit.Add<CharacterTakeDamage>(body);
        Kit.Add<CharacterEnterDarkZone>(body);

        GameObject bowPoint = Kit.Obj("BowPoint", hero, 0.4f, 1.3f);
        Kit.Add<OffsetSetByPosition>(bowPoint);

        GameObject combo = Kit.Obj("ComboEffect", hero);
        Animator comboAnimator = Kit.Anim(combo);
        Kit.OnTrigger(comboAnimator, "Change", 0.5f);

        GameObject deathParticles = Kit.Obj("DeathParticles", hero, 0f, 1f);
        ParticleSystem death = Kit.Particles(deathParticles, 0.6f);
        GameObject dash = Kit.Obj("DashSnow", hero);
        ParticleSystem dashSnow = Kit.Particles(dash, 0.3f);
        Kit.Particles(Kit.Obj("DashSnowBits", dash), 0.3f);

        // The parts, in the order the state machine reaches them.
        ArcherTrajectoryPrediction prediction = Kit.Add<ArcherTrajectoryPrediction>(hero);
        prediction.enabled = false;
        Kit.Set(prediction, "trajectoryPointPrefab", UIPrefab("TrajectoryPoint"));
        Kit.Set(prediction, "trajectoryPointContainerParent", s_trajectoryContainer);

        CharacterStayOnGround stayOnGround = Kit.Add<CharacterStayOnGround>(hero);
        Kit.Set(stayOnGround, "groundLayer", Kit.Mask("Ground"));
        stayOnGround.groundCheckList = new[] { checkBack.transform, checkFront.transform };
        CharacterAnticipateGroundContact anticipate = Kit.Add<CharacterAnticipateGroundContact>(hero);
        Kit.Set(anticipate, "groundLayer", Kit.Mask("Ground"));
        Kit.Set(anticipate, "anticipatedGroundCheck", anticipated.transform);
        Kit.Add<CharacterVerticalMove>(hero);
        Kit.Set(Kit.Add<CharacterWalking>(hero), "archerTrajectoryPredictionScript", prediction);

        ArcherDualAnimation dual = Kit.Add<ArcherDualAnimation>(hero);
        Kit.Set(dual, "spineLowerAnimation", lowerSkeleton);
        Kit.Set(dual, "spineUpperAnimation", upperSkeleton);
        Kit.Set(dual, "bodyUpper", upper);

        ArcherBowScript bow = Kit.Add<ArcherBowScript>(hero);
        Kit.Set(bow, "arrowType", arrowType);
        Kit.Set(bow, "_bodyUpperTransform", upper.transform);
        Kit.Set(bow, "arrowContainer", s_arrowContainer);
        Kit.Set(Kit.Add<ArcherBowStateController>(hero), "archerTrajectoryPredictionScript", prediction);

        CharacterOnDamage onDamage = Kit.Add<CharacterOnDamage>(hero);
        onDamage.DamageAnimationTime = 0.5f;
        Kit.Set(onDamage, "_renderObjects", Kit.List(charset));
        Kit.Set(onDamage, "_deathParticle", death);
        Kit.Add<CharacterReturnDamageToEnemy>(hero);
        Kit.Add<ComboEffectOnPlayer>(hero);

        ArcherCharacterStateController controller = Kit.Add<ArcherCharacterStateController>(hero);
        controller._dashSnowParticles = dashSnow;

        // The hero's stone on the selection screen, drawn in the world above the hero.
        GameObject canvas = UI.Canvas("Canvas", hero.transform, 0);
        canvas.transform.localPosition = new Vector3(0f, 3f, 0f);
        Animator canvasAnimator = Kit.Anim(canvas);
        foreach (string trigger in new[] { "Init", "Objective" })
        {
            Kit.OnTrigger(canvasAnimator, trigger, 0.5f);
        }

        GameObject stone = UI.Panel("Stone", canvas.transform);
        UI.Image(stone.transform, "StoneImage");
        Button stoneButton = Kit.Add<Button>(stone);
        Kit.Add<StoneButtonSelect>(stone);
        Text count = UI.Label(canvas.transform, "ObjectivesNeeded", string.Empty);
        // A locked hero's stone shows the objectives it needs (its animator's "locked" state).
        AnimatorStateShows lockedShows = Kit.Add<AnimatorStateShows>(canvas);
        lockedShows.animator = canvasAnimator;
        lockedShows.parameter = "locked";
        lockedShows.target = count.gameObject;
        Image cursor = UI.Image(canvas.transform, "Cursor");

        CharacterSelectable selectable = Kit.Add<CharacterSelectable>(hero);
        Kit.Set(selectable, "renderGameObjects", Kit.List(charset));
        Kit.Set(selectable, "scriptsGameObjects", Kit.List(body, bowPoint));
        Kit.Set(selectable, "characterControllerScript", controller);
        Kit.Set(selectable, "_canvasAnimator", canvasAnimator);
        Kit.Set(selectable, "_textObjCount", count);
        Kit.Set(selectable, "_cursor", cursor);
        selectable.vikingButton = stoneButton;
        return controller;
    }

    static Anim[] HeroAnims()
    {
        return new[]
        {
            new Anim("idle", 1f),
            new Anim("run", 0.6f),
            new Anim("jump", 1.2f),
            new Anim("aim", 0.3f),
            new Anim("fire", 0.3f),
        };
    }

    // --- GameManager ------------------------------------------------------------------------------

    static void BuildGameManager()
    {
        // The models come first on the object: they start before the GameManager, which may start
        // a run at once (after a restart) and so needs them ready.
        GameObject root = Kit.Root("GameManager");
        Kit.Add<ScoringModel>(root);
        Kit.Add<PowerUpsModel>(root);
        Kit.Add<PerformanceLevel>(root);

        HudColorManager hudColor = Kit.Add<HudColorManager>(root);
        Kit.Set(hudColor, "_trajContainer", s_trajectoryContainer);
        Kit.Set(hudColor, "_score", s_scoringView.scoreText);

        TutorialManager tutorial = Kit.Add<TutorialManager>(root);
        tutorial.touchFeedback = s_touchFeedback;
        Kit.Set(tutorial, "_canvasTuto", s_tutorialCanvas);
        Kit.Set(tutorial, "_tutorialBrickSpawner", s_tutorialSpawner);
        Kit.Set(tutorial, "_tutorialElements", s_tutorialElements);
        List<TutorialManager.TutorialPhase> phases = new List<TutorialManager.TutorialPhase>
        {
            new TutorialManager.TutorialPhase { canJump = true, canShoot = false, waitedAction = TutorialManager.TutorialAction.Jump, buttonHighlight = s_tutorialJumpHighlight },
            new TutorialManager.TutorialPhase { canJump = false, canShoot = true, waitedAction = TutorialManager.TutorialAction.Shoot, buttonHighlight = s_tutorialShootHighlight },
        };
        Kit.Set(tutorial, "_phases", phases);

        // The cheat keys (debug mode only).
        GameManagerCheatMode cheats = Kit.Add<GameManagerCheatMode>(root);
        cheats.StopWorldMove = KeyCode.W;
        cheats.DeltaTimeToZero = KeyCode.Z;
        cheats.PauseEditor = KeyCode.B;

        GameManager manager = Kit.Add<GameManager>(root);
        Kit.Set(manager, "m_dontDestroyOnLoad", false);
        Kit.Set(manager, "playTutoOnlyOnce", true);
        Kit.Set(manager, "masterMixer", s_mixer);
        Kit.Set(manager, "powerUpPanel", s_powerUpPanel);
        Kit.Set(manager, "noFallGround", s_noFallGround);
        Kit.Set(manager, "worldStateController", s_world);
        Kit.Set(manager, "parallaxController", s_parallax);
        Kit.Set(manager, "scoringViewManager", s_scoringView);
        Kit.Set(manager, "pauseHandler", s_pauseHandler);
        Kit.Set(manager, "pauseMenu", s_pauseMenu);
        Kit.Set(manager, "loopLayerManager", s_music);
        Kit.Set(manager, "characterSelect", s_characterSelect);
        Kit.Set(manager, "pauseCanvasGO", s_pauseCanvas);
        Kit.Set(manager, "powerUpCanvasGO", s_powerUpCanvas);
        Kit.Set(manager, "reviveCanvasGO", s_reviveCanvas);
        Kit.Set(manager, "objectiveCanvasGO", s_objectivesCanvas);
    }
}

/// <summary>
/// Stands in for an animation's curves that switch colliders, renderers and objects on or off:
/// the placeholder clips call SwitchOn and SwitchOff as animation events.
/// </summary>
public class AnimatedSwitch : MonoBehaviour
{
    public List<Behaviour> behaviours = new List<Behaviour>();
    public List<Collider2D> colliders = new List<Collider2D>();
    public List<GameObject> objects = new List<GameObject>();

    public void SwitchOn()
    {
        Switch(true);
    }

    public void SwitchOff()
    {
        Switch(false);
    }

    void Switch(bool on)
    {
        foreach (Behaviour b in behaviours)
        {
            b.enabled = on;
        }
        foreach (Collider2D c in colliders)
        {
            c.enabled = on;
        }
        foreach (GameObject o in objects)
        {
            o.SetActive(on);
        }
        SpriteRenderer sprite = GetComponent<SpriteRenderer>();
        if (sprite != null)
        {
            sprite.enabled = on;
        }
    }
}

/// <summary>
/// Stands in for animator states that keep an object shown: the object is shown while the
/// animator's bool parameter is true, or while one of the listed states plays.
/// </summary>
public class AnimatorStateShows : MonoBehaviour
{
    public Animator animator;
    public string parameter;
    public List<string> states = new List<string>();
    public GameObject target;

    void LateUpdate()
    {
        bool shown = string.IsNullOrEmpty(parameter) ? states.Contains(animator.currentStateName) : animator.GetBool(parameter);
        if (target.activeSelf != shown)
        {
            target.SetActive(shown);
        }
    }
}
