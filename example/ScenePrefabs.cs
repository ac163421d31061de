// The prefab assets of the scene: bricks, enemies, hazards, power-ups, coins, arrows, effects,
// sounds and UI feedback, as blank placeholders. Prefabs are templates kept out of the running scene
// (under an inactive root kept across loads); the pools Instantiate them.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Types = PoolableObject.Types;
using Anim = Kit.SpineAnim;

public static partial class GameScene
{
    static GameObject s_prefabRoot;
    static readonly Dictionary<Types, PoolableObject> s_prefabs = new Dictionary<Types, PoolableObject>();
    static readonly Dictionary<string, GameObject> s_uiPrefabs = new Dictionary<string, GameObject>();

    /// <summary>
    /// The prefab of a pooled type.
    /// </summary>
    public static PoolableObject Prefab(Types type)
    {
        return s_prefabs[type];
    }

    static GameObject UIPrefab(string name)
    {
        return s_uiPrefabs[name];
    }

    static PoolableObject[] Prefabs(params Types[] types)
    {
        PoolableObject[] result = new PoolableObject[types.Length];
        for (int i = 0; i < types.Length; i++)
        {
            result[i] = s_prefabs[types[i]];
        }
        return result;
    }

    static void BuildPrefabs()
    {
        if (s_prefabRoot != null)
        {
            return;
        }
        // Reached only when no root exists, so any entries left from a root that is gone are
        // dropped before the new templates fill both tables again.
        s_prefabs.Clear();
        s_uiPrefabs.Clear();
        s_prefabRoot = new GameObject("Prefabs");
        // The root is made inactive before any child is added, so no script on a template wakes or
        // runs as part of the scene while the prefabs are being laid out.
        s_prefabRoot.SetActive(false);
        // Kept across scene loads, which matches the guard above: a later load finds the root and
        // reuses the same templates instead of building a second set.
        Object.DontDestroyOnLoad(s_prefabRoot);

        // Projectiles before the enemies that spit them, elements before the bricks that spawn them.
        BuildProjectilePrefabs();
        BuildFxPrefabs();
        BuildSoundPrefabs();
        BuildUIPrefabs();
        // Built after the projectiles, because the spitter's setup reads
        // Prefab(Types.Enemy_Spiter_Projectile), and that lookup throws if the projectile is not
        // registered yet.
        BuildEnemyPrefabs();
        BuildHazardPrefabs();
        BuildPowerUpPrefabs();
        BuildBrickPrefabs();
    }

    /// <summary>
    /// Makes a template under the prefab root, tags its PoolableObject with the pool type, and
    /// registers it under that type. The object's name is passed separately, so "Coin" or
    /// "Fx_Explosion" can differ from the enum text. Registering a type twice keeps the later
    /// template.
    /// </summary>
    static GameObject PrefabObject(string name, Types type)
    {
        GameObject go = Kit.Obj(name, s_prefabRoot);
        PoolableObject poolable = Kit.Add<PoolableObject>(go);
        poolable.PrefabType = type;
        s_prefabs[type] = poolable;
        return go;
    }

    // --- enemies --------------------------------------------------------------------------------

    enum EnemyKind { Guard, Shield, Flying, Spitter, Crow }

    /// <summary>
    /// One row per enemy: kind, hit points, body size, height above its spawn point, points for
    /// body and head. The crow charges by moving its own root, so it is the root that sits up in the
    /// air (its spawn point is high), not its body.
    /// </summary>
    static readonly (Types type, EnemyKind kind, int hp, float w, float h, float y, int body, int head)[] EnemyTable =
    {
        (Types.Enemy_SmallGuard,         EnemyKind.Guard,   1, 0.8f, 1.4f, 0f,   10, 20),
        (Types.Enemy_MediumGuard,        EnemyKind.Guard,   1, 1.0f, 2.0f, 0f,   10, 25),
        (Types.Enemy_BigGuard,           EnemyKind.Guard,   3, 1.6f, 3.0f, 0f,   15, 30),
        (Types.Enemy_ShieldMedium,       EnemyKind.Shield,  2, 1.0f, 2.0f, 0f,   15, 30),
        (Types.Enemy_Flying_Bird,        EnemyKind.Flying,  1, 1.0f, 0.8f, 2.6f, 15, 30),
        (Types.Enemy_Spiter,             EnemyKind.Spitter, 1, 1.0f, 1.2f, 3.2f, 15, 30),
        (Types.Enemy_Slow_Charging_Crow, EnemyKind.Crow,    1, 1.0f, 0.8f, 0f,   10, 20),
    };

    static void BuildEnemyPrefabs()
    {
        foreach (var row in EnemyTable)
        {
            // Each row becomes one prefab; the rows do not depend on one another, only on the
            // projectiles built earlier.
            BuildEnemy(row.type, row.kind, row.hp, row.w, row.h, row.y, row.body, row.head);
        }
    }

