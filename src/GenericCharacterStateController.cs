using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Listens for event trigger points on-board of a character's general characteristics (ground,
/// jump, walk, dark zones, damage) and joins them in one state machine. Base of the archer and
/// berserker controllers.
/// </summary>
public class GenericCharacterStateController : MonoBehaviour
{
    /// <summary>
    /// The character states.
    /// </summary>
    public enum CharacterStates
    {
        waiting,
        stopped,
        walking,
        jumping,
        falling,
        falling_to_death,
        damaged,
        dying,
        recovering,
        berserker_attacking
    }

    /// <summary>
    /// Seconds spent in the recovering state, invincible, before the character runs again.
    /// </summary>
    [SerializeField]
    private float recoverDuration = 2f;

    /// <summary>
    /// Seconds the character keeps falling after the bottom death collider before dying.
    /// </summary>
    [SerializeField]
    private float fallToDeathDuration = 0.5f;

    /// <summary>
    /// Snow dust played at each stride by TimeWhenFeetPass.
    /// </summary>
    public ParticleSystem _dashSnowParticles;

    /// <summary>
    /// The current state; public because the bow controller reads it.
    /// </summary>
    [HideInInspector]
    public CharacterStates currentState;

    /// <summary>
    /// How the last death happened, read by the game over.
    /// </summary>
    [HideInInspector]
    public ReviveMenu.DeathType deathType = ReviveMenu.DeathType.HitByEnemy;

    /// <summary>
    /// Name of the brick the character last landed on.
    /// </summary>
    [HideInInspector]
    public string lastLandedBrickName;

    /// <summary>
    /// Height of the character at its last landing.
    /// </summary>
    [HideInInspector]
    public float lastLandedPosY;

    /// <summary>
    /// X position of the character at start; the world moves, the character keeps it.
    /// </summary>
    [HideInInspector]
    public float startXPos;

    protected bool isInTutorial;

    /// <summary>
    /// Physical contact with the ground, as last reported by the ground checker.
    /// </summary>
    protected bool isGrounded;

    /// <summary>
    /// Set while the ground is close under the falling character, so a jump is accepted just before
    /// the landing or just after leaving an edge.
    /// </summary>
    protected bool isAlmostGrounded;

    /// <summary>
    /// Counts down the timed states (recovering, falling_to_death).
    /// </summary>
    protected float stateTimer;

    /// <summary>
    /// The object that gave the last hit, until the damaged state uses it.
    /// </summary>
    private GameObject lastDamageSource;

    // Character parts
    public CharacterStayOnGround characterStayOnGroundScript { get; private set; }
    protected CharacterVerticalMove characterVerticalMoveScript;
    protected CharacterWalking characterWalkingScript;
    protected CharacterAnticipateGroundContact characterAnticipateGroundContactScript;
    protected CharacterEnterDarkZone characterEnterDarkZoneScript;
    protected List<CharacterTakeDamage> characterTakeDamageList;
    protected CharacterOnDamage characterOnDamageScript;
    protected CharacterReturnDamageToEnemy characterReturnDamageToEnemyScript;
    protected ComboEffectOnPlayer comboEffectOnPlayerScript;
    protected ArcherDualAnimation archerDualAnimationScript;
    protected List<SpineAnimationFollower> spineAnimationFollowerList;

    // Events
    [HideInInspector]
    public UnityEvent OnPlayerTakeDamageEvent = new UnityEvent();

    /// <summary>
    /// False when a hit takes the input away, true when the recovery gives it back.
    /// </summary>
    [HideInInspector]
    public BoolUnityEvent SetInputEvent = new BoolUnityEvent();

    [HideInInspector]
    public UnityEvent RecoverFinishEvent = new UnityEvent();

    [HideInInspector]
    public UnityEvent OnPlayerEnterDarkZoneEvent = new UnityEvent();

    [HideInInspector]
    public UnityEvent OnPlayerQuitDarkZoneEvent = new UnityEvent();

    [HideInInspector]
    public UnityEvent OnCharacterHasLandedEvent = new UnityEvent();

    /// <summary>
    /// Raised once the death is over.
    /// </summary>
    [HideInInspector]
    public UnityEvent OnCharacterIsDying = new UnityEvent();

    [HideInInspector]
    public UnityEvent OnPlayerJumpEvent = new UnityEvent();

    // Input permissions, forwarded by subclasses to their weapon.
    public virtual bool ControllerPlayerCanInputTouch { get; set; }

    public virtual bool ControllerPlayerCanShoot { get; set; }

