/*
 * Tracks the power-ups in effect and their remaining time, and raises events when an effect should
 * start, is refreshed or ends. Two parallel lists hold the type and the time at the same index.
 * AddPowerUp either appends a pair or refreshes an existing one, and Update counts every time down
 * each frame. TerminatePowerUp raises the end event for a pair and then removes it.
 */
using UnityEngine;
using System.Collections.Generic;

public class PowerUpsModel : MonoBehaviour
{
    /// <summary>
    /// Entries are unique by type, because AddPowerUp refreshes an existing entry instead of adding
    /// a second one.
    /// </summary>
    private List<PoolableObject.Types>  currentlyActivePowerUps;
    private List<float>                 currentlyActivePowerUpsRemainingTime;

    [HideInInspector]
    public PoolableObjectTypeUnityEvent ActivatePowerUpEffectRequestedEvent = new PoolableObjectTypeUnityEvent();
    [HideInInspector]
    public PoolableObjectTypeUnityEvent OnPowerUpEffectTerminatedEvent = new PoolableObjectTypeUnityEvent();
    [HideInInspector]
    public PoolableObjectTypeUnityEvent OnPowerUpEffectUpdatedEvent = new PoolableObjectTypeUnityEvent();

    private void Awake()
    {
        currentlyActivePowerUps = new List<PoolableObject.Types>();
        currentlyActivePowerUpsRemainingTime = new List<float>();
    }

    private void Update()
    {
        int powerUpCount = currentlyActivePowerUpsRemainingTime.Count;

        // Iterating backward lets TerminatePowerUp remove entry i without shifting entries not yet
        // visited.
        for(int i = powerUpCount - 1 ; i >= 0 ; i--)
        {
            currentlyActivePowerUpsRemainingTime[i] -= Time.deltaTime;

            // A time that reaches zero ends the effect in the same frame.
            if(currentlyActivePowerUpsRemainingTime[i] <= 0f)
            {
                TerminatePowerUp(i);
            }
        }
    }

    public void AddPowerUp(PoolableObject.Types powerUpType)
    {
        // Picking up a type that is already active resets its time to the full duration rather
        // than adding to it, e.g. 1.2 s left and a duration of 5 give 5, not 6.2; only a new type
        // raises the activation request.
        int matchingIndex = currentlyActivePowerUps.IndexOf(powerUpType);

        if(matchingIndex < 0)
        {
            // No matching power to in our collection, add it
            currentlyActivePowerUps.Add(powerUpType);
            currentlyActivePowerUpsRemainingTime.Add(GetPowerUpDurationByType(powerUpType));

            ActivatePowerUpEffectRequestedEvent.Invoke(powerUpType);
        }
        else
        {
            // Already have this power up in our active list, overwrite the remaining time with new value
            currentlyActivePowerUpsRemainingTime[matchingIndex] = GetPowerUpDurationByType(powerUpType);

            OnPowerUpEffectUpdatedEvent.Invoke(powerUpType);
        }
    }

    /// <summary>
    /// Each active effect gets its terminated event, and the lists end up empty.
    /// </summary>
    public void ResetAll()
    {
        for(int i = currentlyActivePowerUps.Count - 1 ; i >= 0 ; i--)
        {
            TerminatePowerUp(i);
        }
    }

    public float GetPowerUpDurationByType(PoolableObject.Types powerUpType)
    {
        // Types other than the four power-ups get this default of 5 seconds.
        float returnValue = 5f;

        switch(powerUpType)
        {
            case PoolableObject.Types.PowerUp_BulletTime:
                // Each power-up's duration comes from the shared duration table at that power-up's
                // current level.
                returnValue = GamePlayVariables.Instance.powerUpsDuration[GamePlayVariables.Instance.bulletTimeLvl];
                break;
            case PoolableObject.Types.PowerUp_TNT:
                returnValue = GamePlayVariables.Instance.powerUpsDuration[GamePlayVariables.Instance.TntLvl];
                break;
            case PoolableObject.Types.PowerUp_MultipleShot:
                returnValue = GamePlayVariables.Instance.powerUpsDuration[GamePlayVariables.Instance.MultipleLvl];
                break;
            case PoolableObject.Types.PowerUp_Guide:
                returnValue = GamePlayVariables.Instance.powerUpsDuration[GamePlayVariables.Instance.GuideLvl];
                break;
            default:
                break;
        }

        return returnValue;
    }

    private void TerminatePowerUp(int powerUpIndex)
    {
        // The event is raised before removal, so the index still refers to the ending entry while
        // listeners run.
        OnPowerUpEffectTerminatedEvent.Invoke(currentlyActivePowerUps[powerUpIndex]);
        currentlyActivePowerUps.RemoveAt(powerUpIndex);
        currentlyActivePowerUpsRemainingTime.RemoveAt(powerUpIndex);
    }
}
