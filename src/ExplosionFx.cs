using UnityEngine;

//Attaché au prefab du sprite de mort des ennemis qu'il rend au pool à la fin de son animation
public class ExplosionFx : MonoBehaviour {

    /// <summary>
    /// Scrolls with the world at the slow-motion factor so the effect stays fixed to the ground.
    /// </summary>
    void Update() {
        transform.Translate(GamePlayVariables.Instance.WorldMoveDirection * GamePlayVariables.Instance.WorldSpeed * Time.deltaTime * GamePlayVariables.Instance.CurrentBulletTimeCoef);
    }

    /// <summary>
    /// Called from an animation event; the object returns to the fx pool it came from.
    /// </summary>
    public void OnAnimationDone() {
        PoolManager.Instance.FxPool.PoolObject(gameObject);
    }
}
