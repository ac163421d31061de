using UnityEngine;

//Script qui contrôle le sprite de combo qui apparaît derrière le joueur en cas de kill multiple
public class ComboEffectOnPlayer : MonoBehaviour {
    Animator flameAnimator;


    // Use this for initialization
    void Start() {
        flameAnimator = transform.Find("ComboEffect").GetComponent<Animator>();
    }

    /// <summary>
    /// Only retriggers when the multiplier changes, so repeated calls with the same value do not
    /// restart the animation.
    /// </summary>
    public void ChangeFlameEffect(int multiplier)
    {
        if (flameAnimator.GetInteger("multiplier") != multiplier)
        {
            flameAnimator.SetInteger("multiplier", multiplier);
            flameAnimator.SetTrigger("Change");
        }
    }
}
