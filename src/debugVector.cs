/*
 * Debug overlay that draws a vector between two UI markers. It stays active only in debug mode
 * when it is GamePlayVariables' debugShootTools. Setting endPoint redraws the arrow, but setting
 * depPoint alone does not.
 */
using UnityEngine;

public class debugVector : MonoBehaviour
{
    public Vector3 depPoint
    {
        get
        {
            return _dep.position;
        }
        set
        {
            _dep.position = value;
        }
    }

    public Vector3 endPoint
    {
        get
        {
            return _end.position;
        }
        set
        {
            _end.position = value;
            SetVectorPos();
        }
    }

    public Vector3 referenceVector = new Vector3(0, 1, 0);

    [SerializeField]
    RectTransform _dep;
    [SerializeField]
    RectTransform _end;
    [SerializeField]
    RectTransform vectorRepresentant;
    [SerializeField]
    public DebugVectorTwo vectorFromCharacter;


    // Use this for initialization
    void Start()
    {
        if (GamePlayVariables.Instance.debugMode && GamePlayVariables.Instance.debugShootTools == this)
        {
            gameObject.SetActive(true);
            _dep.gameObject.SetActive(true);
            _end.gameObject.SetActive(true);
            vectorRepresentant.gameObject.SetActive(true);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    void SetVectorPos()
    {
        // Midpoint of the markers: dep - (dep - end)/2 = (dep + end)/2. For example, dep (0,0,0)
        // and end (10,0,0) give (5,0,0).
        vectorRepresentant.position = (_dep.transform.position - (_dep.transform.position - _end.transform.position) / 2);
        vectorRepresentant.LookAt(_end.transform, referenceVector);
        // The child bar is 20 wide and 1.3 times the marker distance long, so a distance of 10
        // gives 13.
        vectorRepresentant.GetChild(0).GetComponent<RectTransform>().sizeDelta = new Vector2(20, 1.3f * (_dep.transform.position - (_end.transform.position)).magnitude);
    }
}
