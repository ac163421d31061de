/*
 * Marks a GameObject as something the pools can store. It carries the type used to pick a prefab
 * slot and the slot index the pool stamped on it. Types lists every kind of pooled object, from
 * level bricks and enemies to effects, decorations, power-ups and sound effects. The pool calls
 * OnObjectPooled when it stores the object, and TypeArrayContainsItem is a linear membership test
 * over arrays of these types.
 */
using UnityEngine;
using UnityEngine.Events;

public class PoolableObject : MonoBehaviour
{
    /// <summary>
    /// Unity stores serialized enum fields by numeric value, so inserting or reordering members
    /// here changes the meaning of every later member already set in prefabs and scenes; the pools
    /// match slots by comparing these values.
    /// </summary>
    public enum Types
    {
        Viking_Berserk, Viking_Archer,
        Brick_1_Default,
        Brick_1_Jump_Small, Brick_1_Jump_Big,
        Brick_1_Jump_Small_Big, Brick_1_Enemy_MediumGuard,
        Brick_2_Enemy_ChargingBird,
        Brick_1_MediumBirdOnPlatform,
        Brick_3_Jump_3Enemies,
        Brick_2_Enemy_SmallGuard,
        Brick_2_Enemy_Spiter,
        Brick_1_Hazard_GroundSpikes_Big,
        Brick_1_Hazard_SpikeBall,
        Enemy_MediumGuard, Enemy_SmallGuard,
        Deco_Element_Torch,
        Deco_Element_Rock, Deco_Element_Rock_Inv ,Deco_Element_Bush,
        Element_Tree_1, Element_Tree_2, Element_Tree_3, Element_Tree_4,
        Element_ForegroundTree_1, Element_ForegroundTree_2, Element_ForegroundTree_3, Element_ForegroundTree_4,
        Fx_DeathEffect_1,
        Enemy_Slow_Charging_Crow,
        Enemy_Spiter, Enemy_Spiter_Projectile,
        Archer_Arrow,
        Hazard_GroundSpikes_Big, 
        Hazard_SpikeBall,
        Brick_3_Hazard_GroundSpikes_SpikeBall,
        Brick_2_Platform_Up_Enemy,
        Brick_3_Platform_Up_Enemies,
        Brick_3_Jump_Small_Enemy_Medium,
        Brick_2_Jump_Small_FlyingBirds,
        Brick_3_Hazard_GroundSpikes_Enemy,
        Brick_4_Hazard_SpikeBall_Enemies,
        Brick_4_Enemy_Spiter_SmallGuard_Hazard_GroundSpikes,
        Brick_1_Jump_Average,
        Brick_2_Jump_Big_Enemy_Flying,
        Brick_1_Hazard_GroundSpikes_Small,
        Brick_4_Jump_Average_Enemies,
        Brick_6_End,
        Hazard_GroundSpikes_Small,
        Brick_2_Jump_Small_Big_Enemy_SmallGuard_MediumGuard,
        Brick_3_Jumps_Enemies_SmallGuard_MediumGuard,
        Brick_3_Jump_Small_Enemies_Random_Small,
        Brick_3_Jump_Small_Enemies,
        Brick_6_MixCastle,
        Enemy_Flying_Bird,
        Brick_2_FlyingBird_GroupKill,
        ScoringActionFeedback,
        ScoringComboUpdateFeedback,
        ScoringBonusPointsFeedback,

        Deco_Element_Bush2, Deco_Element_Bush3,
        Deco_Element_Fence, Deco_Element_Fence2,
        Deco_Element_Flag, Deco_Element_Flag2, Deco_Element_Flag3, Deco_Element_Flag4, Deco_Element_Flag5,
        Deco_Element_Graves,
        Deco_Element_Rocks,
        Deco_Element_Triple_Flags,
        Deco_Big_Element_Rock,
        Deco_Big_Element_Statue,

        PowerUp_BulletTime, PowerUp_TNT, PowerUp_MultipleShot, PowerUp_Guide,

        Fx_Explosion,

        SnowWorldBoat_Brick,

        Brick_Start,

        UI_pointsFeedback,

        Brick_Tutorial_00,

        Brick_3_Enemy_BigGuard_2,

        Enemy_BigGuard,

        Enemy_ShieldMedium, Brick_1_Enemy_ShieldMedium_0,

        SFX_playerDeath,
        SFX_groupKill_Success, SFX_groupKill_Fail,
        SFX_bulletTime_Intro, SFX_bulletTime_Outro,
        SFX_bonus_get,
        SFX_shot_classic, SFX_shot_reverse, SFX_shot_long, SFX_shot_head, SFX_shot_close,
        SFX_arrowLaunch, SFX_arrowLaunch_flame,
        SFX_arrowImpact_snow, SFX_arrowImpact_fail, SFX_arrowImpact_boom,