    static GameObject BuildEnemy(Types type, EnemyKind kind, int hp, float w, float h, float y, int bodyPoints, int headPoints)
    {
        // The root is named after the enum value, so a clone's name shows its pool type.
        GameObject root = PrefabObject(type.ToString(), type);
        EnemyStateController controller;
        // The kind picks the state controller; guards, and any kind without a case, get the base
        // EnemyStateController.
        switch (kind)
        {
            case EnemyKind.Shield: controller = Kit.Add<ShieldMediumStateController>(root); break;
            case EnemyKind.Flying: controller = Kit.Add<FlyingBirdStateController>(root); break;
            case EnemyKind.Spitter: controller = Kit.Add<SpiterEnemyStateController>(root); break;
            case EnemyKind.Crow: controller = Kit.Add<StaticFlyingCrowStateController>(root); break;
            default: controller = Kit.Add<EnemyStateController>(root); break;
        }
        // Get rather than Add, so a component already on the root is reused instead of doubled.
        Kit.Get<EnemyOnDamage>(root);
        Kit.Get<HitPoints>(root).nbHitPoints = hp;
        Kit.Add<EnemyAttack>(root);

        // The skeleton: what Spine would play, with the events the scripts listen to.
        GameObject charset = Kit.Obj("Charset", root, 0f, y);
        // The attack's event: a weapon's hit, a spit; a bird or crow only flies at the hero.
        (float, string)[] attackEvents = new (float, string)[0];
        // The event times, 0.3 s, fall inside the 0.6 s attack clip. Flying birds and crows keep
        // the empty event list, because they attack by moving.
        if (kind == EnemyKind.Guard || kind == EnemyKind.Shield)
        {
            attackEvents = new[] { (0.3f, "Hit") };
        }
        else if (kind == EnemyKind.Spitter)
        {
            attackEvents = new[] { (0.3f, "Spit") };
        }
        // Kit.Skeleton makes the first entry, "idle", the looping animation played from the start,
        // so it must stay first.
        List<Anim> anims = new List<Anim>
        {
            new Anim("idle", 1f),
            new Anim("attack", 0.6f, attackEvents),
            new Anim("takeDamage", 0.3f),
            new Anim("death", 1f),
            new Anim("taunt", 0.8f),
        };
        // Only the shield enemy has clips for raising and lowering its guard and for idling in
        // each position.
        if (kind == EnemyKind.Shield)
        {
            anims.Add(new Anim("downToUp", 0.4f));
            anims.Add(new Anim("upToDown", 0.4f));
            anims.Add(new Anim("idle_up", 1f));
            anims.Add(new Anim("idle_down", 1f));
        }
        Kit.Skeleton(charset, anims.ToArray());
        // The mesh Spine draws; arrows read its height for the score label.
        Kit.Sprite(charset, w, h).sortingLayerName = "Enemies";
        if (kind == EnemyKind.Guard || kind == EnemyKind.Shield)
        {
            Kit.Add<EnemyTauntRandom>(charset);
        }

        // Weak points: the body and, on top, the head.
        GameObject body = Kit.Obj("Body", root, 0f, y);
        body.layer = Layer("EnemyBodyForDamage");
        // The body box is 0.75h tall with its centre at 0.375h, so it spans from the feet up to
        // 0.75h. For the medium guard (h = 2) it runs from 0 to 1.5.
        Kit.Box(body, w, h * 0.75f, 0f, h * 0.375f);
        EnemyWeakPointScore bodyScore = Kit.Get<EnemyWeakPointScore>(body);
        bodyScore.basePoints = bodyPoints;
        bodyScore.weakPointLabel = string.Empty;
        Kit.Add<EnemyBodyTakeDamage>(body);

        GameObject head = Kit.Obj("Head", root, 0f, y);
        head.layer = Layer("EnemyBodyForDamage");
        // The head box sits directly above the body box: 0.25h tall, centred at 0.875h, so it
        // spans 0.75h to h. For h = 2 that is 1.5 to 2, and together the two boxes cover the whole
        // height without overlapping.
        Kit.Box(head, w * 0.8f, h * 0.25f, 0f, h * 0.875f);
        EnemyWeakPointScore headScore = Kit.Get<EnemyWeakPointScore>(head);
        headScore.basePoints = headPoints;
        // Only the head's score component is marked as the head hit box; the body's keeps the
        // default.
        headScore.headHitBox = true;
        headScore.weakPointLabel = string.Empty;
        Kit.Add<EnemyBodyTakeDamage>(head);

        // Touching the body hurts the hero at once.
        GameObject touch = Kit.Obj("BodyCollision", root, 0f, y);
        touch.layer = Layer("EnemyWeapon");
        // The contact box is narrower than the body (0.8w) and reaches 0.9h, starting at the feet.
        Kit.Box(touch, w * 0.8f, h * 0.9f, 0f, h * 0.45f);
        Kit.Add<EnemyBodyCollision>(touch);

        switch (kind)
        {
            case EnemyKind.Guard:
            case EnemyKind.Shield:
                // The weapon reaches ahead of the enemy, towards the hero coming from the left.
                GameObject weapon = Kit.Obj("Weapon", root, 0f, y);
                weapon.layer = Layer("EnemyWeapon");
                // The weapon box is 1.6 wide with its centre at -w/2 - 0.8, so its right edge
                // meets the enemy's left side and it reaches 1.6 further left. With w = 1 it spans
                // -2.1 to -0.5; vertically it covers 0 to h.
                Kit.Box(weapon, 1.6f, h, -w * 0.5f - 0.8f, h * 0.5f);
                Kit.Add<EnemyWeaponCollision>(weapon);
                break;

            case EnemyKind.Flying:
                // Kit.Set writes the field by name and throws MissingFieldException if the script
                // has no such field, so renaming a field breaks this call.
                Kit.Set(Kit.Add<EnemyFlying>(root), "_speed", 2f);
                break;

            case EnemyKind.Spitter:
                EnemySpitting spitting = Kit.Add<EnemySpitting>(root);
                Kit.Set(spitting, "delayBetweenSpit", 1.5f);
                Kit.Set(spitting, "projectileLaunchXOffset", -0.6f);
                // The offset is measured from the root, not from the raised skeleton. With the
                // table's y = 3.2, the spit starts 1.6 above the root and 0.6 to its left.
                Kit.Set(spitting, "projectileLaunchYOffset", y - 1.6f);
                Kit.Set(spitting, "projectilePrefab", Prefab(Types.Enemy_Spiter_Projectile).gameObject);
                // The spitter notices the hero from 14 units away; the crow uses 10.
                Agro(root, 14f, y);
                break;

            case EnemyKind.Crow:
                EnemyCharging charging = Kit.Add<EnemyCharging>(root);
                // A negative speed moves the crow towards smaller x, the side the hero comes from.
                Kit.Set(charging, "speed", -1f);
                Kit.Set(charging, "smooth", 2f);
                Kit.Set(charging, "targetPositionOffsetY", 0.5f);
                Agro(root, 10f, y);
                // These fields are set on the crow's controller, and Kit.Set also searches the
                // base types, so a field declared in a base controller is found as well.
                Kit.Set(controller, "headWeakPointScoreScript", headScore);
                Kit.Set(controller, "bodyWeakPointScoreScript", bodyScore);
                Kit.Set(controller, "_staticBasePoints", bodyPoints);
                Kit.Set(controller, "_staticHeadPoints", headPoints);
                // A charging crow is worth double. From its row (body 10, head 20), a charge gives
                // 20 for the body and 40 for the head.
                Kit.Set(controller, "_chargingBasePoints", bodyPoints * 2);
                Kit.Set(controller, "_chargingHeadPoints", headPoints * 2);
                break;
        }
        return root;
    }

