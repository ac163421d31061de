/*
 * Turns touch drags into draw and release requests and, when a release is accepted, spawns pooled
 * arrows with their flight values. Update watches InputManager and raises OnTryDrawingBowEvent or
 * OnTryReleasingBowEvent only while both input flags are set and the character is selected. It
 * only reads drawing, which the state controller sets. ArcherReleaseBow calls FireArrow once, or
 * once plus a fan of extra shots held in a new ProjectileGroup when multi-shot is on. Each fired
 * arrow raises OnArrowFiredEvent, and losses come back through OnProjectileLost as
 * OnArrowLostEvent.
 */
using UnityEngine;
using UnityEngine.Events;
using SimpleInputManager;

public class ArcherBowScript : MonoBehaviour
{
    /// <summary>
    /// Pool type requested for every arrow this bow fires.
    /// </summary>
    [SerializeField]
    PoolableObject.Types        arrowType;

    [SerializeField]
    Transform                   _bodyUpperTransform;

    /// <summary>
    /// Parent of all live arrows. DeleteAllArrow finds arrows by walking its children, so FireArrow
    /// reparents each arrow here.
    /// </summary>
    [SerializeField]
    GameObject                  arrowContainer;

    /// <summary>
    /// Set through IsMultipleShotActive by the state controller. It decides between a single arrow
    /// and a grouped fan.
    /// </summary>
    bool                        isMultipleShotActive;

    [HideInInspector]
    public UnityEvent OnArrowFiredEvent = new UnityEvent();
    [HideInInspector]
    public UnityEvent OnArrowLostEvent = new UnityEvent();
    [HideInInspector]
    public UnityEvent OnTryDrawingBowEvent = new UnityEvent();
    [HideInInspector]
    public UnityEvent OnTryReleasingBowEvent = new UnityEvent();

    CharacterSelectable characterSelectableScript;

    /// <summary>
    /// Both flags are written by the state controller's ArcherPlayerCanInputTouch and
    /// ArcherPlayerCanShoot setters. Update raises events only while both are true.
    /// </summary>
    public bool bowPlayerCanInputTouch;
    public bool bowPlayerCanShoot;

    public bool IsMultipleShotActive
    {
        get
        { return isMultipleShotActive; }
        set
        {
            isMultipleShotActive = value;
        }
    }

    /// <summary>
    /// True from an accepted draw until the release. The state controller sets it, and
    /// ArcherReleaseBow clears it again.
    /// </summary>
    public bool drawing;

    void Start()
    {
        // get the reference of the selectabke component
        characterSelectableScript = GetComponent<CharacterSelectable>(); 
    }

    void	Update ()
    {
        // can i aim
        if (bowPlayerCanInputTouch && bowPlayerCanShoot && characterSelectableScript.Selected)
        {
            // touch moving started
            if (!drawing && InputManager.IsMoving)
            {
                // check deadZone distance
                float        dragDistance;
                bool        dragOverDeadZone;

                // Drag length from the touch start to the smoothed position. With a dead zone of
                // 0.5, a start at (0,0) and a position at (0.3,0.4) give exactly 0.5, and >= lets
                // the request through.
                dragDistance = Vector3.Distance(InputManager.StartPos, InputManager.LerpedPos);
                dragOverDeadZone = dragDistance >= GamePlayVariables.Instance.deadZoneDistance;

                if (dragOverDeadZone)
                {
                    // This is only a request, since the state controller decides whether to draw.
                    // While drawing stays false, it is raised again on each frame the drag lasts.
                    OnTryDrawingBowEvent.Invoke();
                }
            }
            // touch release
            else if (drawing && !InputManager.IsMoving)
            {
                // Raised on each frame the touch is up while drawing is still true. An accepted
                // release clears drawing through ArcherReleaseBow.
                OnTryReleasingBowEvent.Invoke();
            }
        }
    }

