using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Raises an event when the enemy falls below the level.
/// </summary>
public class EnemyDiesIfFall : MonoBehaviour
{

    /// <summary>
    /// The on suicide event.
    /// </summary>
    [HideInInspector]
    public UnityEvent OnSuicide = new UnityEvent();

    // Use this for initialization
    private void Start()
    {
    }

    private void Update()
    {
        // Fires every frame while below -25, not once, so listeners must tolerate repeats.
        if (gameObject.transform.position.y <= -25.0f)
        {
            OnSuicide.Invoke();
        }
    }
}
