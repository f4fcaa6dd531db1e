// Stand-in for UnityEngine's Input, Touch and KeyCode; the host sets the state (plain headless engine; not Unity's code).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }
    public enum KeyCode { Escape = 27 }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
        public int tapCount { get; set; }
    }

    // Host side: what the host sets holds at once and for the next frame (EngineHost.Step); Down/Up flags last that
    // frame, a pressed key is released in the frame after, and touches then turn Stationary (Ended/Canceled ones go).
    public static class Input
    {
        static bool mouseHeld;
        static int mouseDownFrame = -9, mouseUpFrame = -9, touchFrame;
        static readonly Dictionary<KeyCode, int> keyFrame = new Dictionary<KeyCode, int>();
        static Touch[] touchArr = new Touch[0];
        static int Next => Time.frameCount + 1;
        static bool At(int frame) => frame == Time.frameCount || frame == Next;

        public static Vector3 mousePosition { get; private set; }
        public static Vector3 acceleration { get; private set; } = new Vector3(0, 0, -1);
        static Touch[] Current => Time.frameCount <= touchFrame ? touchArr
            : touchArr.Where(t => t.phase != TouchPhase.Ended && t.phase != TouchPhase.Canceled).Select(t => { t.phase = TouchPhase.Stationary; t.deltaPosition = Vector2.zero; return t; }).ToArray();
        public static int touchCount => Current.Length;
        public static Touch[] touches => (Touch[])Current.Clone();
        public static Touch GetTouch(int index) => Current[index];
        public static bool GetMouseButtonDown(int button) => button == 0 && At(mouseDownFrame);
        public static bool GetKeyUp(KeyCode key) => keyFrame.TryGetValue(key, out var f) && f == Time.frameCount - 1;

        public static void SetMouse(Vector2 position, bool pressed)
        {
            mousePosition = position;
            if (pressed != mouseHeld) { if (pressed) mouseDownFrame = Next; else mouseUpFrame = Next; }
            mouseHeld = pressed;
        }
        public static void SetTouches(params Touch[] t) { touchArr = t ?? new Touch[0]; touchFrame = Next; }
        public static void SetAcceleration(Vector3 v) { acceleration = v; }
        public static void PressKey(KeyCode key) { keyFrame[key] = Next; }
    }
}
