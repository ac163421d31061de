using UnityEngine;

//Script utilisé par la plupart des sprites du jeu
public class SpineSpeedModifier : MonoBehaviour {

    Spine.Unity.SkeletonAnimation skeletonAnimation;

    [SerializeField]
    bool notSlowedOnBulletTime;

    // Use this for initialization
    void Start () {
        skeletonAnimation = GetComponent<Spine.Unity.SkeletonAnimation>();
	}
	
	// Update is called once per frame
	void Update () {
        //Sync sur le monde
        if (!notSlowedOnBulletTime)
        {
            // A coefficient of 0 or less falls back to normal speed instead of freezing the
            // skeleton.
            if (GamePlayVariables.Instance.CurrentBulletTimeCoef > 0)
            {
                skeletonAnimation.state.TimeScale = GamePlayVariables.Instance.CurrentBulletTimeCoef;
            }
            else
            {
                skeletonAnimation.state.TimeScale = 1;
            }
        }
        else
        {
            //Pas sync sur le monde
            if (!GamePlayVariables.Instance.WorldIsMoving)
            {
                skeletonAnimation.state.TimeScale = 1;
            }
        }
    }
}
