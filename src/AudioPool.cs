/*
 * Object pool whose only customization is its container object's name.
 */
using UnityEngine;

public class AudioPool : AbstractObjectPool
{
    protected override string GetPoolContainerObjectName()
    {
        return "AudioPool";
    }
}
