using UnityEngine;

//Déplace l'effet d'atterissage en fonction de la vitesse actuelle du monde 
//=> donc désynchronisé avec l'animation normale du saut du joueur si un bullet time est actif
public class ShockWaveFx : MonoBehaviour
{

    float lifeTime = 1;

    Animator animator;

    // Use this for initialization
    void Awake()
    {
        animator = GetComponent<Animator>();
    }

    // Use this for initialization
    void OnEnable()
    {
        // Reset on each reuse, because pooled objects keep their old value.
        lifeTime = 1;
    }

    // Update is called once per frame
    void Update()
    {
        transform.Translate(GamePlayVariables.Instance.WorldMoveDirection * GamePlayVariables.Instance.WorldSpeed * Time.deltaTime * GamePlayVariables.Instance.CurrentBulletTimeCoef);

        // Lifetime leaves out the bullet-time coefficient, so it lasts one second even during slow motion
        // while movement is slowed.
        lifeTime -= Time.deltaTime;
        if (lifeTime <= 0)
        {
            PoolManager.Instance.FxPool.PoolObject(gameObject);
        }
    }

    public void OnAnimationDone()
    {
    }
}
