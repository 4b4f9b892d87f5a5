/*
 * Turns left mouse button drags into relative movement of pointControl and broadcasts it each
 * frame. The pointer moves by the world-space delta since the previous frame rather than jumping
 * to the press point. OnMousePush fires with the new position and radius 3 while the button is
 * held, and OnMouseRelease fires on release.
 */
using UnityEngine;
using System;
namespace BadBump
{
    public class MouseControl : MonoBehaviour
    {
        public static MouseControl Instance;
        /// <summary>
        /// Empty default handlers let the events fire with no subscribers.
        /// </summary>
        public Action<Vector3, float> OnMousePush = (a, b) => { };
        public Action<Vector3> OnMouseRelease = (a) => { };

        bool initTouch;
        Vector3 oldPosition;
        public Transform pointControl;
        void Awake()
        {
            Instance = this;
        }
        void Update()
        {
            if (Input.GetMouseButton(0))
            {
                Vector3 point = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                if (initTouch == false)
                {
                    // The first held frame records the start, so its delta is zero; a drag from x
                    // 1 to 1.5 then moves the pointer +0.5.
                    initTouch = true;
                    oldPosition = point;
                }
                Vector3 diff = point - oldPosition;

                pointControl.position += diff;

                oldPosition = point;
               
                OnMousePush(pointControl.position, 3f);
            }
            if (Input.GetMouseButtonUp(0))
            {
                OnMouseRelease(pointControl.position);
                initTouch = false;
            }
        }
    }
}
