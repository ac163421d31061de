/*
 * Scrolls the world each frame by moving every direct child that carries a WorldBrickDefinition,
 * and can shift all children at once along x.
 */
using UnityEngine;

public class WorldBrickMove : MonoBehaviour
{
    void Update()
    {
        foreach (Transform child in gameObject.transform)
        {
            WorldBrickDefinition worldBrick = child.GetComponent<WorldBrickDefinition>();
            if (worldBrick)
            {
                // Move child
                child.transform.Translate(GamePlayVariables.Instance.WorldMoveDirection * GamePlayVariables.Instance.WorldSpeed * Time.deltaTime * GamePlayVariables.Instance.CurrentBulletTimeCoef);
            }
        }
    }

    public void TranslateOnX(float deltaX)
    {
        foreach (Transform child in gameObject.transform)
        {
            // Translate works in each child's local space here, and it moves children with or
            // without a WorldBrickDefinition.
            child.transform.Translate(new Vector3(deltaX, 0));
        }
    }
}
