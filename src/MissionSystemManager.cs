using UnityEngine;

/// <summary>
/// Holds kill-count settings and the end-screen reference; this component has no behaviour of its
/// own.
/// </summary>
public class MissionSystemManager : MonoBehaviour {

    public GameObject CanvasEndScreen;
    public int NumberOfKills;
    public int RequiredKills;
    public bool EndScreenPopped;

    // Use this for initialization
    void Start () {
    }

    // Update is called once per frame
    void Update () {

	}
}
