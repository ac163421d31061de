/*
 * Spins the object each frame by eulerAnle degrees per second.
 */
using UnityEngine;

public class RotateElement : MonoBehaviour
{

    [SerializeField]
    private Vector3 eulerAnle;

    void Update()
    {
        transform.Rotate(eulerAnle * Time.deltaTime);
    }
}
