/*
 * A screen-space drag pad. The first finger down records a start point, and that finger's drags
 * become an axis vector pointing from the current touch back to the start. Lifting the last finger
 * zeroes the axis. Listeners receive onPress, then onValueChange with each new axis, then
 * onRelease, and Moved and LastPos can also be polled.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
namespace MobileJoyPad
{
	[DisallowMultipleComponent]
	[RequireComponent(typeof(CanvasRenderer))]
	public class ShotArea : UnityEngine.UI.Graphic, IPointerDownHandler, IDragHandler, IPointerUpHandler
	{
		[HeaderAttribute("Parameters")]
		[SerializeField]
		private float _maxDistance = 0.9f;

		[SerializeField]
		private bool _unitVector;

		[HeaderAttribute("Options")]
		[SerializeField]
		private bool _autoPlacement;

		/// <summary>
		/// Number of fingers currently down on the area. Only the press that takes it from zero to
		/// one starts a gesture.
		/// </summary>
		private int _touches = 0;
		public UnityEvent onPress = new UnityEvent();
		public UnityEvent onRelease = new UnityEvent();
		public MoveEvent onValueChange = new MoveEvent();

		public Vector2 axis { get; private set; }

		public bool Moved
		{
			get
			{
				return axis != Vector2.zero;
			}
		}
		
		private Vector2 _startPos;
		// The finger that started the gesture; only it moves the axis.
		private int _pointerId;
		public Vector2 StartPos
		{
			get
			{
				return _startPos;
			}
		}
		
		private Vector2 _lastPos;
		public Vector2 LastPos
		{
			get
			{
				return _lastPos;
			}
		}
		
		public void OnPointerDown(PointerEventData ped)
		{
			_touches++;
			if (_touches > 1)
			{
				return;
			}
			_startPos = ped.position;
			_pointerId = ped.pointerId;
			onPress.Invoke();
		}
		
		public void OnDrag(PointerEventData ped)
		{
			if (ped.pointerId != _pointerId)
			{
				return;
			}
			_lastPos = ped.position;
			// Start minus current, so a drag from (100, 100) to (60, 120) gives (40, -20),
			// opposite to the finger's motion.
			axis = _startPos - _lastPos;
			
			onValueChange.Invoke(axis);
		}
		
		public void OnPointerUp(PointerEventData ped)
		{
			_touches--;
			if (_touches < 0) _touches = 0;
			
			if (_touches > 0)
			{
				return;
			}
			_lastPos = ped.position;
			
			axis = Vector2.zero;
			onRelease.Invoke();
		}
		/// <summary>
		/// Clears the finger count on resume, so a count left over from before the pause cannot
		/// stop the next press from starting a gesture.
		/// </summary>
		private void OnApplicationPause(bool pause)
		{
			if (!pause)
			{
				_touches = 0;
			}
		}
		
		[System.Serializable]
		public class MoveEvent : UnityEvent<Vector2>
		{
		}
	}
}
