// Stand-in for UnityEngine.SceneManagement (no scene files: a load clears the non-kept roots; plain headless engine; not Unity's code).
using System;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal int index;
        public int buildIndex => index;
    }

    public static class SceneManager
    {
        static Scene active = new Scene { index = -1 };
        public static event Action<Scene, Scene> activeSceneChanged;

        // Like Unity, the load happens at the end of the current frame (EngineHost.Step).
        public static void LoadScene(int sceneBuildIndex) => EngineHost.PendingSceneLoad = () => Load(sceneBuildIndex);

        static void Load(int index)
        {
            var old = active;
            foreach (var g in EngineHost.Roots) if (!g.keep) EngineHost.DestroyNow(g);
            active = new Scene { index = index };
            Each(activeSceneChanged, old, active);
        }

        static void Each(Delegate d, params object[] args)
        {
            if (d != null) foreach (var x in d.GetInvocationList()) try { x.DynamicInvoke(args); } catch (System.Reflection.TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }
    }
}
