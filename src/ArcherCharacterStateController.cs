/*
 * Keeps an archer's bow state machine in step with the character's own state machine. The bow
 * controller on the same object is looked up in Awake. From then on, the shoot and touch
 * permission flags, three shot power-ups, each state transition and the default-state reset are
 * forwarded to it after the base class has done its part. The bow can also ask for a recalculation
 * through its NeedResetToDefaultState event, which CalculateCurrentState answers.
 */
using UnityEngine;
using UnityEngine.Events;

public class ArcherCharacterStateController : GenericCharacterStateController
{
    // Properties
    public ArcherBowStateController ArcherBowStateController { get; private set; }

    private bool controllerPlayerCanInputTouch;
    public override bool ControllerPlayerCanInputTouch
    {
        get
        {
            return controllerPlayerCanInputTouch;
        }
        set
        {
            controllerPlayerCanInputTouch = value;
            // The flag is stored here and pushed to the bow, so both read the same permission. The
            // setter dereferences the bow controller, so it must not run before Awake has assigned
            // it.
            ArcherBowStateController.ArcherPlayerCanInputTouch = value;
        }
    }

    private bool controllerPlayerCanShoot;
    public override bool ControllerPlayerCanShoot
    {
        get
        {
            return controllerPlayerCanShoot;
        }
        set
        {
            controllerPlayerCanShoot = value;
            // Same mirroring as the touch flag: the bow's shoot permission always equals this
            // copy.
            ArcherBowStateController.ArcherPlayerCanShoot = value;
        }
    }

    protected override void Awake()
    {
        // Assigned before base.Awake, so any overridden setter or state handler reached during
        // base initialisation already has the bow controller.
        ArcherBowStateController = GetComponent<ArcherBowStateController>();
        // When the bow asks to be reset, its state is rebuilt from the character's current state
        // rather than from a fixed default.
        ArcherBowStateController.NeedResetToDefaultState.AddListener(CalculateCurrentState);

        base.Awake();
    }

    /// <summary>
    /// Picks a bow state from the character state in priority order: recovering first, then any
    /// airborne state, then forward movement, otherwise stopped. A character falling while moving
    /// forward gets bow_in_air, because the airborne test comes before CharacterIsMovingForward.
    /// Unlike ProcessNewStateChange, which sends bow_recovering on entering recovering, a
    /// recalculation during recovering sends bow_stopped.
    /// </summary>
    public override void CalculateCurrentState()
    {
        if (currentState == CharacterStates.recovering)
        {
            ArcherBowStateController.TryStateChange(ArcherBowStateController.ArcherBowState.bow_stopped);
        }
        else if (currentState == CharacterStates.jumping ||
            currentState == CharacterStates.falling ||
            currentState == CharacterStates.falling_to_death)
        {
            ArcherBowStateController.TryStateChange(ArcherBowStateController.ArcherBowState.bow_in_air);
        }
        else if (CharacterIsMovingForward)
        {
            ArcherBowStateController.TryStateChange(ArcherBowStateController.ArcherBowState.bow_walking);
        }
        else
        {
            ArcherBowStateController.TryStateChange(ArcherBowStateController.ArcherBowState.bow_stopped);
        }
    }

    // Powerups
    public override void AddPowerUp(PoolableObject.Types powerUpType)
    {
        // Base bookkeeping runs first. Only the multiple-shot, guide and TNT types also toggle a
        // bow flag, and any other type is handled by the base class alone.
        base.AddPowerUp(powerUpType);
        switch (powerUpType)
        {
            case PoolableObject.Types.PowerUp_MultipleShot:
                ArcherBowStateController.IsMultipleShotActive = true;
                break;
            case PoolableObject.Types.PowerUp_Guide:
                ArcherBowStateController.IsGuidedShotActive = true;
                break;
            case PoolableObject.Types.PowerUp_TNT:
                ArcherBowStateController.IsTntShotActive = true;
                break;
        }
    }

    public override void RemovePowerUp(PoolableObject.Types powerUpType)
    {
        base.RemovePowerUp(powerUpType);
        switch (powerUpType)
        {
            case PoolableObject.Types.PowerUp_MultipleShot:
                ArcherBowStateController.IsMultipleShotActive = false;
                break;
            case PoolableObject.Types.PowerUp_Guide:
                ArcherBowStateController.IsGuidedShotActive = false;
                break;
            case PoolableObject.Types.PowerUp_TNT:
                ArcherBowStateController.IsTntShotActive = false;
                break;
        }
    }

    /// <summary>
    /// The base transition runs before the bow is told. Each listed character state maps to one bow
    /// request, and states not listed leave the bow untouched.
    /// </summary>
    protected override void ProcessNewStateChange(CharacterStates newState)
    {
        base.ProcessNewStateChange(newState);

        switch (newState)
        {
            case CharacterStates.waiting:
                ArcherBowStateController.TryStateChange(ArcherBowStateController.ArcherBowState.bow_stopped);
                break;

            case CharacterStates.stopped:
                ArcherBowStateController.TryStateChange(ArcherBowStateController.ArcherBowState.bow_stopped);
                break;

            case CharacterStates.walking:
                ArcherBowStateController.TryStateChange(ArcherBowStateController.ArcherBowState.bow_walking);
                // In the tutorial while invincible, both body halves are also forced straight into
                // the looping run animation.
                if (IsInvincible && isInTutorial)
                {
                    GetComponent<ArcherDualAnimation>().WalkBothPart();
                }
                break;

            case CharacterStates.dying:
            case CharacterStates.falling_to_death:
                ArcherBowStateController.TryStateChange(ArcherBowStateController.ArcherBowState.bow_dying);
                break;

            case CharacterStates.jumping:
            case CharacterStates.falling:
                ArcherBowStateController.TryStateChange(ArcherBowStateController.ArcherBowState.bow_in_air);
                break;

            case CharacterStates.damaged:
                // Taking damage clears the arrows without requesting any bow state change.
                ArcherBowStateController.DeleteAllArrow();
                break;

            case CharacterStates.recovering:
                ArcherBowStateController.TryStateChange(ArcherBowStateController.ArcherBowState.bow_recovering);
                break;
        }
    }

    protected override void ResetToDefaultState()
    {
        // Base reset first, then the bow's own reset.
        base.ResetToDefaultState();
        ArcherBowStateController.ResetToDefaultState();
    }
}
