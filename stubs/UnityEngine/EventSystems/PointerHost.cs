// Stand-in for Unity's pointer input module: the host presses, moves, releases, clicks or drags one pointer on a target object (not Unity's code).
using System.Linq;

namespace UnityEngine.EventSystems
{
    public static class PointerHost
    {
        const float DragThreshold = 10f;
        static PointerEventData data;
        static GameObject mouseTarget, target;
        static bool hooked;


        // The screen point of an object (its pivot), by the engine's one world/screen mapping.
        public static Vector2 ScreenPoint(GameObject go) { return Camera.main.WorldToScreenPoint(go.transform.position); }

        // Whether the pointer can land on go: active, not behind a CanvasGroup that lets rays pass, and
        // its own Graphic (if any) takes rays.
        public static bool Hits(GameObject go)
        {
            if (go == null || !go.activeInHierarchy || !CanvasGroup.Allows(go, true)) return false;
            var g = go.GetComponent<UI.Graphic>();
            return g == null || !g.isActiveAndEnabled || g.raycastTarget;
        }

        public static bool Press(GameObject go)
        {
            if (data != null) Release(null);
            if (!Hits(go)) { Debug.Log("Pointer: nothing to press at " + (go != null ? go.name : "null")); return false; }
            Hook();
            var pos = ScreenPoint(go);
            target = go;
            data = new PointerEventData(EventSystem.current) { position = pos, pressPosition = pos, button = PointerEventData.InputButton.Left, eligibleForClick = true, clickCount = 1 };
            data.pointerCurrentRaycast = data.pointerPressRaycast = new RaycastResult { gameObject = go };
            SetInput(pos, true, TouchPhase.Began);
            Enter(go);
            var pressed = ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.pointerDownHandler) ?? ExecuteEvents.GetEventHandler<IPointerClickHandler>(go);
            data.pointerPress = pressed;
            data.rawPointerPress = go;
            data.pointerDrag = ExecuteEvents.GetEventHandler<IDragHandler>(go);
            mouseTarget = MouseObject(go);
            if (mouseTarget != null) mouseTarget.SendMessage("OnMouseDown", SendMessageOptions.DontRequireReceiver);
            return true;
        }

