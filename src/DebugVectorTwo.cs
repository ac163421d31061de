/*
 * Each frame turns this object to face toLookAt, using referenceVector as up; it does nothing
 * while toLookAt is unset.
 */
using UnityEngine;

public class DebugVectorTwo : MonoBehaviour {
    public GameObject toLookAt;
    public Vector3 referenceVector = Vector3.up;

    private void Update() {
        if (toLookAt != null) {
            transform.LookAt(toLookAt.transform.position, referenceVector);
        }
    }
}