    /// <summary>
    /// release the bow, and launch an arrow by calculating the trajectory of it
    /// </summary>
    public void ArcherReleaseBow(Vector3 calculatedArrowVector, Vector3 startPos, Vector3 endPos, Vector2 forceMultiplier, float maxBowForce, float projectileGravityMultiplier, float arrowLaunchXOffset, float arrowLaunchYOffset, bool isJumpshot, bool isTnt, bool isQuickShot)
    {
        Vector3     arrowVector;
        float       firingAngle;

        // Cleared here as well as by the state controller, so Update stops raising release
        // requests once the shot is fired.
        drawing = false;

        arrowVector = calculatedArrowVector;
        // Unsigned angle from +x, from 0 to 180, so it does not tell an upward shot from a
        // downward one.
        firingAngle = Vector3.Angle(Vector3.right, arrowVector);

        // first arrow
        Vector2 newArrowForce = new Vector2(arrowVector.x * forceMultiplier.x, arrowVector.y * forceMultiplier.y);
        float bowForce = Mathf.Min(newArrowForce.magnitude, maxBowForce);

        // deal with multishot
        if (IsMultipleShotActive)
        {
            // A fresh group object is made on each multi-shot release. Its comboResetEvent is the
            // only route from these arrows back to OnProjectileLost, since grouped arrows do not
            // register it themselves.
            GameObject go = new GameObject();
            go.name = "MultipleArrowManager";
            ProjectileGroup projectileGroup = go.AddComponent<ProjectileGroup>();
            projectileGroup.comboResetEvent.RemoveAllListeners();
            projectileGroup.comboResetEvent.AddListener(OnProjectileLost);

            FireArrow (firingAngle, arrowVector, projectileGravityMultiplier, arrowLaunchXOffset, arrowLaunchYOffset, isJumpshot, isTnt, IsMultipleShotActive, isQuickShot, projectileGroup);

            for (int i = 0; i < GamePlayVariables.Instance.MultipleShotPowerUpNbAdditionalShots; i++)
            {
                // delta angle generation
                float additionalAngle = (GamePlayVariables.Instance.MultipleShotPowerUpDeltaAngle * (Mathf.Floor(i / 2) + 1)) * (i % 2 != 0?-1:1);

                // Signed angle of the pull from the drag end back to the drag start. Start (0,0)
                // and end (-3,-3) give start-end = (3,3), which is 45 degrees, and the sign of
                // 0-(-3) is +1, so the result is +45. Mathf.Sign returns 1 for a level drag too.
                float launchAngle = (Vector3.Angle(startPos - endPos, Vector3.right) * Mathf.Sign(startPos.y - endPos.y));
                float distance = Vector3.Distance(startPos, endPos);

                float newLaunchAngle = launchAngle + additionalAngle;

                Vector3 newArrowVector = TrigonometryHelpers.CalculateVectorFromAngleAndDistance(newLaunchAngle, distance);

                // Each extra arrow is rebuilt from the drag points rather than from
                // calculatedArrowVector, so it is inverted here on its own when InputManager asks
                // for it.
                if (InputManager.InvertShootDirection)
                {
                    newArrowVector *= -1;
                }

                // recalculate the arrow forces
                newArrowForce = new Vector2(newArrowVector.x * forceMultiplier.x, newArrowVector.y * forceMultiplier.y);
                // Scales by forceMultiplier and caps the magnitude at maxBowForce, then keeps only
                // the direction of newArrowVector. With multipliers (2,1), vector (3,4) gives
                // force (6,4) with magnitude about 7.21, so with maxBowForce 5 the arrow vector
                // ends with length 5.
                bowForce = Mathf.Min(newArrowForce.magnitude, maxBowForce);

                newArrowVector = newArrowVector.normalized * bowForce;

                // The firing angle is taken again from the scaled vector, for the backward check
                // in FireArrow.
                FireArrow(Vector3.Angle(Vector3.right, newArrowVector), newArrowVector, projectileGravityMultiplier, arrowLaunchXOffset, arrowLaunchYOffset, isJumpshot, isTnt, isMultipleShotActive, isQuickShot, projectileGroup);
            }
        }
        else
        {
            FireArrow (firingAngle, arrowVector, projectileGravityMultiplier, arrowLaunchXOffset, arrowLaunchYOffset, isJumpshot, isTnt, IsMultipleShotActive, isQuickShot);
        }
    }

