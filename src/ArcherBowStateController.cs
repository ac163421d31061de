/*
 * Holds the archer's bow state, decides which requested changes happen, and carries out each
 * accepted change across the bow, trajectory prediction, animation and movement components.
 * Requests come in through TryStateChange, including the draw and release requests that
 * ArcherBowScript raises from touch input. Each request passes a same-state check, an abort check
 * and a pairing check, then ProcessNewStateChange applies its side effects and the new state is
 * stored. While drawing, FixedUpdate keeps the aim pose and the prediction current on every
 * physics step. A release fires arrows through ArcherBowScript, starts a quick-shot timer that
 * Update runs down, and later raises NeedResetToDefaultState.
 */
using UnityEngine;
using UnityEngine.Events;

public class ArcherBowStateController : MonoBehaviour
{
    public enum ArcherBowState
    {
        bow_no_state    = 0,
        bow_stopped     = 1,
        bow_walking     = 2,
        bow_in_air      = 3,
        bow_drawing     = 4,
        bow_releasing   = 5,
        bow_dying       = 6,
        bow_recovering  = 7,
        stateCount_     = 8      //mark the end so we can easily loop trough the state enumerator and keep track of how many we have.
    }

    /// <summary>
    /// Assigned in the scene rather than fetched in Awake. Its arrowVector and drag points feed
    /// both the aim pose and the release.
    /// </summary>
    [SerializeField]
    ArcherTrajectoryPrediction  archerTrajectoryPredictionScript;

    [HideInInspector]
    public UnityEvent OnProjectileFiredEvent = new UnityEvent();

    [HideInInspector]
    public UnityEvent OnProjectileLostEvent = new UnityEvent();

    /// <summary>
    /// Raised minDelayBetweenShots seconds after each release. A new draw is refused while the
    /// state is bow_releasing, so the next shot waits for the state to move on.
    /// </summary>
    [HideInInspector]
    public UnityEvent NeedResetToDefaultState = new UnityEvent();

    GenericCharacterStateController genericCharacterStateController;

    /// <summary>
    /// Seconds left in the quick-shot window. It is set on each release and run down in Update,
    /// scaled by bullet time. It starts at 0, so a first release is quick only if the jump-shot
    /// count makes it so.
    /// </summary>
    float                       _currentQuickShotTimer;

    /// <summary>
    /// _sameJumpShotCount Number of different jumpshots in a row
    /// </summary>
    int                         _sameJumpShotCount;

    ArcherBowState              previousState;
    /// <summary>
    /// Starts as bow_no_state, the enum's 0. From there any request except bow_releasing passes the
    /// checks.
    /// </summary>
    ArcherBowState              currentState;

    // Reference
    ArcherDualAnimation         archerDualAnimationScript;
    ArcherBowScript             archerBowScript;
    CharacterWalking            characterWalkingScript;
    CharacterVerticalMove       characterVerticalMoveScript;

    //bool
    bool                        isCharacterMovingForward;

    /// <summary>
    /// Reads the shared character state on each call, so it reflects jumping or falling at that
    /// moment rather than a stored value.
    /// </summary>
    public bool IsInAir
    {
        get { return genericCharacterStateController.currentState == GenericCharacterStateController.CharacterStates.jumping || genericCharacterStateController.currentState == GenericCharacterStateController.CharacterStates.falling; }
    }

    // multiple shot
    bool _isMultipleShotActive;

    /// <summary>
    /// The setter pushes the value into the bow and the prediction immediately. bow_drawing pushes
    /// it again at each draw.
    /// </summary>
    public bool IsMultipleShotActive
    {
        get
        { return _isMultipleShotActive; }
        set
        {
            _isMultipleShotActive = value;
            archerBowScript.IsMultipleShotActive = _isMultipleShotActive;
            archerTrajectoryPredictionScript.IsMultipleShotActive = _isMultipleShotActive;
        }
    }

    // guided shot
    public bool IsGuidedShotActive { private get; set; }

    // bomb arrow
    public bool IsTntShotActive { private get; set; }


    //archer powers
    bool archerPlayerCanInputTouch;
    bool archerPlayerCanShoot;


    /// <summary>
    /// These setters copy the value into ArcherBowScript, whose Update needs both flags true. They
    /// dereference archerBowScript, so Awake must have run first.
    /// </summary>
    public bool ArcherPlayerCanInputTouch
    {
        get { return archerPlayerCanInputTouch; }
        set
        {
            archerPlayerCanInputTouch = value;
            archerBowScript.bowPlayerCanInputTouch = value;
        }
    }