    /// <summary>
    /// The area ahead of an enemy where the hero draws its attention.
    /// </summary>
    static void Agro(GameObject enemy, float reach, float y)
    {
        // The area is a child of the root at the origin, not of the raised skeleton.
        GameObject agro = Kit.Obj("AgroArea", enemy, 0f, 0f);
        agro.layer = Layer("EnemyDetection");
        // The box is reach wide, centred at -reach/2, so it runs from -reach to 0, wholly on the
        // hero's side; vertically it spans -2 to 10. For the spitter (reach 14) that is x from -14
        // to 0.
        Kit.Box(agro, reach, 12f, -reach * 0.5f, 4f);
        Kit.Add<EnemyAgroDetectionArea>(agro);
    }

    // --- hazards and power-ups ------------------------------------------------------------------

    static void BuildHazardPrefabs()
    {
        Hazard(Types.Hazard_GroundSpikes_Small, 1.2f, 0.6f, 0f);
        Hazard(Types.Hazard_GroundSpikes_Big, 2.4f, 0.8f, 0f);
        // Only the spike ball is raised, 2.4 above the ground; the ground spikes sit at height 0.
        Hazard(Types.Hazard_SpikeBall, 1f, 1f, 2.4f);
    }

    static void Hazard(Types type, float w, float h, float y)
    {
        GameObject root = PrefabObject(type.ToString(), type);
        Kit.Add<HazardController>(root);
        GameObject spikes = Kit.Obj("Spikes", root, 0f, y);
        spikes.layer = Layer("HazardWeapon");
        // With the centre at h/2, the box's bottom edge sits on the spikes object's origin and the
        // box rises h above it.
        Kit.Box(spikes, w, h, 0f, h * 0.5f);
        Kit.Add<HazardWeaponCollision>(spikes);
        Kit.Sprite(spikes, w, h);
    }

