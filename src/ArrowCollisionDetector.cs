/*
 * Reports by layer what an arrow's trigger collider touched, raising one event per kind of
 * contact. It also plays a pooled impact sound for ground and hazard hits. While the arrow is
 * below a fixed height, it raises the off-limit event with a null object.
 */
using UnityEngine;

public class ArrowCollisionDetector : MonoBehaviour
{
    private int enemyBodyLayer;
    private int groundLayer;
    private int offLimitLayer;
    private int hazardWeaponLayer;

    [HideInInspector]
    public GameObjectUnityEvent OnEnemyCollisionTriggerEntered = new GameObjectUnityEvent();
    [HideInInspector]
    public GameObjectUnityEvent OnGroundCollisionTriggerEntered = new GameObjectUnityEvent();
    [HideInInspector]
    public GameObjectUnityEvent OnOffLimitCollisionTriggerEntered = new GameObjectUnityEvent();
    [HideInInspector]
    public GameObjectUnityEvent OnHazardCollisionTriggerEntered = new GameObjectUnityEvent();

    void Start()
    {
        // Layer indices are resolved once by name. A missing layer name yields -1, which no
        // object's layer equals.
        enemyBodyLayer = LayerMask.NameToLayer("EnemyBodyForDamage");
        groundLayer = LayerMask.NameToLayer("Ground");
        offLimitLayer = LayerMask.NameToLayer("OffLimit");
        hazardWeaponLayer = LayerMask.NameToLayer("HazardWeapon");
    }

    void OnTriggerEnter2D(Collider2D Other)
    {
        // The layers are checked in this order, so only the first matching event fires per
        // contact.
        if (Other.gameObject.layer == enemyBodyLayer)
        {
            OnEnemyCollisionTriggerEntered.Invoke(Other.gameObject);
        }
        else if (Other.gameObject.layer == groundLayer)
        {
            OnGroundCollisionTriggerEntered.Invoke(Other.gameObject);
            var tmpAudioPlayer = PoolManager.Instance.AudioPool.GetObjectForType(PoolableObject.Types.SFX_arrowImpact_snow, false);
            tmpAudioPlayer.GetComponent<SfxLauncher>().Play();
        }
        else if (Other.gameObject.layer == hazardWeaponLayer)
        {
            OnHazardCollisionTriggerEntered.Invoke(Other.gameObject);
            var tmpAudioPlayer = PoolManager.Instance.AudioPool.GetObjectForType(PoolableObject.Types.SFX_arrowImpact_fail, false);
            tmpAudioPlayer.GetComponent<SfxLauncher>().Play();
        }
        else if (Other.gameObject.layer == offLimitLayer)
        {
            OnOffLimitCollisionTriggerEntered.Invoke(Other.gameObject);
        }
    }

    private void Update()
    {
        // This runs on every frame while the arrow stays below y = -20, so off-limit listeners can
        // receive repeated calls with a null object.
        if (transform.position.y < -20)
        {
            Debug.LogError("An arrow has gone off limit !");
            OnOffLimitCollisionTriggerEntered.Invoke(null);
        }
    }
}