    public bool ArcherPlayerCanShoot
    {
        get { return archerPlayerCanShoot; }
        set 
        { 
            archerPlayerCanShoot = value;
            archerBowScript.bowPlayerCanShoot = value;
        }
    }

    /// <summary>
    /// The checks run in this order, and the first refusal ends the call. The only side effects a
    /// refused call can still cause come from CheckForValidStatePair: from bow_drawing, a walking
    /// request resets the jump-shot count and starts CharacterWalking.Walk.
    /// </summary>
    public void TryStateChange(ArcherBowState newState)
    {
        //check for no change in state
        if (newState == currentState)
        {
            return;
        }

        //check state conditions for force abort
        if (CheckIfAbortOnStateCondition(newState))
        {
            return;
        }

        //check for valid state pairings
        if (!CheckForValidStatePair(newState))
        {
            return;
        }

        //process state change
        ProcessNewStateChange(newState);

        //change state
        previousState = currentState;
        currentState = newState;
    }

    public void ResetToDefaultState()
    {
        // Only the two fields are reset. No side effects run, so drawing flags, the prediction and
        // the animation stay as they were.
        previousState = ArcherBowState.bow_no_state;
        currentState = ArcherBowState.bow_no_state;
    }

    //---------------------------------- MonoBehaviour Methods
    protected void Awake()
    {
        // Fetches sibling components and subscribes to the bow's four events. Draw and release
        // requests become TryStateChange calls, and the fired and lost events are relayed outward.
        genericCharacterStateController = GetComponent<GenericCharacterStateController>();
        archerDualAnimationScript = GetComponent<ArcherDualAnimation>();
        archerBowScript = GetComponent<ArcherBowScript>();

        archerBowScript.OnTryDrawingBowEvent.AddListener(TryDrawBow);
        archerBowScript.OnTryReleasingBowEvent.AddListener(TryReleaseBow);

        archerBowScript.OnArrowFiredEvent.AddListener(OnProjectileFired);
        archerBowScript.OnArrowLostEvent.AddListener(OnProjectileLost);
        characterWalkingScript = GetComponent<CharacterWalking>();
        characterVerticalMoveScript = GetComponent<CharacterVerticalMove>();
    }

    void TryDrawBow ()
    {
        TryStateChange(ArcherBowState.bow_drawing);
    }

    void TryReleaseBow()
    {
        TryStateChange(ArcherBowState.bow_releasing);
    }

    void Update()
    {
        // Run-down stops once the timer goes negative, so it rests slightly below 0, which still
        // counts as no quick shot. With a coefficient of 0.5, a 1-second window lasts 2 seconds of
        // real time.
        if (_currentQuickShotTimer >= 0)
        {
            _currentQuickShotTimer -= Time.deltaTime * GamePlayVariables.Instance.CurrentBulletTimeCoef;
        }
    }

    void FixedUpdate()
    {
        // State work runs on physics steps, not on rendered frames.
        OnStateCycle();
    }

    //---------------------------------- private methods
    void OnStateCycle()
    {
        // Only bow_drawing does work on each step; every other case is empty.
        switch (currentState)
        {
            //----------------------------------
            case ArcherBowState.bow_stopped:

                break;
            //----------------------------------
            case ArcherBowState.bow_walking:

                break;
            //----------------------------------
            case ArcherBowState.bow_in_air:
                
                break;
            //----------------------------------
            case ArcherBowState.bow_drawing:
                //always be upright when aiming.
                archerDualAnimationScript.ArcherUpperBodyOrientation(archerTrajectoryPredictionScript.arrowVector);
                // Values come from GamePlayVariables, which CharacterSelectable fills from the
                // selected character. The preview therefore uses the same force, cap, gravity and
                // offsets that the release passes to ArcherReleaseBow.
                archerTrajectoryPredictionScript.DrawPredictionTrajectories(GamePlayVariables.Instance.forceMultiplier, GamePlayVariables.Instance.maxBowForce, GamePlayVariables.Instance.projectileGravityMultiplier, GamePlayVariables.Instance.arrowLaunchOffset.x, GamePlayVariables.Instance.arrowLaunchOffset.y);
                
                break;
            //----------------------------------
            case ArcherBowState.bow_releasing:

                break;
            //----------------------------------
            case ArcherBowState.bow_dying:

                break;
            //----------------------------------
            case ArcherBowState.bow_recovering:

                break;
        }
    }