    /// <summary>
    /// Instantiate the arrow and set the parameters for shooting
    /// </summary>
    void FireArrow(float firingAngle, Vector2 arrowVector, float projectileGravityMultiplier, float arrowLaunchXOffset, float arrowLaunchYOffset, bool isJumpshot, bool isTnt, bool isMultiple, bool isQuickShot, ProjectileGroup projectileGroup = null)
    {
        // arrow position and parent set
        Vector3 arrowLaunchPosition = transform.position;
        // x and y are absolute offsets, not offsets from the archer. Only z comes from this
        // transform.
        arrowLaunchPosition.x = arrowLaunchXOffset;
        arrowLaunchPosition.y = arrowLaunchYOffset;
        
        // arrow intantiation
        GameObject arrow = PoolManager.Instance.ProjectilePool.GetObjectForType(arrowType, false);
        ArrowWeaponController arrowWeaponController = arrow.GetComponent<ArrowWeaponController>();
        arrowWeaponController.Init();
        arrowWeaponController.isTntArrow = isTnt;
        arrowWeaponController.isMultiple = isMultiple;

        arrow.transform.position = arrowLaunchPosition;
        arrow.transform.SetParent(arrowContainer.transform);

        // event prepare for arrow lost, and multishot
        arrowWeaponController.OnProjectileLostEvent.RemoveAllListeners();
        // Listeners are cleared first, so only the one added below reacts when this arrow is lost.
        // A single arrow reports straight to OnProjectileLost. A grouped arrow joins its group's
        // list and reports through CheckProjectileGroupIfAny, which leaves the group to raise the
        // loss.
        if (!isMultiple)
        {
            arrowWeaponController.OnProjectileLostEvent.AddListener(OnProjectileLost);
        }
        else
        {
            // projectileGroup is non-null here, because ArcherReleaseBow passes a group whenever
            // isMultiple is true.
            arrowWeaponController.projectileGroupScript = projectileGroup;
            arrowWeaponController.projectileGroupScript.arrows.Add(arrowWeaponController);
            arrowWeaponController.OnProjectileLostEvent.AddListener(arrowWeaponController.CheckProjectileGroupIfAny);
        }



        // The backward flag needs an angle strictly between 100 and 260. Every arrow's angle is the
        // unsigned angle of its flight vector, from 0 to 180.
        arrowWeaponController.SetCurrentActionScoringData(arrowLaunchPosition, isJumpshot, firingAngle > 100f && firingAngle < 260f, isQuickShot);

        // arrow physics parameters
        ArcherArrowCustomPhysic customPhysic = arrow.GetComponent<ArcherArrowCustomPhysic>();
        // The flight vector is split into the custom physics inputs: y becomes the vertical force
        // and x the horizontal speed.
        customPhysic.AppliedVerticalForce = arrowVector.y;
        customPhysic.AppliedHorizontalSpeed = arrowVector.x;
        customPhysic.GravityMultiplier = projectileGravityMultiplier;

        
        // TNT arrows get the flame launch sound instead of the plain one.
        PoolableObject.Types fxType = PoolableObject.Types.SFX_arrowLaunch;
        if (isTnt)
        {
            fxType = PoolableObject.Types.SFX_arrowLaunch_flame;
        }
        GameObject fx = PoolManager.Instance.AudioPool.GetObjectForType (fxType, false);

        // make fx follow the arrow
        if (fx.GetComponent<followObject>() != null)
        {
            fx.GetComponent<followObject>().objectToFollow = arrow;
        }

        fx.GetComponent<SfxLauncher>().Play ();

        // Raised once per arrow, so a multi-shot release raises it once plus once for each extra
        // shot.
        OnArrowFiredEvent.Invoke();
    }

    void OnProjectileLost()
    {
        // Relays a loss, whether from a single arrow or from a whole group, to the state
        // controller's listener.
        OnArrowLostEvent.Invoke();
    }

    public void DeleteAllArrow()
    {
        // Walks backwards: PoolObject moves each child out of arrowContainer.
        for (int i = this.arrowContainer.transform.childCount - 1; i >= 0; i--)
        {
            PoolManager.Instance.ProjectilePool.PoolObject(arrowContainer.transform.GetChild(i).gameObject);
        }
    }
}