    public virtual bool ControllerPlayerCanJump { get; set; } = true;

    /// <summary>
    /// Invincible while recovering: hits are ignored. In the tutorial a hit still lands, and never
    /// kills.
    /// </summary>
    public bool IsInvincible
    {
        get { return currentState == CharacterStates.recovering; }
    }

    private bool characterIsMovingForward;
    /// <summary>
    /// Set when the world starts or stops moving; a character on the ground walks or stops with it.
    /// </summary>
    public bool CharacterIsMovingForward
    {
        get
        {
            return characterIsMovingForward;
        }
        set
        {
            characterIsMovingForward = value;
            if (currentState == CharacterStates.walking || currentState == CharacterStates.stopped)
            {
                TryStateChange(value ? CharacterStates.walking : CharacterStates.stopped);
            }
            else if (currentState == CharacterStates.recovering && isGrounded)
            {
                // A recovering character keeps its state but runs or stands with the world.
                if (value)
                {
                    characterWalkingScript.Walk();
                }
                else
                {
                    characterWalkingScript.Stop();
                }
            }
        }
    }

    /// <summary>
    /// Sets a new state or try to do so if it is not allowed.
    /// </summary>
    /// <param name="newState">New state.</param>
    public void TryStateChange(CharacterStates newState)
    {
        if (newState == currentState)
        {
            return;
        }

        if (CheckIfAbortOnStateCondition(newState))
        {
            return;
        }

        if (!CheckForValidStatePair(newState))
        {
            return;
        }

        // A redirected state goes through all the checks again.
        CharacterStates redirectedState = RedirectNewStateIfNeeded(newState);
        if (redirectedState != newState)
        {
            TryStateChange(redirectedState);
            return;
        }

        // Side effects run before the state fields change, so overrides still see the old state in
        // currentState.
        ProcessNewStateChange(newState);
        currentState = newState;

        // Listeners may ask for another state change, so they hear of the new state only once it
        // is set.
        RaiseNewStateEvents(newState);
    }

    protected virtual void Awake()
    {
        // Parts on the character or its children; the scripts object may be inactive at this point.
        characterStayOnGroundScript = GetComponentInChildren<CharacterStayOnGround>(true);
        characterVerticalMoveScript = GetComponentInChildren<CharacterVerticalMove>(true);
        characterWalkingScript = GetComponentInChildren<CharacterWalking>(true);
        characterAnticipateGroundContactScript = GetComponentInChildren<CharacterAnticipateGroundContact>(true);
        characterEnterDarkZoneScript = GetComponentInChildren<CharacterEnterDarkZone>(true);
        characterOnDamageScript = GetComponentInChildren<CharacterOnDamage>(true);
        characterReturnDamageToEnemyScript = GetComponentInChildren<CharacterReturnDamageToEnemy>(true);
        comboEffectOnPlayerScript = GetComponentInChildren<ComboEffectOnPlayer>(true);
        archerDualAnimationScript = GetComponentInChildren<ArcherDualAnimation>(true);

        characterStayOnGroundScript.OnCharacterLanding.AddListener(OnCharacterLanding);
        characterStayOnGroundScript.OnCharacterNotGroundedAnymore.AddListener(OnCharacterNotGroundedAnymore);

        characterVerticalMoveScript.OnCharacterFalling.AddListener(OnCharacterFalling);

        if (characterAnticipateGroundContactScript != null)
        {
            characterAnticipateGroundContactScript.OnCharacterAlmostLanding.AddListener(OnCharacterAlmostLanding);
            characterAnticipateGroundContactScript.OnCharacterFarFromLanding.AddListener(OnCharacterFarFromLanding);
        }

        if (characterEnterDarkZoneScript != null)
        {
            characterEnterDarkZoneScript.OnPlayerEnterDarkZoneEvent.AddListener(OnPlayerEnterDarkZone);
            characterEnterDarkZoneScript.OnPlayerQuitDarkZoneEvent.AddListener(OnPlayerQuitDarkZone);
        }

        // Every damage hit box in the children reports into the same handlers.
        characterTakeDamageList = new List<CharacterTakeDamage>(GetComponentsInChildren<CharacterTakeDamage>(true));
        foreach (CharacterTakeDamage takeDamage in characterTakeDamageList)
        {
            takeDamage.OnDamageTakenColliderTriggered.AddListener(OnDamageTaken);
            takeDamage.OnBottomDeathColliderTriggered.AddListener(OnFellToDeath);
        }

        characterOnDamageScript.OnDamageAnimationEnded.AddListener(OnDamageAnimationEnded);

        // Skeletons that mirror the character's animations get every animation it launches.
        spineAnimationFollowerList = new List<SpineAnimationFollower>(GetComponentsInChildren<SpineAnimationFollower>(true));
        characterWalkingScript.OnAnimationLaunchedEvent.AddListener(OnAnimationLaunched);
        characterVerticalMoveScript.OnAnimationLaunchedEvent.AddListener(OnAnimationLaunched);
        if (archerDualAnimationScript != null)
        {
            archerDualAnimationScript.OnAnimationLaunchedEvent.AddListener(OnAnimationLaunched);
        }

        ResetToDefaultState();
    }

