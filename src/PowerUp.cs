/*
 * Turns a collision reported by a child PowerUpCollision into a pickup. It spawns a pickup effect
 * at the power-up's position and raises OnPowerUpCollectedEvent with its own GameObject. The
 * listener is wired in Awake, which throws when no such script is found.
 */
using UnityEngine;
using UnityEngine.Analytics;

public class PowerUp : MonoBehaviour
{
    private PowerUpCollision powerUpCollisionScript;

    [HideInInspector]
    public GameObjectUnityEvent OnPowerUpCollectedEvent = new GameObjectUnityEvent();

    private void Awake()
    {
        // GetComponentInChildren also checks this GameObject itself.
        powerUpCollisionScript = GetComponentInChildren<PowerUpCollision>();

        if(powerUpCollisionScript == null)
        {
            throw new MissingComponentException("The powerup " + transform.name + " doesn't have any PowerUpCollision script in any of its children");
        }

        powerUpCollisionScript.PowerUpCollidedEvent.AddListener(OnPowerUpIconCollided);
    }

    /// <summary>
    /// Fetches the effect with onlyPooled false, so the pool instantiates a new one when its slot
    /// is empty instead of returning null.
    /// </summary>
    void OnPowerUpIconCollided()
    {
        // Instantiate pickup fx
        GameObject pickupFx = PoolManager.Instance.FxPool.GetObjectForType(PoolableObject.Types.FX_GetPowerUp, false);
        pickupFx.transform.position = transform.position;

        OnPowerUpCollectedEvent.Invoke(this.gameObject);
    }
}
