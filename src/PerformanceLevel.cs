/*
 * Keeps a point total and maps it to a level through the step thresholds in GamePlayVariables.
 * When adding or removing points changes the level, it raises an event with the new level.
 */
using UnityEngine;
using UnityEngine.Events;

public class PerformanceLevel : MonoBehaviour {

    [HideInInspector]
    public IntUnityEvent CurrentPerformanceLevelUpdatedEvent = new IntUnityEvent();

    [SerializeField]
    int currentPoints;

    public int CurrentPerformanceLevel
    {
        get
        {
            // Returns the highest index whose threshold the scaled points reach. With steps {0,
            // 100, 300}, a scoreOnTimeTic of 10 and 15 points (150), the level is 1. Below every
            // step, the level stays 0.
            int currentLevel = 0;
            for (int i = 0; i < GamePlayVariables.Instance.performanceTimeSteps.Length; i++)
            {
                if(currentPoints * GamePlayVariables.Instance.scoreOnTimeTic >= GamePlayVariables.Instance.performanceTimeSteps[i])
                {
                    currentLevel = i;
                }
            }

            return currentLevel;
        }
    }

    public void AddOrSubtractPoints(int amount)
    {
        int prevLevel = CurrentPerformanceLevel;
        currentPoints += amount;
        int curLevel = CurrentPerformanceLevel;

        if(curLevel != prevLevel)
        {
            // Only the new level is passed, so a jump across several steps raises a single event.
            CurrentPerformanceLevelUpdatedEvent.Invoke(curLevel);
        }
    }

    public void ForcedChangeCurrentLevel(int levelToReach)
    {
        // Points are set just past the step threshold (steps count points times scoreOnTimeTic),
        // and no event is raised.
        currentPoints = Mathf.CeilToInt(GamePlayVariables.Instance.performanceTimeSteps[levelToReach] / GamePlayVariables.Instance.scoreOnTimeTic) + 1;
    }
}