        // Moves the pressed pointer by delta screen pixels: drag start past the threshold, then drag.
        public static void Move(Vector2 delta)
        {
            if (data == null) return;
            data.position += delta;
            data.delta = delta;
            data.pointerCurrentRaycast = new RaycastResult { gameObject = Inside(target, data.position) ? target : null };
            SetInput(data.position, true, TouchPhase.Moved);
            if (data.pointerDrag != null && !data.dragging && (data.position - data.pressPosition).sqrMagnitude >= DragThreshold * DragThreshold)
            {
                ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.beginDragHandler);
                data.dragging = true;
            }
            if (data.dragging)
            {
                if (data.pointerPress != data.pointerDrag)
                {
                    ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerUpHandler);
                    data.eligibleForClick = false;
                    data.pointerPress = data.rawPointerPress = null;
                }
                ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.dragHandler);
            }
            var over = data.pointerCurrentRaycast.gameObject;
            if (over != data.pointerEnter) { Exit(); if (over != null) Enter(over); }
        }

        // Lifts the pointer over over (default: where it is): up, click when still on the pressed
        // handler, drag end, then (a touch) exit.
        public static bool Release(GameObject over)
        {
            if (data == null) return false;
            if (over == null) over = data.pointerEnter;
            data.delta = Vector2.zero;
            SetInput(data.position, false, TouchPhase.Ended);
            ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerUpHandler);
            var click = ExecuteEvents.GetEventHandler<IPointerClickHandler>(over);
            if (data.pointerPress != null && data.pointerPress == click && data.eligibleForClick)
                ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerClickHandler);
            if (data.pointerDrag != null && data.dragging)
                ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.endDragHandler);
            data.pointerPress = data.rawPointerPress = data.pointerDrag = null;
            data.dragging = false;
            Exit();
            var m = mouseTarget;
            mouseTarget = null;
            if (m != null)
            {
                m.SendMessage("OnMouseUp", SendMessageOptions.DontRequireReceiver);
                if (m == MouseObject(over)) m.SendMessage("OnMouseUpAsButton", SendMessageOptions.DontRequireReceiver);
            }
            data = null;
            target = null;
            return true;
        }

        // Press, one frame held, release.
        public static bool Click(GameObject go)
        {
            if (!Press(go)) return false;
            EngineHost.Step();
            return Release(go);
        }

        // Press, then move one pixel past the drag threshold (so a grab offset taken at drag start holds for the
        // rest), then by the rest of delta in steps, with one frame each, then release; frames run in between.
        public static bool Drag(GameObject go, Vector2 delta, int steps = 5)
        {
            if (!Press(go)) return false;
            EngineHost.Step();
            var first = delta * System.Math.Min(1, (DragThreshold + 1) / delta.magnitude);
            Move(first);
            EngineHost.Step();
            for (int i = 0; i < steps; i++) { Move((delta - first) / steps); EngineHost.Step(); }
            Release(null);
            EngineHost.Step();
            return true;
        }

        // Enter and exit go to every object from the hovered one up to its root that takes them.
        static void Enter(GameObject go)
        {
            data.pointerEnter = go;
            for (var t = go.transform; t != null; t = t.parent) ExecuteEvents.Execute(t.gameObject, data, ExecuteEvents.pointerEnterHandler);
        }

        static void Exit()
        {
            var go = data.pointerEnter;
            data.pointerEnter = null;
            for (var t = go != null ? go.transform : null; t != null; t = t.parent) ExecuteEvents.Execute(t.gameObject, data, ExecuteEvents.pointerExitHandler);
        }

        // Whether a screen point lies on go's rect (objects without a rect count as under the pointer).
        static bool Inside(GameObject go, Vector2 p)
        {
            if (go == null) return false;
            if (!(go.transform is RectTransform rt) || rt.rect.width <= 0 || rt.rect.height <= 0) return true;
            var c = new Vector3[4];
            rt.GetWorldCorners(c);
            var s = c.Select(w => (Vector2)Camera.main.WorldToScreenPoint(w)).ToArray();
            return p.x >= s.Min(v => v.x) && p.x <= s.Max(v => v.x) && p.y >= s.Min(v => v.y) && p.y <= s.Max(v => v.y);
        }

        static GameObject MouseObject(GameObject go)
        {
            for (var t = go != null ? go.transform : null; t != null; t = t.parent)
            {
                var c = t.GetComponent<Collider2D>();
                if (c != null && c.enabled && t.gameObject.activeInHierarchy) return t.gameObject;
            }
            return null;
        }

        // OnMouseDrag goes to the pressed collider's object every frame the pointer is held.
        static void Hook()
        {
            if (hooked) return;
            hooked = true;
            EngineHost.FrameWork += () =>
            {
                if (data != null && mouseTarget != null) mouseTarget.SendMessage("OnMouseDrag", SendMessageOptions.DontRequireReceiver);
                NextTouch();
            };
        }

        static Touch touch;

        // Mouse button 0 and one finger follow the pointer; Began/Moved last one frame, Ended one frame.
        static void SetInput(Vector2 pos, bool held, TouchPhase phase)
        {
            Input.SetMouse(pos, held);
            touch = new Touch { fingerId = 0, position = pos, deltaPosition = phase == TouchPhase.Moved ? data.delta : Vector2.zero, phase = phase, tapCount = 1 };
            Input.SetTouches(touch);
        }

        static void NextTouch()
        {
            if (Input.touchCount != 1 || Input.GetTouch(0).fingerId != touch.fingerId || Input.GetTouch(0).phase != touch.phase) return;
            if (touch.phase == TouchPhase.Ended) { touch.phase = TouchPhase.Canceled; Input.SetTouches(); }
            else if (touch.phase != TouchPhase.Stationary && touch.phase != TouchPhase.Canceled) { touch.phase = TouchPhase.Stationary; touch.deltaPosition = Vector2.zero; Input.SetTouches(touch); }
        }
    }
}
