/*
 * Supplies the container name VikingPool to the AbstractObjectPool it extends.
 */
using UnityEngine;

public class VikingPool : AbstractObjectPool
{
    protected override string GetPoolContainerObjectName()
    {
        return "VikingPool";
    }
}