    protected virtual void Start()
    {
        startXPos = transform.position.x;
    }

    /// <summary>
    /// State behaviour runs in LateUpdate, after the Update of the other components.
    /// </summary>
    private void LateUpdate()
    {
        OnStateCycle();
    }

    /// <summary>
    /// Behavior attached to the current state.
    /// </summary>
    protected virtual void OnStateCycle()
    {
        switch (currentState)
        {
            case CharacterStates.recovering:
                stateTimer -= Time.deltaTime;
                if (stateTimer <= 0)
                {
                    OnRecoverFinished();
                }
                break;

            case CharacterStates.falling_to_death:
                stateTimer -= Time.deltaTime;
                if (stateTimer <= 0)
                {
                    TryStateChange(CharacterStates.dying);
                }
                break;
        }
    }

    /// <summary>
    /// States like dying only lead to recovering; a jump starts from the ground, or from a fall
    /// that is about to land.
    /// </summary>
    /// <returns><c>true</c>, if current state has a valid state transition, <c>false</c> otherwise.</returns>
    /// <param name="newState">New state.</param>
    protected virtual bool CheckForValidStatePair(CharacterStates newState)
    {
        bool valid = true;
        switch (newState)
        {
            case CharacterStates.waiting:
                if (currentState == CharacterStates.dying || currentState == CharacterStates.falling_to_death)
                {
                    valid = false;
                }
                break;

            case CharacterStates.stopped:
            case CharacterStates.walking:
                if (currentState == CharacterStates.damaged ||
                    currentState == CharacterStates.dying ||
                    currentState == CharacterStates.falling_to_death)
                {
                    valid = false;
                }
                break;

            case CharacterStates.jumping:
                if (currentState != CharacterStates.walking &&
                    currentState != CharacterStates.stopped &&
                    !(currentState == CharacterStates.falling && isAlmostGrounded))
                {
                    valid = false;
                }
                break;

            case CharacterStates.falling:
                if (currentState != CharacterStates.walking &&
                    currentState != CharacterStates.stopped &&
                    currentState != CharacterStates.jumping &&
                    currentState != CharacterStates.recovering)
                {
                    valid = false;
                }
                break;

            case CharacterStates.falling_to_death:
                if (currentState == CharacterStates.waiting ||
                    currentState == CharacterStates.damaged ||
                    currentState == CharacterStates.dying)
                {
                    valid = false;
                }
                break;

            case CharacterStates.damaged:
                if (currentState == CharacterStates.waiting ||
                    currentState == CharacterStates.dying ||
                    currentState == CharacterStates.falling_to_death ||
                    currentState == CharacterStates.recovering)
                {
                    valid = false;
                }
                break;

            case CharacterStates.dying:
                if (currentState != CharacterStates.damaged && currentState != CharacterStates.falling_to_death)
                {
                    valid = false;
                }
                break;

            case CharacterStates.recovering:
                if (currentState == CharacterStates.waiting)
                {
                    valid = false;
                }
                break;

            case CharacterStates.berserker_attacking:
                if (currentState == CharacterStates.waiting ||
                    currentState == CharacterStates.damaged ||
                    currentState == CharacterStates.dying ||
                    currentState == CharacterStates.falling_to_death)
                {
                    valid = false;
                }
                break;
        }

        return valid;
    }

    /// <summary>
    /// Prevents change depending on conditions.
    /// </summary>
    /// <returns><c>true</c>, if on state condition was checked, <c>false</c> otherwise.</returns>
    /// <param name="newState">New state.</param>
    protected virtual bool CheckIfAbortOnStateCondition(CharacterStates newState)
    {
        bool abortOperation = false;

        switch (newState)
        {
            case CharacterStates.jumping:
                if (!ControllerPlayerCanJump)
                {
                    abortOperation = true;
                }
                break;
        }

        return abortOperation;
    }

