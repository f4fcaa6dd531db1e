// Stand-in for UnityEngine's Camera and RectTransformUtility (plain headless engine; not Unity's code).
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    // One plain mapping: screen (x, y) <-> world (cam.x + (x - Screen.width/2)/k, cam.y + (y - Screen.height/2)/k), k = Screen.height / (2 * orthographicSize); screen z = world depth from the camera.
    public class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5;

        public static Camera main
        {
            get
            {
                var cams = EngineHost.FindAll(typeof(Camera), false).Cast<Camera>().Where(c => c.enabled).ToList();
                var m = cams.FirstOrDefault(c => c.CompareTag("MainCamera"));
                if (m != null) return m;
                // Lacking an enabled MainCamera-tagged camera, this stub makes one at (0, 0, -10);
                // Unity returns null.
                var go = new GameObject("Main Camera") { tag = "MainCamera" };
                go.transform.position = new Vector3(0, 0, -10);
                return go.AddComponent<Camera>();
            }
        }

        float K => Screen.height / (2 * orthographicSize);
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            var c = transform.position;
            return new Vector3(c.x + (p.x - Screen.width / 2f) / K, c.y + (p.y - Screen.height / 2f) / K, c.z + p.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            var c = transform.position;
            return new Vector3((w.x - c.x) * K + Screen.width / 2f, (w.y - c.y) * K + Screen.height / 2f, w.z - c.z);
        }
        public Vector3 ScreenToViewportPoint(Vector3 p) => new Vector3(p.x / Screen.width, p.y / Screen.height, p.z);
        public Vector3 WorldToViewportPoint(Vector3 w) => ScreenToViewportPoint(WorldToScreenPoint(w));
    }

    public static class RectTransformUtility
    {
        /// <summary>
        /// Null means Camera.main here; in Unity null means an overlay canvas, with the screen
        /// point taken as the world point.
        /// </summary>
        static Camera Cam(Camera cam) => cam != null ? cam : Camera.main;
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint) => Cam(cam).WorldToScreenPoint(worldPoint);
        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            var w = Cam(cam).ScreenToWorldPoint(screenPoint);
            worldPoint = new Vector3(w.x, w.y, rect.position.z);
            // Always true here; Unity returns false when the ray misses the rect's plane.
            return true;
        }
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            ScreenPointToWorldPointInRectangle(rect, screenPoint, cam, out var w);
            localPoint = rect.InverseTransformPoint(w);
            return true;
        }
    }

    // The "screenshot" is the stand-in renderer's text view of the screen, written at the end of the frame.
    public static class ScreenCapture
    {
        static readonly List<string> pending = new List<string>();
        public static void CaptureScreenshot(string filename) => pending.Add(Path.Combine(Application.persistentDataPath, filename));
        internal static void WriteFrame()
        {
            foreach (var p in pending) File.WriteAllText(p, UI.ScreenText.Render());
            pending.Clear();
        }
    }
}