    static void BuildPowerUpPrefabs()
    {
        // The four power-ups share one shape and differ only in their pool type: an icon 1.4 up
        // with a 0.5-radius trigger circle.
        foreach (Types type in new[] { Types.PowerUp_BulletTime, Types.PowerUp_TNT, Types.PowerUp_MultipleShot, Types.PowerUp_Guide })
        {
            GameObject root = PrefabObject(type.ToString(), type);
            Kit.Add<PowerUp>(root);
            GameObject icon = Kit.Obj("Icon", root, 0f, 1.4f);
            icon.layer = Layer("PowerUp");
            Kit.Circle(icon, 0.5f);
            Kit.Sprite(icon, 1f, 1f);
            Kit.Add<PowerUpCollision>(icon);
        }

        // The coins that fly from a killed enemy to the coin counter of the HUD.
        GameObject coin = PrefabObject("Coin", Types.Coin);
        Kit.Sprite(coin, 0.5f, 0.5f);
        coin.AddComponent<TrailRenderer>().time = 0.1f;
        Animator coinAnimator = Kit.Anim(coin);
        // Kit.OnBool names the clip "closeToHudOn". Setting closeToHud to true plays it for 0.2 s
        // and sends OnArrivedOnHudAnimationEvent at its end.
        Kit.OnBool(coinAnimator, "closeToHud", true, 0.2f, (0.2f, "OnArrivedOnHudAnimationEvent"));
        CoinItem coinItem = Kit.Add<CoinItem>(coin);
        // The pairs give the points (0, 1), (0.4, 0.2) and (1, 1.5), joined by straight segments.
        // The slope is -2 on the first segment and about 2.17 on the second, so the speed factor
        // dips to 0.2 and then climbs past its start.
        Kit.Set(coinItem, "_speedCurve", Kit.Curve(0f, 1f, 0.4f, 0.2f, 1f, 1.5f));
    }

    // --- bricks ---------------------------------------------------------------------------------

    /// <summary>
    /// What stands on a brick at a point: x from the brick's start, height above the ground, and
    /// the elements one of which is spawned there, picked at random.
    /// </summary>
    struct Spot
    {
        /// <summary>
        /// Both values are local to the brick: x is measured from the brick's start, and y is added
        /// to GroundY.
        /// </summary>
        public float x, y;
        public Types[] elements;
    }

    static Spot At(float x, params Types[] elements)
    {
        // At puts the element on the ground; its own prefab decides any further height, which is
        // why birds use Up(x, 0f) and still fly from the enemy table's y.
        return new Spot { x = x, y = 0f, elements = elements };
    }

    static Spot Up(float x, float y, params Types[] elements)
    {
        return new Spot { x = x, y = y, elements = elements };
    }

    /// <summary>
    /// A brick: its length, the gaps in its ground (start x, width), a platform (start, end,
    /// height; zero length for none), a dark zone (start, end; zero length for none) with its group
    /// kill bonus, and its spots.
    /// </summary>
    struct BrickSpec
    {
        public Types type;
        public int difficulty;
        public float length;
        /// <summary>
        /// May be left null; BuildBrick treats null gaps and null spots as empty.
        /// </summary>
        public (float x, float w)[] gaps;
        /// <summary>
        /// The default (0, 0, 0) means no platform, because a platform is built only when x1 &gt;
        /// x0. The same holds for darkZone.
        /// </summary>
        public (float x0, float x1, float y) platform;
        public (float x0, float x1) darkZone;
        /// <summary>
        /// Zero means the brick gets no EnemiesInBrickManager.
        /// </summary>
        public int bonus;
        public Spot[] spots;
    }

