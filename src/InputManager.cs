using UnityEngine;
using UnityEngine.Events;

namespace SimpleInputManager
{
    /// <summary>
    /// Static access to the touch input of MobileInputs: the drag of the shot area and the action
    /// key of the tap area. Drag positions are given in world units, measured from the centre of
    /// the main camera, so they do not drift while the camera moves; the raw values are screen
    /// pixels.
    /// </summary>
    public class InputManager : SingleMonoBehaviour<InputManager>
    {
        [SerializeField]
        private MobileInputs _mobileInputs;

        private static bool _invertTapArea;

        /// <summary>
        /// The drag end point smoothed toward the finger; it keeps its last value after the
        /// release, so the shot reads where the aim was.
        /// </summary>
        private Vector2 _lerpedPos;
        private Vector2 _lastTargetPos;
        private bool _wasMoving;
        private int _lastUpdatedFrame = -1;

        #region STATIC ACCESS
        /// <summary>
        /// True while the shot area is being dragged away from its press point.
        /// </summary>
        public static bool IsMoving
        {
            get { return singleton != null && singleton._mobileInputs.IsMoving; }
        }

        /// <summary>
        /// The press point of the drag in screen pixels.
        /// </summary>
        public static Vector2 StartPosRaw
        {
            get { return singleton._mobileInputs.StartPos; }
        }

        /// <summary>
        /// Press point minus current point, in screen pixels (it points opposite to the swipe).
        /// </summary>
        public static Vector2 AxisRaw
        {
            get { return singleton._mobileInputs.Axis; }
        }

        /// <summary>
        /// The press point of the drag in world units.
        /// </summary>
        public static Vector2 StartPos
        {
            get { return ScreenToWorldUnits(singleton._mobileInputs.StartPos); }
        }

        /// <summary>
        /// The current drag point in world units, smoothed with the touch lerp settings of
        /// GamePlayVariables.
        /// </summary>
        public static Vector2 LerpedPos
        {
            get
            {
                // Brought up to date on first read, so readers that update before this component
                // in the frame do not see last frame's value.
                singleton.UpdateLerpedPos();
                return singleton._lerpedPos;
            }
        }

        /// <summary>
        /// When true the shot goes the way of the swipe instead of against it.
        /// </summary>
        public static bool InvertShootDirection { get; set; }

        /// <summary>
        /// When true the tap area takes the left of the screen and the shot area the right.
        /// </summary>
        public static bool InvertTapArea
        {
            get { return _invertTapArea; }
            set
            {
                _invertTapArea = value;
                if (singleton != null)
                {
                    singleton._mobileInputs.Invert = value;
                }
            }
        }

        public static UnityEvent OnActionKeyPressed
        {
            get { return singleton._mobileInputs.OnActionKeyPressed; }
        }
        #endregion

        void Start()
        {
            // The saved options apply from the start; MenuOptions changes them live afterwards.
            InvertTapArea = GamePlayVariables.Instance.InvertTapArea;
            InvertShootDirection = GamePlayVariables.Instance.InvertShootDirection;
        }

        void Update()
        {
            UpdateLerpedPos();
        }

        /// <summary>
        /// Shows or hides the touch areas.
        /// </summary>
        public void SetActive(bool active)
        {
            _mobileInputs.gameObject.SetActive(active);
        }

        /// <summary>
        /// Runs once per frame. A new drag starts smoothing from its press point; the damping is
        /// touchLerpDamping, scaled by LerpDampValueFromTouchSpeedCurve at the finger speed (world
        /// units per second) when that curve has keys, so fast moves follow more tightly.
        /// </summary>
        private void UpdateLerpedPos()
        {
            if (_lastUpdatedFrame == Time.frameCount)
            {
                return;
            }
            _lastUpdatedFrame = Time.frameCount;

            if (!_mobileInputs.IsMoving)
            {
                _wasMoving = false;
                return;
            }

            Vector2 targetPos = ScreenToWorldUnits(_mobileInputs.LastPos);
            if (!_wasMoving)
            {
                _wasMoving = true;
                _lerpedPos = StartPos;
                _lastTargetPos = targetPos;
            }

            float touchSpeed = 0f;
            if (Time.deltaTime > 0f)
            {
                touchSpeed = Vector2.Distance(targetPos, _lastTargetPos) / Time.deltaTime;
            }
            _lastTargetPos = targetPos;

            float damping = GamePlayVariables.Instance.touchLerpDamping;
            AnimationCurve dampingCurve = GamePlayVariables.Instance.LerpDampValueFromTouchSpeedCurve;
            if (dampingCurve != null && dampingCurve.length > 0)
            {
                damping *= dampingCurve.Evaluate(touchSpeed);
            }

            _lerpedPos = Vector2.Lerp(_lerpedPos, targetPos, damping * Time.deltaTime);
        }

        /// <summary>
        /// Screen pixels to world units from the main camera's centre; pixels as they are when no
        /// camera is on.
        /// </summary>
        private static Vector2 ScreenToWorldUnits(Vector2 screenPos)
        {
            Camera camera = Camera.main;
            if (camera == null)
            {
                return screenPos;
            }
            Vector3 worldPos = camera.ScreenToWorldPoint(new Vector3(screenPos.x, screenPos.y, 0f));
            return (Vector2)(worldPos - camera.transform.position);
        }
    }
}
