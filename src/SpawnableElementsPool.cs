/*
 * Pool for spawnable elements; it only supplies its container object name.
 */
using UnityEngine;

public class SpawnableElementsPool : AbstractObjectPool
{
    protected override string GetPoolContainerObjectName()
    {
        return "SpawnableElementsPool";
    }

}