    /// <summary>
    /// Every element type named in a spot must already be registered when bricks are built, or
    /// Prefabs throws while the table is read. A repeated brick type would replace the earlier
    /// template.
    /// </summary>
    static readonly BrickSpec[] BrickTable =
    {
        new BrickSpec { type = Types.Brick_Start, difficulty = -1, length = 40f },
        new BrickSpec { type = Types.Brick_1_Empty, difficulty = -1, length = 20f },
        new BrickSpec { type = Types.Brick_1_Default, difficulty = -1, length = 20f,
            spots = new[] { At(14f, Types.Enemy_SmallGuard) } },
        new BrickSpec { type = Types.Brick_1_MediumGuard, difficulty = -1, length = 20f,
            spots = new[] { At(12f, Types.Enemy_MediumGuard, Types.Enemy_SmallGuard) } },
        new BrickSpec { type = Types.Brick_1_Jump_Small, difficulty = 0, length = 20f,
            gaps = new[] { (9f, 3f) } },
        new BrickSpec { type = Types.Brick_2_Enemy_SmallGuard, difficulty = 0, length = 24f,
            spots = new[] { At(10f, Types.Enemy_SmallGuard), At(18f, Types.Enemy_SmallGuard, Types.Enemy_MediumGuard) } },
        new BrickSpec { type = Types.Brick_2_SmallGuardFlyingBird_Slow, difficulty = 0, length = 24f,
            spots = new[] { At(12f, Types.Enemy_SmallGuard), Up(18f, 0f, Types.Enemy_Flying_Bird), At(6f, Types.PowerUp_BulletTime) } },
        new BrickSpec { type = Types.Brick_1_Hazard_GroundSpikes_Small, difficulty = 1, length = 20f,
            spots = new[] { At(10f, Types.Hazard_GroundSpikes_Small) } },
        new BrickSpec { type = Types.Brick_2_FlyingBird_GroupKill, difficulty = 1, length = 30f, darkZone = (4f, 26f), bonus = 50,
            spots = new[] { Up(12f, 0f, Types.Enemy_Flying_Bird), Up(20f, 0f, Types.Enemy_Flying_Bird), At(24f, Types.Enemy_SmallGuard) } },
        new BrickSpec { type = Types.Brick_2_FlyingBird_Tnt, difficulty = 1, length = 24f,
            spots = new[] { Up(16f, 0f, Types.Enemy_Flying_Bird), At(6f, Types.PowerUp_TNT) } },
        new BrickSpec { type = Types.Brick_4_Platforms, difficulty = 1, length = 26f, platform = (8f, 18f, 2.5f),
            spots = new[] { Up(13f, 2.5f, Types.Enemy_SmallGuard), At(20f, Types.Enemy_MediumGuard), At(4f, Types.PowerUp_MultipleShot) } },
        new BrickSpec { type = Types.Brick_1_Enemy_ShieldMedium_0, difficulty = 2, length = 20f,
            spots = new[] { At(13f, Types.Enemy_ShieldMedium) } },
        new BrickSpec { type = Types.Brick_2_Enemy_Spiter, difficulty = 2, length = 24f,
            spots = new[] { At(16f, Types.Enemy_Spiter), At(8f, Types.Hazard_GroundSpikes_Small) } },
        new BrickSpec { type = Types.Brick_3_Fall_ChargingCrow, difficulty = 2, length = 24f, gaps = new[] { (14f, 3.5f) },
            spots = new[] { Up(20f, 3.5f, Types.Enemy_Slow_Charging_Crow) } },
        new BrickSpec { type = Types.Brick_3_BigGuard_Guide, difficulty = 3, length = 24f,
            spots = new[] { At(16f, Types.Enemy_BigGuard), At(5f, Types.PowerUp_Guide) } },
        new BrickSpec { type = Types.Brick_3_Hazard_GroundSpikes_SpikeBall, difficulty = 3, length = 26f,
            spots = new[] { At(8f, Types.Hazard_GroundSpikes_Big), At(18f, Types.Hazard_SpikeBall), At(23f, Types.Enemy_MediumGuard) } },
    };

    static void BuildBrickPrefabs()
    {
        foreach (BrickSpec spec in BrickTable)
        {
            // BuildBrick adds the PoolableObject but does not register it, so each brick is
            // registered here under its type.
            GameObject brick = BuildBrick(spec, s_prefabRoot.transform);
            s_prefabs[spec.type] = brick.GetComponent<PoolableObject>();
        }
        // The starting brick is placed in the scene, not picked by the factory.
        s_prefabs[Types.Brick_Start].GetComponent<WorldBrickDefinition>().CanBeInstantiated = false;

        // The tutorial brick is not in BrickTable, so it is built and registered on its own.
        GameObject tutorial = BuildBrick(new BrickSpec { type = Types.Brick_Tutorial_00, difficulty = -1, length = 20f }, s_prefabRoot.transform);
        s_prefabs[Types.Brick_Tutorial_00] = tutorial.GetComponent<PoolableObject>();
    }

