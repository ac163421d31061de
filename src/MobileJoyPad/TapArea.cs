/*
 * A UI area that reports touch state: a press sets pressed and fires onPress, and a release clears
 * it and fires onRelease. Fingers are not counted, so with two fingers down, lifting either one
 * clears pressed.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace MobileJoyPad
{
    [DisallowMultipleComponent]
    [RequireComponent(typeof(CanvasRenderer))]
    public class TapArea : UnityEngine.UI.Graphic, IPointerDownHandler, IPointerUpHandler
    {
        public bool pressed { get; private set; }
        public UnityEvent onPress = new UnityEvent();
        public UnityEvent onRelease = new UnityEvent();

        public void OnPointerDown(PointerEventData ped)
        {
            pressed = true;
            onPress.Invoke();
        }

        public void OnPointerUp(PointerEventData ped)
        {
            pressed = false;
            onRelease.Invoke();
        }

    }
}
