using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Crow that sits still until agro, then charges its target; the points its weak points give depend
/// on whether it is in flight.
/// </summary>
public class StaticFlyingCrowStateController : EnemyStateController {
    // Variables
    private EnemyAgroDetectionArea enemyAgroDetectionAreaScript;
    private EnemyCharging enemyChargingScript;
    private GameObject targetCharacterHitBox;

    [SerializeField]
    private EnemyWeakPointScore headWeakPointScoreScript;                   // For Scoring visual bonus
    [SerializeField]
    private EnemyWeakPointScore bodyWeakPointScoreScript;                   // For Scoring visual bonus

    [Header("static Value")]        
    [SerializeField]
    private int _staticBasePoints;          // The base score
    [SerializeField]
    private int _staticHeadPoints;          // The head score
    [SerializeField]
    private string _staticWeakPointLabel;   // The text for action label

    [Header("charging Value")]
    [SerializeField]
    private int _chargingBasePoints;        // The base score
    [SerializeField]
    private int _chargingHeadPoints;        // The head score
    [SerializeField]
    private string _chargingWeakPointLabel;


    // By default, lock all the components, and will unlock them in the wake up phase lately
    protected override void Awake()
    {
        base.Awake();
        enemyAgroDetectionAreaScript = GetComponentInChildren<EnemyAgroDetectionArea>();
        enemyAgroDetectionAreaScript.OnEnemyAgroTriggeredEvent.AddListener(OnEnemyAgroTriggered);
        enemyAgroDetectionAreaScript.OnEnemyAgroStoppedEvent.AddListener(OnEnemyAgroStopped);        
        enemyAgroDetectionAreaScript.enabled = false;
        enemyChargingScript = GetComponent<EnemyCharging>();
    }

	protected override void OnEnable()
    {
        base.OnEnable();
        enemyAgroDetectionAreaScript.enabled = true;
        // Reset to static values on both enable and disable, so a pooled crow never keeps the
        // charging points.
        ChangePointsValues(false);
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        enemyAgroDetectionAreaScript.enabled = false;
        ChangePointsValues(false);
    }

    protected override void OnStateCycle() {
        base.OnStateCycle();
        switch (currentState) {
            // Attacking and charging both keep moving toward the target each cycle.
            case EnemyStates.attacking:
            case EnemyStates.charging:
                enemyChargingScript.MoveTowardTarget();
                break;
            default:
                break;
        }
    }

    protected override bool CheckForValidStatePair(EnemyStates newState)
    {
        bool stateChangeValid = base.CheckForValidStatePair(newState);
        switch (newState)
        {
            case EnemyStates.charging:          // This state is not meant to interrupt the enemy's death, so if we are dead do not accept this change
                if (currentState == EnemyStates.dead)    
                {
                    stateChangeValid = false;
                }
                break;
        }
        return stateChangeValid;
    }

    protected override bool CheckIfAbortOnStateCondition(EnemyStates newState)
    {
        bool abortStateChange = base.CheckIfAbortOnStateCondition(newState);
        switch (newState)
        {
            case EnemyStates.charging:          
                break;
        }
        return abortStateChange;
    }

    protected override void ProcessNewStateChange(EnemyStates newState)
    {
        // All common state work needed previous to this derived class' lock/unlock logic has been processed
        // so we just do our component enabling/disabling here 
        switch (newState)
        {
            case EnemyStates.stopped:
                enemyAgroDetectionAreaScript.enabled = true;
                enemyChargingScript.enabled = false;
                ChangePointsValues(false);
                break;

            case EnemyStates.attacking:
                enemyAgroDetectionAreaScript.enabled = false;
                enemyChargingScript.enabled = true;
                ChangePointsValues(true);
                break;

            case EnemyStates.damaged:
                enemyAgroDetectionAreaScript.enabled = false;
                enemyChargingScript.enabled = false;
                // Damaged keeps whatever points were active, so a hit while charging still scores
                // as in flight.
                break;

            case EnemyStates.dead:
                enemyAgroDetectionAreaScript.enabled = false;
                enemyChargingScript.enabled = false;
                ChangePointsValues(false);
                break;

            case EnemyStates.charging:
                enemyAgroDetectionAreaScript.enabled = false;
                enemyChargingScript.enabled = true;             
                enemyChargingScript.PlayChargingAnimation();
                ChangePointsValues(true);
                break;
        }
        base.ProcessNewStateChange(newState);
    }

    // Triggered when an agro is detected by the enemy, we then transition to the charging state and DONT anything else in this state (this is our LOCAL only agroed character object)
    private void OnEnemyAgroTriggered(GameObject detectedCharacterHitBox)
    {
        TryStateChange(EnemyStates.charging);
        if (currentState == EnemyStates.charging)
        {
            // Set only if the state change went through, so a refused change leaves the previous
            // target untouched.
            enemyChargingScript.TargetCharacterObject = detectedCharacterHitBox;
        }
    }

    // Triggered when the agroed viking is no longer detectedfor enemy, we then transition back to the stopped state
    private void OnEnemyAgroStopped(GameObject detectedCharacterHitBox)  
    {        
        // Only losing the current target ends the charge; other characters leaving the area are
        // ignored.
        if (enemyChargingScript.TargetCharacterObject == detectedCharacterHitBox)
        {
            TryStateChange(EnemyStates.stopped);
        }
    }

    /// <summary>
    /// Writes base points, label, coin and damage multiplier to both weak points; only the charging
    /// head triples damage.
    /// </summary>
    private void ChangePointsValues(bool isCharging)
    {
        if (isCharging)
        {
            bodyWeakPointScoreScript.basePoints = _chargingBasePoints;
            bodyWeakPointScoreScript.headHitBox = false;
            // The inspector label fields are not used here; the label strings are fixed in code.
            bodyWeakPointScoreScript.weakPointLabel = " In Flight";
            bodyWeakPointScoreScript.coin = 1;
            bodyWeakPointScoreScript.damageMultiplier = 1;

            headWeakPointScoreScript.basePoints = _chargingHeadPoints;
            headWeakPointScoreScript.headHitBox = true;
            headWeakPointScoreScript.weakPointLabel = " In Flight";
            headWeakPointScoreScript.coin = 1;
            headWeakPointScoreScript.damageMultiplier = 3;
        }
        else
        {                      
            bodyWeakPointScoreScript.basePoints = _staticBasePoints;
            bodyWeakPointScoreScript.headHitBox = false;
            bodyWeakPointScoreScript.weakPointLabel = "";
            bodyWeakPointScoreScript.coin = 1;
            bodyWeakPointScoreScript.damageMultiplier = 1;

            headWeakPointScoreScript.basePoints = _staticHeadPoints;
            headWeakPointScoreScript.headHitBox = true;
            headWeakPointScoreScript.weakPointLabel = "";
            headWeakPointScoreScript.coin = 1;
            headWeakPointScoreScript.damageMultiplier = 1;
        }        
    }
}
