/*
 * Exposes one shared instance that gives access to the pool components on its own GameObject.
 * Awake sets the static Instance and looks up each pool, so scripts that read PoolManager.Instance
 * in their own Awake need this Awake to have run first.
 */
using UnityEngine;

public class PoolManager : MonoBehaviour
{
    [HideInInspector]
    public static PoolManager Instance = null;

    public BrickPool BrickPool { get; private set; }
    public BrickTutorialPool BrickTutorialPool { get; private set; }
    public SpawnableElementsPool SpawnableElementPool { get; private set; }  
    public VikingPool VikingPool { get; private set; }
    public FxPool FxPool { get; private set; }
    public ProjectilePool ProjectilePool { get; private set; }
    public ScoringFeedbackPool ScoringFeedbackPool { get; private set; }
    public AudioPool AudioPool { get; private set; }
	
    private void Awake()
    {
        // Only the first PoolManager to wake becomes Instance; any later one still fills its own
        // properties.
        if (Instance == null)
        {
            Instance = this;
        }

        // GetComponent returns null for any pool type that is missing from this GameObject.
        BrickPool = GetComponent<BrickPool>();
        BrickTutorialPool = GetComponent<BrickTutorialPool>();
        SpawnableElementPool = GetComponent<SpawnableElementsPool>();
        VikingPool = GetComponent<VikingPool>();
        FxPool = GetComponent<FxPool>();
        ProjectilePool = GetComponent<ProjectilePool>();
        ScoringFeedbackPool = GetComponent<ScoringFeedbackPool>();
        AudioPool = GetComponent<AudioPool>();
    }
}
