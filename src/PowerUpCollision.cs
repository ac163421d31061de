/*
 * Raises PowerUpCollidedEvent whenever any 2D collider enters this object's trigger, without
 * checking what the other collider is.
 */
using UnityEngine;

public class PowerUpCollision : MonoBehaviour
{
    [HideInInspector]
    public UnityEngine.Events.UnityEvent PowerUpCollidedEvent = new UnityEngine.Events.UnityEvent();

    private void OnTriggerEnter2D(Collider2D Other)
    {
        PowerUpCollidedEvent.Invoke();
    }	
}
