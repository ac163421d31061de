using UnityEngine;
using Spine.Unity;
using UnityEngine.Events;

/// <summary>
/// Fires pooled projectiles at a fixed interval scaled by bullet time, spawning each one on the
/// attack animation's "Spit" event.
/// </summary>
public class EnemySpitting : MonoBehaviour 
{
    [HideInInspector]
    public UnityEvent OnEnemyPassedTargetEvent = new UnityEvent();

    private float nextSpitCountdown;                                                                    // This counter tracks time remaining until next projectile is fired

    // To initialize in the inspector
    [SerializeField]
    private float SpittingAnimationDuration = 0.3f;                                                     // How long the spitting animation last
    [SerializeField]
    private float delayBetweenSpit = 1.0f;                                                              // How long the enemy takes to spit again

    // To fill in in the inspector
    [SerializeField]
    private GameObject projectilePrefab;    
    [SerializeField]
    private float projectileLaunchXOffset;                                                                  // For proper projectile trajectory on Xaxis
    [SerializeField]                                                                                        
    private float projectileLaunchYOffset;                                                                  // For proper projectile trajectory on Yaxis

    private GameObject projectileContainer;
    private Vector3 projectileSpawnPos;
    private SkeletonAnimation skeleton;

    // PROPERTIES   
    public GameObject AgroedCharacterObject
    {
        get
        {
            return agroedCharacterObject;
        }

        set
        {
            agroedCharacterObject = value;
        }
    }

    // PRIVATE VARIABLES
    private GameObject agroedCharacterObject;                                                         // The character the Enemy has agro'ed to

    // UNITY LIFECYCLE
    void Start() 
    {        
        skeleton = transform.Find("Charset").GetComponent<SkeletonAnimation>();
        skeleton.state.Event += HandleEvent;

        // Fails early at start rather than on the first spit, when the pool would be asked for a
        // projectile.
        if (projectilePrefab == null)
        {
            throw new MissingReferenceException("projectilePrefab has not been filled");
        }
        if (projectileContainer == null)
        {
            projectileContainer = new GameObject("ProjectileContainer");
            // The container sits at the scene root so projectiles keep their world position when
            // this enemy moves or is pooled.
            projectileContainer.transform.SetParent(null);
        }
    }

	internal void Reset()
	{
        nextSpitCountdown = 0;
	}

    public void TryToSpit() 
    {       
        // Bullet time slows the countdown; with a coefficient of 0.5, a 1.0 delay takes two
        // seconds.
        nextSpitCountdown -= Time.deltaTime * GamePlayVariables.Instance.CurrentBulletTimeCoef;
        if (nextSpitCountdown <= 0) 
        {
            PlaySpittingAnimation();
            // Adding the delay instead of resetting keeps the overshoot, so frame jitter does not
            // drift the spit rate; a countdown of 0 after Reset spits at once.
            nextSpitCountdown += delayBetweenSpit;
        }
        
    }

    // Plays the spitting animation, the projectile itself is spawned on the animation's "Spit" event
    public void PlaySpittingAnimation() 
    {
        skeleton.state.SetAnimation(0, "attack", false);
    }

    // Destroys any remaining spitted projectiles
    public void RemoveSpitedProjectiles() {
        if (projectileContainer != null) {
            // Walks backwards: each child is reparented out of the container while the loop runs.
            for (int i = projectileContainer.transform.childCount - 1; i >= 0; i--) {
                Transform t = projectileContainer.transform.GetChild(i);
                if (t.GetComponent<EnemySpiterProjectileWeaponController>() != null) {
                    t.SetParent(null);
                    t.GetComponent<EnemySpiterProjectileWeaponController>().DestroyProjectile();
                }
                else {
                    PoolManager.Instance.ProjectilePool.PoolObject(t.gameObject);
                }               
            }
            // The container is destroyed with any children still in it; the next spit creates a
            // new one.
            Destroy(projectileContainer);
        }                
    }

    private void HandleEvent(Spine.TrackEntry entry, Spine.Event e) 
    {
        // The spawn is skipped when the enemy is inactive, so a late Spine event never spawns from
        // a pooled enemy.
        if (e.Data.Name == "Spit" && gameObject.activeInHierarchy) 
        {
            SpitNewFireSkull();
        }
    }

    // Spawns a new projectile at the enemy's position
    private void SpitNewFireSkull() 
    {
        // Offsets are world space and do not flip with the enemy's facing.
        projectileSpawnPos = this.transform.position; projectileSpawnPos.x += this.projectileLaunchXOffset; projectileSpawnPos.y += this.projectileLaunchYOffset;                             // So that projectile spawns on the side of the birdy facing ground   
        GameObject projectile = PoolManager.Instance.ProjectilePool.GetObjectForType(PoolableObject.Types.Enemy_Spiter_Projectile, false);
        projectile.transform.position = projectileSpawnPos;
        if (projectileContainer == null) {
            projectileContainer = new GameObject("ProjectileContainer");
            projectileContainer.transform.SetParent(null);
        }
        projectile.transform.SetParent(projectileContainer.transform);
    }
}
