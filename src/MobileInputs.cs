/*
 * Splits the touch screen into a shot area and a tap area, and exposes their state through
 * read-only properties. The two areas sit side by side through normalized anchors. splittingRatio
 * sets where the split falls and Invert sets which side each area takes, and both setters lay the
 * zones out again at once. Every getter passes straight through to a field or event on one of the
 * two areas.
 */
using UnityEngine;
using UnityEngine.Events;

public class MobileInputs : MonoBehaviour {

    [SerializeField]
    private MobileJoyPad.ShotArea _shotArea;
    [SerializeField]
    private MobileJoyPad.TapArea _tapArea;

    private bool _inverted;

    public bool Invert
    {
        set
        {
            _inverted = value;
            resizeZones();
        }
    }

    /// <summary>
    /// This value has no effect until one of the setters runs; before that, the anchors keep
    /// whatever values they already had.
    /// </summary>
    private float _splittingRatio = 0.7f;

    public float splittingRatio
    {
        set
        {
            // Clamped to the range 0 to 1. For example, 1.3 becomes 1, which gives the shot area
            // the whole width in either layout.
            _splittingRatio = Mathf.Max(0, Mathf.Min(1, value));
            resizeZones();
        }
    }

    #region GET UI INFOS
    public bool IsMoving
    {
        get { return _shotArea.Moved; }
    }

    public Vector2 Axis
    {
        get { return _shotArea.axis; }
    }

    public Vector2 StartPos
    {
        get { return _shotArea.StartPos; }
    }

    public Vector2 LastPos
    {
        get { return _shotArea.LastPos; }
    }

    public UnityEvent OnActionKeyPressed
    {
        get { return _tapArea.onPress; }
    }

    public UnityEvent OnActionKeyReleased
    {
        get { return _tapArea.onRelease; }
    }

    public bool ActionKey
    {
        get { return _tapArea.pressed;}
    }
    #endregion

    /// <summary>
    /// With a ratio of 0.7, the shot area spans x from 0 to 0.7 and the tap area from 0.7 to 1.
    /// Inverted, the tap area takes 0 to 0.3 and the shot area 0.3 to 1. Either way, the shot area
    /// keeps 70 percent of the width.
    /// </summary>
    private void resizeZones()
    {
        if (_inverted)
        {
            _tapArea.rectTransform.anchorMin = new Vector2(0, 0);
            _tapArea.rectTransform.anchorMax = new Vector2(1 - _splittingRatio, 1);
            _shotArea.rectTransform.anchorMin = new Vector2(1 - _splittingRatio, 0);
            _shotArea.rectTransform.anchorMax = new Vector2(1, 1);
        }
        else
        {
            _tapArea.rectTransform.anchorMin  = new Vector2(_splittingRatio, 0);
            _tapArea.rectTransform.anchorMax  = new Vector2(1, 1);
            _shotArea.rectTransform.anchorMin = new Vector2(0, 0);
            _shotArea.rectTransform.anchorMax = new Vector2(_splittingRatio, 1);
        }
    }
}