    bool CheckForValidStatePair(ArcherBowState newState)
    {
        // Two passes run, one keyed on the current state and one on the requested state. Any case
        // can set the result false, and nothing sets it back. From bow_drawing, stopped, walking
        // and in_air are refused. From bow_dying, only bow_recovering is allowed. bow_releasing is
        // allowed only from bow_drawing.
        bool validStateChange = true;

        switch (currentState)
        {
            //----------------------------------
            case ArcherBowState.bow_stopped:

                break;
            //----------------------------------
            case ArcherBowState.bow_walking:

                break;
            //----------------------------------
            case ArcherBowState.bow_drawing:

                if (newState == ArcherBowState.bow_walking)
                {
                    // The jump-shot streak ends even though the state stays bow_drawing.
                    _sameJumpShotCount = 0;

                    validStateChange = false;
                }

                if (newState == ArcherBowState.bow_stopped || newState == ArcherBowState.bow_in_air)
                {
                    validStateChange = false;
                }

                break;
            //----------------------------------
            case ArcherBowState.bow_releasing:

                break;
            //----------------------------------
            case ArcherBowState.bow_dying:
                if (newState != ArcherBowState.bow_recovering)
                {
                    validStateChange = false;
                }
                break;
            //----------------------------------
            case ArcherBowState.bow_recovering:

                break;
        }

        switch (newState)
        {
            //----------------------------------
            case ArcherBowState.bow_stopped:
                if (currentState == ArcherBowState.bow_drawing)
                {
                    validStateChange = false;
                }

                break;
            //----------------------------------
            case ArcherBowState.bow_walking:

                if (currentState == ArcherBowState.bow_drawing)
                {
                    // The character is made to walk while the bow stays drawn. The state change
                    // itself is refused, so the archer keeps aiming.
                    characterWalkingScript.Walk ();
                    validStateChange = false;
                }

                break;
            //----------------------------------
            case ArcherBowState.bow_drawing:

                break;
            case ArcherBowState.bow_releasing:
                if (currentState != ArcherBowState.bow_drawing)
                {
                    validStateChange = false;
                }
                break;
            //----------------------------------
            case ArcherBowState.bow_dying:

                break;
            //----------------------------------
            case ArcherBowState.bow_in_air:

                if (currentState == ArcherBowState.bow_drawing)
                {
                    validStateChange = false;
                }
                break;
            //----------------------------------
            case ArcherBowState.bow_recovering:

                break;
        }

        return validStateChange;
    }

    //this funciton could override the actual state change.
    bool CheckIfAbortOnStateCondition(ArcherBowState newState)
    {
        // Runs before the pairing check. Its only rule refuses a new draw while the state is
        // bow_releasing, which lasts until another change moves the state on.
        bool shouldAbortStateChange = false;

        switch (currentState)
        {
            //----------------------------------
            case ArcherBowState.bow_stopped:

                break;
            //----------------------------------
            case ArcherBowState.bow_walking:

                break;
            //----------------------------------
            case ArcherBowState.bow_in_air:

                break;
            //----------------------------------
            case ArcherBowState.bow_drawing:

                break;
            //----------------------------------
            case ArcherBowState.bow_releasing:

                if (newState == ArcherBowState.bow_drawing)
                {
                    shouldAbortStateChange = true;
                }

                break;
            //----------------------------------
            case ArcherBowState.bow_dying:

                break;
            //----------------------------------
            case ArcherBowState.bow_recovering:

                break;
        }

        return shouldAbortStateChange;
    }

