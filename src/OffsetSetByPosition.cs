/*
 * Publishes this object's world position as the global arrow launch offset every frame.
 */
using UnityEngine;

public class OffsetSetByPosition : MonoBehaviour
{
    private void Update()
    {
        GamePlayVariables.Instance.arrowLaunchOffset = transform.position;
    }
}
