/*
 * Moves the object every frame along the world's move direction, so it scrolls at the world's
 * speed scaled by the bullet-time coefficient.
 */
using UnityEngine;

public class MoveWithWorld : MonoBehaviour
{
    private void Update()
    {
        // E.g. speed 10, coefficient 0.5 and a 0.02 s frame give 10 × 1.1 × 0.02 × 0.5 = 0.11
        // units; Translate works in local space by default.
        transform.Translate(GamePlayVariables.Instance.WorldMoveDirection * 1.1f * GamePlayVariables.Instance.WorldSpeed * Time.deltaTime * GamePlayVariables.Instance.CurrentBulletTimeCoef);
    }
}
