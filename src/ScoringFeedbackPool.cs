/*
 * Pool of scoring feedback objects whose container object is named ScoringFeedbackPool.
 */
using UnityEngine;

public class ScoringFeedbackPool : AbstractObjectPool
{
    protected override string GetPoolContainerObjectName()
    {
        return "ScoringFeedbackPool";
    }
}
