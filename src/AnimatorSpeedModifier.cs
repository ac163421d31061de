using UnityEngine;
//Script utilisé par les animations physiques (Non-Spine)
public class AnimatorSpeedModifier : MonoBehaviour {

    Animator animator;

    // Use this for initialization
    void Start() {
        animator = GetComponent<Animator>();
    }

    // Update is called once per frame
    void Update() {
        animator.speed = GamePlayVariables.Instance.CurrentBulletTimeCoef;
    }
}