    void ProcessNewStateChange(ArcherBowState newState)
    {
        // bow_in_air and bow_recovering have no side effects. Stopped, walking and dying each
        // clear drawing on both the bow and the vertical move and disable the prediction. Stopped
        // and walking also reset the jump-shot count and the body pose.
        switch (newState)
        {
            //----------------------------------
            case ArcherBowState.bow_stopped:
                archerBowScript.drawing = false;
                characterVerticalMoveScript.isDrawing = false;
                archerTrajectoryPredictionScript.enabled = false;
                archerDualAnimationScript.StopBothPart();
                archerDualAnimationScript.ResetBodyOrientation();
                isCharacterMovingForward = false;
                _sameJumpShotCount = 0;
                break;
            //----------------------------------
            case ArcherBowState.bow_walking:
                archerBowScript.drawing = false;
                characterVerticalMoveScript.isDrawing = false;
                archerTrajectoryPredictionScript.enabled = false;
                archerDualAnimationScript.WalkBothPart();
                archerDualAnimationScript.ResetBodyOrientation();
                isCharacterMovingForward = true;
                _sameJumpShotCount = 0;
                break;
            //----------------------------------
            case ArcherBowState.bow_drawing:
                characterVerticalMoveScript.isDrawing = true;
                archerBowScript.IsMultipleShotActive = IsMultipleShotActive;
                archerBowScript.drawing = true;
                // The drag start is recorded before the prediction is enabled, so OnStateCycle's
                // first draw for this aim measures from this touch.
                archerTrajectoryPredictionScript.SetTrajectoryStartDragPoint();
                archerTrajectoryPredictionScript.IsMultipleShotActive = IsMultipleShotActive;
                // The guided-shot flag reaches the prediction only here.
                archerTrajectoryPredictionScript.IsGuidedShotActive = IsGuidedShotActive;
                archerTrajectoryPredictionScript.enabled = true;
                archerDualAnimationScript.AnimationArcherDraw();

                // The bow-bend sound is taken from the audio pool and placed at local zero.
                GameObject sfx = PoolManager.Instance.AudioPool.GetObjectForType(PoolableObject.Types.SFX_bend_bow, false); 
                sfx.transform.localPosition = Vector3.zero;

                sfx.GetComponent<SfxLauncher>().Play (); 

                break;
            //----------------------------------
            case ArcherBowState.bow_releasing:
                // Counted before firing, so the second in-air release in a row already has a count
                // of 2 and is marked quick.
                if (IsInAir)
                {
                    _sameJumpShotCount++;
                }

                archerBowScript.drawing = false;
                characterVerticalMoveScript.isDrawing = false;
                archerDualAnimationScript.AnimationArcherRelease();
                // The quick-shot flag uses the time left from the previous release, since the
                // timer is reset only after this call. With quickShotTimer 1 and coefficient 1, a
                // release 0.6 s after the last one finds 0.4 left and is quick. The prediction's
                // vector and drag points are read before the prediction is disabled below.
                archerBowScript.ArcherReleaseBow(archerTrajectoryPredictionScript.arrowVector, archerTrajectoryPredictionScript.startDragPoint, archerTrajectoryPredictionScript.currentDragPoint,GamePlayVariables.Instance.forceMultiplier, GamePlayVariables.Instance.maxBowForce, GamePlayVariables.Instance.projectileGravityMultiplier,  GamePlayVariables.Instance.arrowLaunchOffset.x, GamePlayVariables.Instance.arrowLaunchOffset.y, IsInAir, IsTntShotActive, _currentQuickShotTimer > 0 || _sameJumpShotCount > 1);
                archerTrajectoryPredictionScript.enabled = false;
                // Invoke finds the method by its name string, so renaming
                // OnBowReleasedAnimationEnded silently stops this callback without a compile
                // error.
                Invoke("OnBowReleasedAnimationEnded", GamePlayVariables.Instance.minDelayBetweenShots);
                _currentQuickShotTimer = GamePlayVariables.Instance.quickShotTimer;

                break;
            //----------------------------------
            case ArcherBowState.bow_dying:
                archerBowScript.drawing = false;
                characterVerticalMoveScript.isDrawing = false;
                archerTrajectoryPredictionScript.enabled = false;
                archerDualAnimationScript.ResetBodyOrientation();
                break;
            //----------------------------------
            case ArcherBowState.bow_in_air:

                break;
            //----------------------------------
            case ArcherBowState.bow_recovering:

                break;
        }
    }

    void OnBowReleasedAnimationEnded()
    {
        NeedResetToDefaultState.Invoke();
    }

    void OnProjectileFired()
    {
        OnProjectileFiredEvent.Invoke();
    }

    void OnProjectileLost()
    {
        OnProjectileLostEvent.Invoke();
    }

    public void TryReleaseAim()
    {
        // Cancels an aim without firing. It skips TryStateChange, whose pairing check refuses
        // bow_drawing to bow_walking, sets the state directly and then runs the walking side
        // effects. In any other state it does nothing.
        if (currentState == ArcherBowState.bow_drawing)
        {
            previousState = currentState;
            currentState = ArcherBowState.bow_walking;

            ProcessNewStateChange(ArcherBowState.bow_walking);
        }
    }

    public void DeleteAllArrow()
    {
        // Hands each child of the bow's arrow container to the projectile pool.
        archerBowScript.DeleteAllArrow();
    }
}
