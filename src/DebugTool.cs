using UnityEngine;

//Script à ajouter à un gameObject dans le jeu pour un effet de breakpoint programmé (bloque indépendant du framerate)
public class DebugTool : MonoBehaviour {
    /// <summary>
    /// Counts down in real seconds from errorFreq; with errorFreq 10 an error log fires every 10
    /// seconds whatever the framerate.
    /// </summary>
    float currentTime;
    public float errorFreq = 10;

    // Use this for initialization
    void Start() {
        currentTime = errorFreq;
    }

    // Update is called once per frame
    void Update() {
        currentTime -= Time.deltaTime;
        if (currentTime <= 0) {
            Debug.LogError("STOP");
            currentTime = errorFreq;
        }
    }
}