    /// <summary>
    /// A brick of the world: its edge collider gives its two ends (all bricks start and end at the
    /// ground's height), ground boxes carry the hero, and spawn points say what stands on it.
    /// </summary>
    static GameObject BuildBrick(BrickSpec spec, Transform parent)
    {
        // Plain Kit.Obj rather than PrefabObject, because BuildBrick takes its parent as an
        // argument.
        GameObject root = Kit.Obj(spec.type.ToString(), parent);
        root.tag = "Brick";
        Kit.Add<PoolableObject>(root).PrefabType = spec.type;
        WorldBrickDefinition definition = Kit.Add<WorldBrickDefinition>(root);
        definition.Difficulty = spec.difficulty;
        // The same setting is given to every brick built here.
        definition.CanFollowItself = false;
        // The edge runs from x = 0 to the brick's length at GroundY, so its two points give the
        // brick's ends.
        Kit.Edge(root, new Vector2(0f, GroundY), new Vector2(spec.length, GroundY)).isTrigger = true;
        Kit.Add<BrickSizeCalculator>(root);
        Kit.Add<ProjectilesInBrickManager>(root);
        // Only a group kill brick counts its enemies down to its bonus.
        if (spec.bonus > 0)
        {
            Kit.Add<EnemiesInBrickManager>(root).BonusPoints = spec.bonus;
        }

        // The ground, cut by the gaps.
        float x = 0f;
        int part = 0;
        // Each gap closes the current ground part at gap.x, and the next part starts at gap.x +
        // gap.w. Gaps need increasing x and no overlap, or a part's width x1 - x0 turns negative.
        foreach (var gap in spec.gaps ?? new (float, float)[0])
        {
            Ground(root, "Ground" + part++, x, gap.x, GroundY, ColliderSortingLayer.layerName.Grounds);
            x = gap.x + gap.w;
        }
        // The last part runs from the end of the final gap to the brick's end. For
        // Brick_3_Fall_ChargingCrow (length 24, gap (14, 3.5)), the parts are 0 to 14 and 17.5 to
        // 24.
        Ground(root, "Ground" + part, x, spec.length, GroundY, ColliderSortingLayer.layerName.Grounds);
        if (spec.platform.x1 > spec.platform.x0)
        {
            // The platform's top is GroundY + y. Brick_4_Platforms puts it at 2.5 from x 8 to 18,
            // and its Up(13f, 2.5f) guard stands on it.
            Ground(root, "Platform", spec.platform.x0, spec.platform.x1, GroundY + spec.platform.y, ColliderSortingLayer.layerName.Platform01);
        }

        if (spec.darkZone.x1 > spec.darkZone.x0)
        {
            // Each edge is tagged with its own name, ZoneIn at the zone's start and ZoneOut at its
            // end.
            DarkZoneEdge(root, "ZoneIn", spec.darkZone.x0);
            DarkZoneEdge(root, "ZoneOut", spec.darkZone.x1);
        }

        GameObject container = Kit.Obj("SpawnableElementsContainer", root);
        GameObject points = Kit.Obj("Points", container);
        // Elements is left empty in the template.
        Kit.Obj("Elements", container);
        int n = 0;
        foreach (Spot spot in spec.spots ?? new Spot[0])
        {
            // Points and its container both sit at the brick's origin, so each spawn point's
            // position is in brick space: (spot.x, GroundY + spot.y).
            GameObject point = Kit.Obj("Point" + n++, points, spot.x, GroundY + spot.y);
            // Prefabs keeps the spot's order, and any duplicates, in the choice list.
            Kit.Add<WorldBrickSpawnElementParameters>(point).SpawnableElementPrefabs = Prefabs(spot.elements);
        }
        return root;
    }

    static void Ground(GameObject brick, string name, float x0, float x1, float top, ColliderSortingLayer.layerName sorting)
    {
        // The object sits at x0. The box is x1 - x0 wide and centred at half that width, so it
        // covers x0 to x1 of the brick. For the part from 0 to 14 that is width 14 and centre 7.
        GameObject ground = Kit.Obj(name, brick, x0, 0f);
        ground.layer = Layer("Ground");
        // The box is 1 tall and centred at top - 0.5, so its upper face is exactly at top. It is
        // not a trigger, so it is solid ground.
        Kit.Box(ground, x1 - x0, 1f, (x1 - x0) * 0.5f, top - 0.5f, false);
        Kit.Add<ColliderSortingLayer>(ground).sortingLayer = sorting;
    }

    static void DarkZoneEdge(GameObject brick, string tag, float x)
    {
        GameObject edge = Kit.Obj(tag, brick, x, 0f);
        edge.tag = tag;
        edge.layer = Layer("DarkZone");
        // A strip 0.5 wide and 20 tall, centred at y 5, so it spans -5 to 15 from the brick's
        // origin.
        Kit.Box(edge, 0.5f, 20f, 0f, 5f);
    }

    // --- arrows and enemy projectiles -------------------------------------------------------------

    static void BuildProjectilePrefabs()
    {
        Arrow(Types.Archer_Arrow);
        Arrow(Types.Crossbow_arrow);
        Arrow(Types.Hammer_arrow);
        // The four arrow types share one build and differ only in name and pool type.
        Arrow(Types.OldMan_arrow);

        GameObject spit = PrefabObject("Enemy_Spiter_Projectile", Types.Enemy_Spiter_Projectile);
        Kit.Add<EnemySpiterProjectileCustomPhysic>(spit).AppliedHorizontalSpeed = 1.5f;
        // The Explode trigger plays a 0.3 s clip and sends OnExplosionFinish at its end.
        Kit.OnTrigger(Kit.Anim(spit), "Explode", 0.3f, (0.3f, "OnExplosionFinish"));
        Kit.Add<EnemySpiterProjectileWeaponController>(spit);
        Kit.Sprite(Kit.Obj("Sprite", spit), 0.6f, 0.6f);
        GameObject hit = Kit.Obj("HitBox", spit);
        hit.layer = Layer("EnemyProjectile");
        Kit.Circle(hit, 0.3f);
        Kit.Add<EnemyProjectile>(hit);
    }

