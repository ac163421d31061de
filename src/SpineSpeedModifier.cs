using UnityEngine;

//Script utilisé par la plupart des sprites du jeu
public class SpineSpeedModifier : MonoBehaviour {

    Spine.Unity.SkeletonAnimation skeleton;

    [SerializeField]
    bool notSlowedOnBulletTime;

    // Use this for initialization
    void Start () {
        skeleton = GetComponent<Spine.Unity.SkeletonAnimation>();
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
                skeleton.state.TimeScale = GamePlayVariables.Instance.CurrentBulletTimeCoef;
            }
            else
            {
                skeleton.state.TimeScale = 1;
            }
        }
        else
        {
            //Pas sync sur le monde
            if (!GamePlayVariables.Instance.WorldIsMoving)
            {
                skeleton.state.TimeScale = 1;
            }
        }
    }
}