    /// <summary>
    /// Replaces a requested state by the one that fits the conditions.
    /// </summary>
    /// <returns>The state to go to.</returns>
    /// <param name="newState">New state.</param>
    protected virtual CharacterStates RedirectNewStateIfNeeded(CharacterStates newState)
    {
        switch (newState)
        {
            // On the ground the character walks while the world moves, and stands otherwise.
            case CharacterStates.walking:
                if (!CharacterIsMovingForward)
                {
                    newState = CharacterStates.stopped;
                }
                break;

            case CharacterStates.stopped:
                if (CharacterIsMovingForward)
                {
                    newState = CharacterStates.walking;
                }
                break;

            // The tutorial never kills: a fall counts as a hit, and the tutorial recovers it.
            case CharacterStates.falling_to_death:
                if (isInTutorial)
                {
                    newState = CharacterStates.damaged;
                }
                break;
        }

        return newState;
    }

    /// <summary>
    /// Behaviors of the new state.
    /// </summary>
    /// <param name="newState">New state.</param>
    protected virtual void ProcessNewStateChange(CharacterStates newState)
    {
        switch (newState)
        {
            case CharacterStates.waiting:
                characterWalkingScript.SetIdle();
                break;

            case CharacterStates.stopped:
                characterWalkingScript.Stop();
                break;

            case CharacterStates.walking:
                characterWalkingScript.Walk();
                break;

            case CharacterStates.jumping:
                characterVerticalMoveScript.enabled = true;
                characterVerticalMoveScript.Jump();
                break;

            case CharacterStates.falling:
                characterVerticalMoveScript.enabled = true;
                // Coming down from a jump keeps the jump animation; only a fall from the ground or
                // after a recovery launches it.
                if (currentState != CharacterStates.jumping)
                {
                    characterVerticalMoveScript.Fall();
                }
                break;

            case CharacterStates.falling_to_death:
                deathType = ReviveMenu.DeathType.FallToDeath;
                stateTimer = fallToDeathDuration;
                break;

            case CharacterStates.damaged:
                // Hazards are spikes; anything else is an enemy, its attack or its projectile. A hit
                // with no source is a fall, which the tutorial turns into a hit.
                if (lastDamageSource == null)
                {
                    deathType = ReviveMenu.DeathType.FallToDeath;
                }
                else if (lastDamageSource.GetComponent<HazardController>() != null)
                {
                    deathType = ReviveMenu.DeathType.HitBySpike;
                }
                else
                {
                    deathType = ReviveMenu.DeathType.HitByEnemy;
                }

                // In the tutorial the damage animation never ends: the tutorial calls Recover.
                characterOnDamageScript.OnDamage(isInTutorial);
                break;

            case CharacterStates.dying:
                characterVerticalMoveScript.enabled = false;
                break;

            case CharacterStates.recovering:
                characterOnDamageScript.ShowAliveBody();
                // After a fall the character comes back on the base ground line.
                if (deathType == ReviveMenu.DeathType.FallToDeath &&
                    (currentState == CharacterStates.dying || currentState == CharacterStates.falling_to_death || currentState == CharacterStates.damaged))
                {
                    characterStayOnGroundScript.ResetYPosition();
                }
                // The ground checker reports the landing only if it saw the character leave the
                // ground, so the character falls only if it did.
                characterVerticalMoveScript.enabled = !isGrounded;

                if (!isGrounded)
                {
                    characterVerticalMoveScript.Fall();
                }
                else if (CharacterIsMovingForward)
                {
                    characterWalkingScript.Walk();
                }
                else
                {
                    characterWalkingScript.Stop();
                }

                stateTimer = recoverDuration;
                break;
        }
    }

    /// <summary>
    /// Tells the other parts and the game about the state just entered.
    /// </summary>
    /// <param name="newState">New state.</param>
    private void RaiseNewStateEvents(CharacterStates newState)
    {
        switch (newState)
        {
            case CharacterStates.jumping:
                OnPlayerJumpEvent.Invoke();
                break;

            case CharacterStates.damaged:
                // The enemy that hit the character takes the damage back.
                if (lastDamageSource != null && characterReturnDamageToEnemyScript != null)
                {
                    characterReturnDamageToEnemyScript.OnEnemyDamageCharacter(lastDamageSource);
                }

                SetInputEvent.Invoke(false);
                OnPlayerTakeDamageEvent.Invoke();
                break;

            case CharacterStates.dying:
                OnCharacterIsDying.Invoke();
                break;
        }
    }