    /// <summary>
    /// An arrow: it moves itself (custom physic through its kinematic body), its detector child
    /// reports what it hits, and its fade animation returns it to the pool.
    /// </summary>
    static void Arrow(Types type)
    {
        GameObject arrow = PrefabObject(type.ToString(), type);
        Kit.Body(arrow);
        TrailRenderer trail = arrow.AddComponent<TrailRenderer>();
        trail.time = 0.4f;
        // The clip is named "hiddenOn". Setting hidden to true plays it for 0.3 s and sends
        // EndOfFadeAnimationEvent when it finishes.
        Kit.OnBool(Kit.Anim(arrow), "hidden", true, 0.3f, (0.3f, "EndOfFadeAnimationEvent"));
        Kit.Add<ArcherArrowCustomPhysic>(arrow);
        Kit.Sprite(Kit.Obj("Sprite", arrow), 1f, 0.15f);
        GameObject detector = Kit.Obj("Detector", arrow);
        detector.layer = Layer("VikingProjectile");
        // The box is 0.3 wide and its centre is 0.35 ahead, so its front edge is at 0.5, the end
        // of the 1-long arrow sprite centred on the root.
        Kit.Box(detector, 0.3f, 0.3f, 0.35f, 0f);
        Kit.Add<ArrowCollisionDetector>(detector);
        Kit.Add<ArrowWeaponController>(arrow);
    }

    // --- effects and sounds -----------------------------------------------------------------------

    static void BuildFxPrefabs()
    {
        foreach (Types type in new[] { Types.Fx_DeathEffect_1, Types.Fx_DeathEffect_flying, Types.Fx_DeathEffect_big })
        {
            GameObject fx = PrefabObject(type.ToString(), type);
            // Unlike the two particle effects built further down, these do not play on awake.
            Kit.Particles(fx, 0.5f);
            Kit.Add<DeathEffectListener>(fx);
        }

        GameObject explosion = PrefabObject("Fx_Explosion", Types.Fx_Explosion);
        Animator explosionAnimator = Kit.Anim(explosion);
        explosionAnimator.AddClip("Explode", 0.5f, (0.5f, "OnAnimationDone"));
        // The default clip is set alongside the clip, so the effect plays Explode without a
        // trigger and gets OnAnimationDone after 0.5 s.
        explosionAnimator.SetDefaultClip("Explode");
        Kit.Add<ExplosionFx>(explosion);

        GameObject wave = PrefabObject("FX_Hammer_wave", Types.FX_Hammer_wave);
        Animator waveAnimator = Kit.Anim(wave);
        waveAnimator.AddClip("Wave", 0.5f, (0.5f, "OnAnimationDone"));
        waveAnimator.SetDefaultClip("Wave");
        Kit.Add<ShockWaveFx>(wave);

        GameObject getPowerUp = PrefabObject("FX_GetPowerUp", Types.FX_GetPowerUp);
        Kit.Particles(getPowerUp, 0.5f, true);
        // These particles play on awake for 0.5 s, and the object is handed to the effects pool
        // after the 1 s timer, once they have finished.
        AutoPool(getPowerUp, 1f, AutoPoolObject.PoolType.FxPool);

        GameObject snow = PrefabObject("Fx_landingSnow", Types.Fx_landingSnow);
        Kit.Particles(snow, 0.5f, true);
        Kit.Add<SnowLandingFx>(snow);
        AutoPool(snow, 1f, AutoPoolObject.PoolType.FxPool);
    }

    /// <summary>
    /// Both fields are set by name, so renaming either one makes Kit.Set throw.
    /// </summary>
    static void AutoPool(GameObject go, float timer, AutoPoolObject.PoolType pool)
    {
        AutoPoolObject auto = Kit.Add<AutoPoolObject>(go);
        Kit.Set(auto, "_timer", timer);
        Kit.Set(auto, "_poolType", pool);
    }

    /// <summary>
    /// Each length is the duration of that sound's silent placeholder clip.
    /// </summary>
    static readonly (Types type, float length)[] SoundTable =
    {
        (Types.SFX_playerDeath, 1f), (Types.SFX_groupKill_Success, 1f), (Types.SFX_groupKill_Fail, 1f),
        (Types.SFX_bulletTime_Intro, 1f), (Types.SFX_bulletTime_Outro, 1f), (Types.SFX_bonus_get, 0.5f),
        (Types.SFX_shot_classic, 0.4f), (Types.SFX_shot_reverse, 0.4f), (Types.SFX_shot_long, 0.4f),
        (Types.SFX_shot_head, 0.4f), (Types.SFX_shot_close, 0.4f), (Types.SFX_arrowLaunch, 0.3f),
        (Types.SFX_arrowLaunch_flame, 0.3f), (Types.SFX_arrowImpact_snow, 0.3f), (Types.SFX_arrowImpact_fail, 0.3f),
        (Types.SFX_arrowImpact_boom, 0.6f), (Types.SFX_jump, 0.3f), (Types.SFX_landing_jump, 0.3f),
        (Types.SFX_bend_bow, 0.3f), (Types.SFX_DeathEffect, 0.5f),
    };

