using UnityEngine;

//Attaché au prefab de particule qui se détruit tout seul lorsqu'il ne produit plus de particules à l'écran
public class ParticleFx : MonoBehaviour {
    ParticleSystem particle;
    // Use this for initialization
    void Awake() {
        particle = GetComponent<ParticleSystem>();
    }

    // Use this for initialization
    void OnEnable() {
        particle.Play();
    }

    // Update is called once per frame
    void Update() {
        // Returns to the fx pool once no particles remain alive.
        if (!particle.IsAlive()) {
            Debug.LogError("REMOVE");
            PoolManager.Instance.FxPool.PoolObject(gameObject);
        }
    }
}