        Brick_2_FlyingBird_Tnt,
        Brick_3_Fall_3Ways,
        Brick_4_ChargingCrow_3ways, Brick_4_FlyingBird_Slow,
        Brick_5_SmallGuard_GroupKill, Brick_4_Fall_SmallGuard, Brick_6_Fall_SmallGuard_3Way, Brick_3_Fall_ChargingCrow,
        Brick_1_MediumGuard,
        Brick_1_SmallSpikes,
        Brick_3_BigGuard_Guide,
        Enemy_Charging_Beast, Brick_2_ChargingBeast,

        Deco_Element_House,
        Fx_landingSnow,

        Brick_2_SmallGuardFlyingBird_Slow,

        GroupKill_Feedback,

        Brick_4_ChargingBeast,

        Brick_6_BigAndSpike, Brick_6_BigAndShield, Brick_6_BigOnPlatform, Brick_6_ChargingBeastAndSpike, Brick_6_MixShootUp_GroupKill,
        Brick_6_MixWayUpAndDown_GroupKill, Brick_6_DoubleBig, Brick_6_ChargingBeastAndBird, Brick_6_DoubleSpitterVertical, Brick_6_SpitterAndShield, Brick_3_BirdUp_Guide,
        Brick_6_Mix_Tnt, Brick_6_Pitfall_3Way_GroupKill, Brick_6_TripleMix_3Way,
        Brick_6_BirdHighUpAndSpitter_Slow_GroupKill, Brick_6_ChargingBeastHerd_Tnt, Brick_6_SmallAndSpitter_Slow, Brick_6_ShieldAndSpike, Hazard_TopSpikes_Big,
        Hazard_TopSpikes_Small, Brick_6_SmallVillage_Slow, Brick_1_Empty, Brick_1_Test,

        Brick_5_SmallMediumBig, Brick_5_Beast4Birds2Pike1, Brick_5_FiveBirds_GroupKill, Brick_5_EnemyLonelySmallPattern, Brick_5_TripleShieldsOnPlatforms, Brick_5_PitWithDwarves, Brick_5_FourPitsFiveBirds,
        Brick_5_VariousMonsters, Brick_5_FiveBeasts_GroupKill,  Brick_4_BeastsAndBird_GoupKill,
        Brick_4_Platforms, Brick_3_PikesAndPlatforms, Brick_5_Pikes, Brick_5_HugeExplosions, Brick_5_FourShield_GroupKill, Brick_5_SpitterZone, Brick_3_OneBeastTwoGuards_GroupKill,

        SFX_jump, SFX_landing_jump, SFX_bend_bow,

        Hammer_arrow, FX_Hammer_wave,

        Crossbow_arrow,
        OldMan_arrow,

        FX_GetPowerUp,

        Coin,

        Fx_DeathEffect_flying,
        Fx_DeathEffect_big,

        Brick_0_3Birds, Brick_0_GuardAndBird, Brick_0_2Guards, Brick_0_GuardOnPlatform, Brick_0_GuardUnderPlatform, Brick_0_BirdAndGuard,

        Deco_Animated_Flag, Deco_Animated_Flag_02, Deco_Animated_Flag_03, Deco_Animated_rune,

        SFX_DeathEffect

    }

    /// <summary>
    /// AbstractObjectPool compares this with its prefabs' types, both to pick a slot for a request
    /// and to find the slot for a returned object; Start also copies it from the prefab onto each
    /// prefilled clone.
    /// </summary>
    public PoolableObject.Types PrefabType;

    /// <summary>
    /// The pool slot this instance was made for, set by the pool, since slots can share a
    /// PrefabType; -1 for an instance that no pool made.
    /// </summary>
    [HideInInspector]
    public int PoolSlotIndex = -1;

    /// <summary>
    /// Fired through OnObjectPooled after the pool has parented, deactivated and listed the object,
    /// so listeners see it already inactive.
    /// </summary>
    [HideInInspector]
    public UnityEvent OnObjectPooledEvent = new UnityEvent();

    public void OnObjectPooled()
    {
        OnObjectPooledEvent.Invoke();
    }

    /// <summary>
    /// Walks the array until it finds a match: the assignment in the loop's update step records
    /// whether the element just checked equals item, and the condition stops once that is true.
    /// Tracing [A, B] for B: i = 0 enters, the update sets false from A and moves to 1; i = 1
    /// enters, the update sets true from B; the check then ends the loop. An empty array returns
    /// false, and a null array throws.
    /// </summary>
    public static bool TypeArrayContainsItem(PoolableObject.Types[] array, Types item)
    {
        bool returnValue = false;
        for(int i = 0 ; i < array.Length && !returnValue; returnValue = array[i] == item, i++) { }
        return returnValue;
    }
}