    static void BuildSoundPrefabs()
    {
        foreach (var row in SoundTable)
        {
            GameObject sound = PrefabObject(row.type.ToString(), row.type);
            // The clip takes the type's name, so every sound clip has a distinct name.
            Kit.Sound(sound, row.type.ToString(), row.length);
            Kit.Add<SfxLauncher>(sound);
            // Only the two launch sounds get followObject.
            if (row.type == Types.SFX_arrowLaunch || row.type == Types.SFX_arrowLaunch_flame)
            {
                Kit.Add<followObject>(sound);
            }
        }
    }

    static Types[] SoundTypes()
    {
        // The types come back in the same order as SoundTable.
        Types[] types = new Types[SoundTable.Length];
        for (int i = 0; i < types.Length; i++)
        {
            types[i] = SoundTable[i].type;
        }
        return types;
    }

    // --- UI prefabs -------------------------------------------------------------------------------

    static void BuildUIPrefabs()
    {
        // The score label that rises from a hit enemy (it destroys itself after 4 s).
        GameObject points = UI.Panel("PointsFeedback", s_prefabRoot.transform);
        // UI panels are not made through PrefabObject, so their PoolableObject is added and
        // registered by hand.
        Kit.Add<PoolableObject>(points).PrefabType = Types.UI_pointsFeedback;
        s_prefabs[Types.UI_pointsFeedback] = points.GetComponent<PoolableObject>();
        GameObject scale = UI.Panel("Scale", points.transform);
        // The label is built under the Scale child, not directly under the panel.
        Kit.Add<ScoringPointFeedback>(points).label = UI.Label(scale.transform, "Label", string.Empty);

        // The group kill banner: its show animation hands it back to the pool.
        GameObject groupKill = UI.Panel("GroupKillFeedback", s_prefabRoot.transform);
        Kit.Add<PoolableObject>(groupKill).PrefabType = Types.GroupKill_Feedback;
        s_prefabs[Types.GroupKill_Feedback] = groupKill.GetComponent<PoolableObject>();
        // Show plays a 2 s clip whose end sends PoolFeedback. The same animator is handed to the
        // GroupKill script below.
        Animator groupKillAnimator = Kit.OnTrigger(Kit.Anim(groupKill), "Show", 2f, (2f, "PoolFeedback"));
        GroupKill groupKillScript = Kit.Add<GroupKill>(groupKill);
        Kit.Set(groupKillScript, "groupKillTitle", UI.Label(groupKill.transform, "Title", string.Empty));
        Kit.Set(groupKillScript, "score", UI.Label(groupKill.transform, "Score", string.Empty));
        Kit.Set(groupKillScript, "animator", groupKillAnimator);

        // The bonus points banner.
        GameObject bonus = UI.Panel("BonusPointsFeedback", s_prefabRoot.transform);
        Kit.Add<PoolableObject>(bonus).PrefabType = Types.ScoringBonusPointsFeedback;
        s_prefabs[Types.ScoringBonusPointsFeedback] = bonus.GetComponent<PoolableObject>();
        // This clip carries no events.
        Kit.OnTrigger(Kit.Anim(bonus), "IsBonusPoints", 1f);
        Text bonusText = UI.Label(bonus.transform, "Text", string.Empty);
        bonusText.gameObject.AddComponent<Outline>();
        Kit.Add<ScoringFeedbackDisplay>(bonus);

        // One line of the shot history.
        GameObject detail = UI.Panel("ShotDetail", s_prefabRoot.transform);
        UI.Image(detail.transform, "HeadShotIcon");
        UI.Label(detail.transform, "Label", string.Empty);
        ShotDetail shotDetail = Kit.Add<ShotDetail>(detail);
        Kit.Set(shotDetail, "headShotIcon", Kit.Blank("HeadShotIcon"));
        Kit.Set(shotDetail, "objectiveIcon", Kit.Blank("ObjectiveIcon"));
        // The shot line is not pooled by type, so it is stored by name in the UI table.
        s_uiPrefabs["ShotDetail"] = detail;

        // A dot of the aim preview.
        GameObject dot = Kit.Obj("TrajectoryPoint", s_prefabRoot);
        Kit.Sprite(dot, 0.15f, 0.15f);
        s_uiPrefabs["TrajectoryPoint"] = dot;

        s_uiPrefabs["ShopCard"] = ShopCardPrefab();
    }
}
