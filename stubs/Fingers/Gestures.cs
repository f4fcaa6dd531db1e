// Stand-in for Fingers' gesture recognizers (DigitalRubyShared swipe from the stand-in Input; not the library's code).
// Built into the Game assembly: it uses the states, directions and delegates that src/DigitalRubyShared holds.
using System;
using UnityEngine;
using UnityEngine.Events;

namespace DigitalRubyShared
{
    public struct GestureTouch
    {
        public GestureTouch(int id, float x, float y, TouchPhase touchPhase) { Id = id; X = x; Y = y; TouchPhase = touchPhase; }
        public int Id { get; }
        public float X { get; }
        public float Y { get; }
        public TouchPhase TouchPhase { get; }
    }

    public class GestureRecognizer
    {
        public GestureRecognizerState State { get; private set; } = GestureRecognizerState.Possible;
        public event GestureRecognizerStateUpdatedDelegate StateUpdated;
        public float FocusX { get; protected set; }
        public float FocusY { get; protected set; }

        protected void SetState(GestureRecognizerState state)
        {
            State = state;
            if (state != GestureRecognizerState.Possible && state != GestureRecognizerState.Failed) StateUpdated?.Invoke(this);
        }

        public virtual void ProcessTouch(GestureTouch touch) { }
    }

    public class SwipeGestureRecognizer : GestureRecognizer
    {
        public SwipeGestureRecognizerDirection Direction { get; set; } = SwipeGestureRecognizerDirection.Any;
        public float MinimumDistanceUnits { get; set; } = 1f;
        public float MinimumSpeedUnits { get; set; } = 3f;
        public float DirectionThreshold { get; set; } = 1.5f;
        public SwipeGestureRecognizerEndMode EndMode { get; set; }
        public SwipeGestureRecognizerDirection EndDirection { get; private set; }
        float sx, sy, t0;
        bool tracking;

        public override void ProcessTouch(GestureTouch t)
        {
            if (t.TouchPhase == TouchPhase.Began) { sx = t.X; sy = t.Y; t0 = Time.time; tracking = true; SetState(GestureRecognizerState.Possible); return; }
            if (!tracking) return;
            bool end = t.TouchPhase == TouchPhase.Ended || t.TouchPhase == TouchPhase.Cancelled;
            if (end || EndMode != SwipeGestureRecognizerEndMode.EndWhenTouchEnds) Check(t);
            if (end && tracking) { tracking = false; SetState(GestureRecognizerState.Failed); }
        }

        void Check(GestureTouch t)
        {
            float dx = t.X - sx, dy = t.Y - sy, dist = Mathf.Sqrt(dx * dx + dy * dy), ppu = Screen.dpi > 0 ? Screen.dpi : 160;
            if (dist < MinimumDistanceUnits * ppu || dist / Math.Max(Time.time - t0, 1e-4f) < MinimumSpeedUnits * ppu) return;
            SwipeGestureRecognizerDirection dir;
            if (Math.Abs(dx) >= Math.Abs(dy) * DirectionThreshold) dir = dx < 0 ? SwipeGestureRecognizerDirection.Left : SwipeGestureRecognizerDirection.Right;
            else if (Math.Abs(dy) >= Math.Abs(dx) * DirectionThreshold) dir = dy < 0 ? SwipeGestureRecognizerDirection.Down : SwipeGestureRecognizerDirection.Up;
            else return;
            tracking = false;
            if (Direction != SwipeGestureRecognizerDirection.Any && dir != Direction) { SetState(GestureRecognizerState.Failed); return; }
            EndDirection = dir; FocusX = t.X; FocusY = t.Y;
            SetState(GestureRecognizerState.Ended);
        }
    }

    [Serializable] public class GestureRecognizerComponentStateUpdatedEvent : UnityEvent<GestureRecognizer> { }

    public class SwipeGestureRecognizerComponentScript : MonoBehaviour
    {
        public GestureRecognizerComponentStateUpdatedEvent GestureStateUpdated = new GestureRecognizerComponentStateUpdatedEvent();
        public SwipeGestureRecognizerDirection Direction = SwipeGestureRecognizerDirection.Any;
        public float MinimumDistanceUnits = 1f, MinimumSpeedUnits = 3f, DirectionThreshold = 1.5f;
        public SwipeGestureRecognizerEndMode EndMode;
        public SwipeGestureRecognizer Gesture { get; private set; }

        void Awake()
        {
            Gesture = new SwipeGestureRecognizer { Direction = Direction, MinimumDistanceUnits = MinimumDistanceUnits, MinimumSpeedUnits = MinimumSpeedUnits, DirectionThreshold = DirectionThreshold, EndMode = EndMode };
            Gesture.StateUpdated += g => GestureStateUpdated?.Invoke(g);
        }

        void Update()
        {
            TouchPhase phase;
            Vector2 p;
            if (Input.touchCount > 0)
            {
                var t = Input.GetTouch(0);
                p = t.position;
                phase = t.phase == UnityEngine.TouchPhase.Began ? TouchPhase.Began : t.phase == UnityEngine.TouchPhase.Moved ? TouchPhase.Moved
                    : t.phase == UnityEngine.TouchPhase.Stationary ? TouchPhase.Stationary : t.phase == UnityEngine.TouchPhase.Ended ? TouchPhase.Ended : TouchPhase.Cancelled;
            }
            else
            {
                p = Input.mousePosition;
                if (Input.GetMouseButtonDown(0)) phase = TouchPhase.Began;
                else if (Input.GetMouseButtonUp(0)) phase = TouchPhase.Ended;
                else if (Input.GetMouseButton(0)) phase = TouchPhase.Moved;
                else return;
            }
            Gesture.ProcessTouch(new GestureTouch(0, p.x, p.y, phase));
        }
    }
}
