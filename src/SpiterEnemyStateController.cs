using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Spitter enemy: agro switches it to spitting, losing agro brings it back to stopped.
/// </summary>
public class SpiterEnemyStateController : EnemyStateController {
    // Variables
    private EnemyAgroDetectionArea enemyAgroDetectionAreaScript;
    private EnemySpitting enemySpittingScript;
    private GameObject targetCharacterHitBox;

    // By default, lock all the components, and will unlock them in the wake up phase lately
    protected override void Awake()
    {
        base.Awake();
        enemyAgroDetectionAreaScript = GetComponentInChildren<EnemyAgroDetectionArea>();
        // Listeners are added once in Awake, so pooling and re-enabling never adds duplicates.
        enemyAgroDetectionAreaScript.OnEnemyAgroTriggeredEvent.AddListener(OnEnemyAgroTriggered);
        enemyAgroDetectionAreaScript.OnEnemyAgroStoppedEvent.AddListener(OnEnemyAgroStopped);        
        enemyAgroDetectionAreaScript.enabled = false;
        enemySpittingScript = GetComponent<EnemySpitting>();
    }

	protected override void OnEnable()
    {
        base.OnEnable();
        enemyAgroDetectionAreaScript.enabled = true;
        // Clearing the countdown makes a reused enemy spit immediately on its first spitting
        // frame.
        enemySpittingScript.Reset();
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        enemyAgroDetectionAreaScript.enabled = false;
    }

    protected override void OnStateCycle() {
        base.OnStateCycle();
        switch (currentState) {
            // TryToSpit subtracts frame time, so it must run every state cycle, not only on entry.
            case EnemyStates.spitting:          // Spitting animation must happen in update cycle
                enemySpittingScript.TryToSpit();    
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
            case EnemyStates.spitting:          // This state is not meant to interrupt the enemy's death, so if we are dead do not accept this change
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
            case EnemyStates.spitting:       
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
                enemySpittingScript.enabled = false;
                break;

            case EnemyStates.attacking:
                enemyAgroDetectionAreaScript.enabled = false;
                enemySpittingScript.enabled = true;
                break;

            case EnemyStates.damaged:
                enemyAgroDetectionAreaScript.enabled = false;
                enemySpittingScript.enabled = false;
                break;

            case EnemyStates.dead:
                // Projectiles go first, while the spitting component is still usable, so none
                // outlive the dead enemy.
                enemySpittingScript.RemoveSpitedProjectiles();
                enemyAgroDetectionAreaScript.enabled = false;
                enemySpittingScript.enabled = false;
                break;

            case EnemyStates.spitting:
                enemyAgroDetectionAreaScript.enabled = false;
                enemySpittingScript.enabled = true;
                break;
        }
        // The base runs after these toggles, unlike in ShieldMediumStateController, which does not
        // call it.
        base.ProcessNewStateChange(newState);
    }

    // Triggered when an agro is detected by the enemy, we then transition to the spitting state and DONT anything else in this state (this is our LOCAL only agroed character object)
    private void OnEnemyAgroTriggered(GameObject detectedCharacterHitBox)
    {
        TryStateChange(EnemyStates.spitting);
        // The state change may be refused, for example when dead, so the target is stored only
        // when it was accepted.
        if (currentState == EnemyStates.spitting)
        {
            enemySpittingScript.AgroedCharacterObject = detectedCharacterHitBox;
        }
    }

    // Triggered when the agroed viking is no longer detectedfor enemy, we then transition back to the stopped state
    private void OnEnemyAgroStopped(GameObject detectedCharacterHitBox)  
    {        
        // Only the character that caused the agro can end it; another character leaving the area
        // is ignored.
        if (enemySpittingScript.AgroedCharacterObject == detectedCharacterHitBox)
        {
            TryStateChange(EnemyStates.stopped);
        }
    }

	protected override void OnObjectPooled()
	{
        base.OnObjectPooled();

        // Nothing
    }
}
