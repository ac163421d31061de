/*
 * In Start, places four limit transforms once at the midpoints of the screen edges, 15 units in
 * front of Camera.main, using viewport points: top (0.5, 1), bottom (0.5, 0), back (0, 0.5) and
 * far (1, 0.5).
 */
using UnityEngine;

public class OffScreenLimitManager : MonoBehaviour {

    [SerializeField]
    Camera _mainCamera;
    [SerializeField]
    Canvas _scoringCanvas;

    [SerializeField]
    Transform _topLimit, _bottomLimit, _backLimit, _farLimit;

    [SerializeField]
    float offSet = 50;

    // Use this for initialization
    void Start () {  
        _topLimit.position = Camera.main.ViewportToWorldPoint(new Vector3(0.5f, 1, 15));
        _bottomLimit.position = Camera.main.ViewportToWorldPoint(new Vector3(0.5f, 0, 15));
        _backLimit.position = Camera.main.ViewportToWorldPoint(new Vector3(0, 0.5f, 15));
        _farLimit.position = Camera.main.ViewportToWorldPoint(new Vector3(1, 0.5f, 15));
    }
}
