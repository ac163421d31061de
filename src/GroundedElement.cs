/*
 * While activateReplacement is set, each Update looks for ground-layer colliders within radius 1.
 * On a hit it snaps the object's height to the top of the first collider returned, copies that
 * collider's ColliderSortingLayer onto every listed mesh and sprite, and clears the flag so
 * placement runs once. With nothing in range, it keeps checking every frame.
 */
using UnityEngine;
using UnityEngine.Tilemaps;

using System.Collections.Generic;

public class GroundedElement : MonoBehaviour
{
    public bool activateReplacement;

    [SerializeField] bool _drawGizmo;

    [SerializeField]    private LayerMask groundLayer;
    [SerializeField]    List<MeshRenderer> _meshes;
    [SerializeField]    List<SpriteRenderer> _Sprites;

    private void Update()
    {
        if (activateReplacement)
        {
            // Set Promo Billboard to closest platform Height + SortingLayer / Order
            Collider2D[] platformsInRange = Physics2D.OverlapCircleAll(transform.position, 1.0f, groundLayer);
            if (platformsInRange.Length > 0)
            {
                Vector3 newPos = new Vector3(transform.position.x, platformsInRange[0].bounds.max.y, transform.position.z);
                transform.position = newPos;
                for (int i = 0; i < _meshes.Count; i++)
                {
                    _meshes[i].sortingLayerName = platformsInRange[0].GetComponent<ColliderSortingLayer>().sortingLayer.ToString();
                    // Orders run -1, -2, … by list position, so earlier entries draw above later
                    // ones, and all of them sit behind order 0.
                    _meshes[i].sortingOrder = -i - 1;
                }
                for (int i = 0; i < _Sprites.Count; i++)
                {
                    _Sprites[i].sortingLayerName = platformsInRange[0].GetComponent<ColliderSortingLayer>().sortingLayer.ToString();
                    _Sprites[i].sortingOrder = -i - 1;
                }
                activateReplacement = false;
            }
        }
    }

    private void OnDrawGizmos()
    {
        if (_drawGizmo)
        {
            Gizmos.color = Color.blue;
            Gizmos.DrawWireSphere(transform.position, 1f);
        }
    }
}
