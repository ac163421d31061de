using UnityEngine;

//Script utilisé pour piloter l'animation violette de camera lorsque le temps est actuellement arrêté
public class CameraEffect : MonoBehaviour {

    Animator cameraAnimator;

    // Use this for initialization
    void Start() {
        cameraAnimator = GetComponent<Animator>();
    }

    /// <summary>
    /// Triggers must match parameter names in the camera's Animator controller.
    /// </summary>
    public void GotoDark() {
        cameraAnimator.SetTrigger("DarkEffect");
    }
    public void GotoIdle() {
        cameraAnimator.SetTrigger("Idle");
    }
}
