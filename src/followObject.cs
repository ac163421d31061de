using UnityEngine;

/// <summary>
/// Keeps this object on the position of objectToFollow, e.g. a launch sound riding along with its
/// arrow.
/// </summary>
public class followObject : MonoBehaviour
{
    public GameObject objectToFollow;

    // LateUpdate, so the position is taken after the followed object has moved this frame.
    void LateUpdate()
    {
        if (objectToFollow != null)
        {
            transform.position = objectToFollow.transform.position;
        }
    }
}