    /// <summary>
    /// Resets to default state.
    /// </summary>
    protected virtual void ResetToDefaultState()
    {
        // Cleared without side effects; a waiting or jumping request that follows is never dropped
        // as a repeat.
        currentState = CharacterStates.stopped;
    }

    /// <summary>
    /// Derives the state again from the current conditions.
    /// </summary>
    public virtual void CalculateCurrentState()
    {
        if (currentState == CharacterStates.walking || currentState == CharacterStates.stopped)
        {
            TryStateChange(CharacterIsMovingForward ? CharacterStates.walking : CharacterStates.stopped);
        }
    }

    /// <summary>
    /// Brings the character back after a hit or a death: alive body, invincible for a while.
    /// </summary>
    public void Recover()
    {
        TryStateChange(CharacterStates.recovering);
    }

    public void SetIsInTutorial(bool inTutorial)
    {
        isInTutorial = inTutorial;
    }

    public void SetPlayerOutofDarkZone()
    {
        characterEnterDarkZoneScript.isInDarkZone = false;
    }

    /// <summary>
    /// The bounds of everything the character draws.
    /// </summary>
    public Bounds GetSpriteBounds()
    {
        Bounds spriteBounds = new Bounds(transform.position, Vector3.zero);
        foreach (Renderer characterRenderer in GetComponentsInChildren<Renderer>())
        {
            spriteBounds.Encapsulate(characterRenderer.bounds);
        }

        return spriteBounds;
    }

    // Powerups
    /// <summary>
    /// Power-ups act on the weapon; subclasses apply the ones their weapon has.
    /// </summary>
    public virtual void AddPowerUp(PoolableObject.Types powerUpType)
    {
    }

    public virtual void RemovePowerUp(PoolableObject.Types powerUpType)
    {
    }

    public void OnMultiplierChanged(int multiplier)
    {
        comboEffectOnPlayerScript.ChangeFlameEffect(multiplier);
    }

    private void OnRecoverFinished()
    {
        TryStateChange(isGrounded ? CharacterStates.walking : CharacterStates.falling);
        RecoverFinishEvent.Invoke();
        SetInputEvent.Invoke(true);
    }

    private void OnCharacterLanding()
    {
        isGrounded = true;
        characterVerticalMoveScript.enabled = false;
        characterStayOnGroundScript.CorrectYPosition();

        lastLandedBrickName = characterStayOnGroundScript.lastLandedBrickName;
        lastLandedPosY = transform.position.y;

        if (currentState == CharacterStates.jumping ||
            currentState == CharacterStates.falling ||
            currentState == CharacterStates.berserker_attacking)
        {
            TryStateChange(CharacterStates.walking);
        }

        OnCharacterHasLandedEvent.Invoke();
    }

    private void OnCharacterNotGroundedAnymore(GameObject character)
    {
        isGrounded = false;

        // A dead character stays where it died.
        if (currentState == CharacterStates.dying)
        {
            return;
        }

        characterVerticalMoveScript.enabled = true;
        if (currentState == CharacterStates.walking || currentState == CharacterStates.stopped)
        {
            TryStateChange(CharacterStates.falling);
        }
    }

    private void OnCharacterFalling(GameObject character)
    {
        if (currentState == CharacterStates.jumping)
        {
            TryStateChange(CharacterStates.falling);
        }
    }

    private void OnCharacterAlmostLanding(GameObject character)
    {
        isAlmostGrounded = true;
    }

    private void OnCharacterFarFromLanding(GameObject character)
    {
        isAlmostGrounded = false;
    }

    private void OnPlayerEnterDarkZone()
    {
        OnPlayerEnterDarkZoneEvent.Invoke();
    }

    private void OnPlayerQuitDarkZone()
    {
        OnPlayerQuitDarkZoneEvent.Invoke();
    }

    private void OnDamageTaken(GameObject damageSource)
    {
        lastDamageSource = damageSource;
        TryStateChange(CharacterStates.damaged);
        lastDamageSource = null;
    }

    private void OnFellToDeath()
    {
        TryStateChange(CharacterStates.falling_to_death);
    }

    private void OnDamageAnimationEnded()
    {
        if (currentState == CharacterStates.damaged)
        {
            TryStateChange(CharacterStates.dying);
        }
    }

    private void OnAnimationLaunched(string animationName, bool loop)
    {
        foreach (SpineAnimationFollower follower in spineAnimationFollowerList)
        {
            follower.SetAnimation(animationName, loop);
        }
    }
}
