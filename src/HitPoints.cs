using UnityEngine;
using UnityEngine.Events;

public class HitPoints : MonoBehaviour
{
    // VARIABLES   
    [HideInInspector]
    public ActionScoringUnityEvent OnHitPointsReachedZero = new ActionScoringUnityEvent();

    /// <summary>
    /// Resets remainingHitPoints on every enable, so pooled objects come back at full health.
    /// </summary>
    public int nbHitPoints = 1;                         // The number of HP's, constant property, this is not the runtime value, only the base (first counter initial value)
    private int remainingHitPoints;                     // The number of HP's remaining

    // Properties
    public int baseNbHitPoints
    {
        get { return nbHitPoints; }
    }

    public int RemainingHitPoints
    {
        get { return remainingHitPoints; }
    }

    // Init our HP's base value into runtime value
    private void OnEnable()
    {  
		remainingHitPoints = nbHitPoints;
    }


    // Damage this guy, and if we are out of life, kill him
    public void TakeDamage(int nbDamage = 1, ScoringModel.ActionScoringData actionScoringData = null)		// If nbDamage was not entered as a parameter, set to 1
    {
        // Negative damage heals and is not capped at the base value.
        remainingHitPoints -= nbDamage;
        if (remainingHitPoints <= 0)
        {
            // Clamped at zero; every further hit at zero fires the event again.
            remainingHitPoints = 0;
            OnHitPointsReachedZero.Invoke(actionScoringData);
        }
    }
}
