/*
 * Draws touch feedback while InputManager reports movement: a dot at the drag start and an arrow
 * pointing against the drag axis, sized by the drag length. A separate dot plays a jump animation
 * at a given position. Start scales these elements by the MenuUI canvas scale factor, so they keep
 * their size relative to that canvas.
 */
using UnityEngine;
using UnityEngine.UI;
using SimpleInputManager;

public class TouchFeedback : MonoBehaviour
{
    [SerializeField]
    bool _active;
    [SerializeField]
    RectTransform _triParent;
    [SerializeField]
    RectTransform _dot;
    [SerializeField]
    RectTransform _arrowParent;
    [SerializeField]
    RectTransform _arrow;
    [SerializeField]
    RectTransform _dotJump;
    [SerializeField]
    Animator _animator;
    [SerializeField]
    Canvas _canvas;
    float _ratioX;
    float _ratioY;
    float _scaleFactor;
    Animator _jumpAnimator;

    void Start()
    {
        // The starting visibility comes from the serialized _active flag, and SetActive can change
        // it later.
        _animator.SetBool("show", _active);
        _canvas.enabled = _active;
        _ratioX = GetComponent<CanvasScaler>().referenceResolution.x / Screen.width;
        _ratioY = GetComponent<CanvasScaler>().referenceResolution.y / Screen.height;
        _scaleFactor = GameObject.Find("MenuUI").GetComponent<Canvas>().scaleFactor;
        _dot.localScale = new Vector3(_dot.localScale.x * _scaleFactor, _dot.localScale.y * _scaleFactor, _dot.localScale.z * _scaleFactor);
        _dotJump.localScale = new Vector3(_dotJump.localScale.x * _scaleFactor, _dotJump.localScale.y * _scaleFactor, 1);
        _arrow.sizeDelta = new Vector2(_arrow.sizeDelta.x, _arrow.sizeDelta.y * _scaleFactor);
        // The arrow's depth offset is scaled here too, because Update subtracts half of it from
        // the arrow length.
        _arrow.anchoredPosition3D = new Vector3(0, 0, _arrow.anchoredPosition3D.z * _scaleFactor);
        _jumpAnimator = _dotJump.GetComponent<Animator>();
    }

    void Update()
    {
        if (_active)
        {
            _animator.SetBool("show", InputManager.IsMoving);
            if (InputManager.IsMoving)
            {
                _dot.anchoredPosition = InputManager.StartPosRaw;
                _arrowParent.anchoredPosition = _dot.anchoredPosition;
                // The arrow points opposite to the drag axis.
                Vector2 direction = -InputManager.AxisRaw;
                _arrowParent.rotation = Quaternion.LookRotation(direction, Vector3.up);
                // For example, a drag of magnitude 100 with a scaled depth offset of 20 gives an
                // arrow length of 90.
                _arrow.sizeDelta = new Vector2(direction.magnitude - _arrow.anchoredPosition3D.z * 0.5f, _arrow.sizeDelta.y);
            }
        }
    }

    public void SetActive(bool active)
    {
        if (!active)
        {
            // The hide animation is set before the object is deactivated, because Update stops
            // running once it is inactive.
            _animator.SetBool("show", false);
        }
        _active = active;
        gameObject.SetActive(active);
    }

    public void ShowTouchFeedback(Vector2 pos)
    {
        _dotJump.anchoredPosition = pos;
        _jumpAnimator.SetTrigger("Show");
    }
}
