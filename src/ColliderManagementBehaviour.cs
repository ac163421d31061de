/*
 * Ties every Collider2D on this GameObject to the object's enabled state, switching them on in
 * OnEnable and off in OnDisable.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;

    public class ColliderManagementBehaviour : MonoBehaviour
    {
		
        void OnEnable()
        {
            EnableColliders();
        }
		
        void OnDisable()
        {
            DisableColliders();
        }

        public void EnableColliders()
        {
            // GetComponents looks only at this GameObject, so colliders on child objects are never
            // changed.
            Collider2D[] colliders = GetComponents<Collider2D>();
            foreach (Collider2D col in colliders)
            {
                col.enabled = true;
            }
        }

        public void DisableColliders()
        {
            Collider2D[] colliders = GetComponents<Collider2D>();
            foreach (Collider2D col in colliders)
            {
                col.enabled = false;
            }
        }
    }
