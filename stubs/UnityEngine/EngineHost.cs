// Stand-in for Unity's player loop and object lifetime (the host side of the plain headless engine; not Unity's code).
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public static class EngineHost
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        static readonly List<Component> live = new List<Component>();
        static readonly List<Coroutine> routines = new List<Coroutine>();
        static readonly List<(MonoBehaviour owner, string method, float at, float repeat)> invokes = new List<(MonoBehaviour, string, float, float)>();
        static readonly List<(Object o, float at)> destroyQueue = new List<(Object, float)>();
        static readonly Dictionary<(Type, string), MethodInfo[]> methods = new Dictionary<(Type, string), MethodInfo[]>();
        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
        static readonly LoopContext context = new LoopContext();
        internal static Action PendingSceneLoad;

        public static string AssetsDir { get; private set; }
        public static event Action FrameWork;
        public static event Action PhysicsWork;
        public static event Action<GameObject> ObjectDestroyed;
        public static int FrameCount => Time.frameCount;
        public static bool Quit { get; internal set; }
        public static SynchronizationContext Context => context;
        public static IEnumerable<GameObject> Roots => roots.Where(g => !g.destroyed).ToArray();

        // startGame false (tests): the game's [RuntimeInitializeOnLoadMethod] methods are not run.
        public static void Boot(string assetsDir, string dataDir, bool startGame = true)
        {
            SynchronizationContext.SetSynchronizationContext(context);
            context.Thread = Thread.CurrentThread;
            AssetsDir = assetsDir != null ? Path.GetFullPath(assetsDir) : null;
            Directory.CreateDirectory(dataDir);
            Application.persistentDataPath = Path.GetFullPath(dataDir);
            Application.isPlaying = true;
            Time.Reset();
            if (startGame) try { Assembly.Load("Game"); } catch (Exception) { }
            var mine = typeof(EngineHost).Assembly;
            var inits = AppDomain.CurrentDomain.GetAssemblies()
                .Where(a => a == mine || startGame && a.GetReferencedAssemblies().Any(n => n.Name == mine.GetName().Name))
                .SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null); } })
                .SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                .Select(m => (m, a: m.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>()))
                .Where(x => x.a != null).ToList();
            // Every load type other than AfterSceneLoad runs here in one pass, in the order the
            // methods were found, before the first scene loads. Unity instead runs
            // SubsystemRegistration, AfterAssembliesLoaded, BeforeSplashScreen and BeforeSceneLoad
            // as separate phases, one after another.
            foreach (var x in inits.Where(x => x.a.loadType != RuntimeInitializeLoadType.AfterSceneLoad)) Run(x.m);
            SceneManagement.SceneManager.LoadScene(0);
            RunPendingSceneLoad();
            foreach (var x in inits.Where(x => x.a.loadType == RuntimeInitializeLoadType.AfterSceneLoad)) Run(x.m);
        }
        static void Run(MethodInfo m) { try { m.Invoke(null, null); } catch (TargetInvocationException e) { Debug.LogException(e.InnerException); } }

        public static void Step()
        {
            if (SynchronizationContext.Current != context) SynchronizationContext.SetSynchronizationContext(context);
            context.Thread = Thread.CurrentThread;
            Time.Advance();
            context.RunPosted();
            var snap = live.ToArray();
            foreach (var c in snap)
                if (c is Behaviour b && !b.started && !b.destroyed && b.isActiveAndEnabled) { b.started = true; CallMessage(b, "Start"); }
            foreach (var c in snap)
                if (c is Behaviour b && b.started && !b.destroyed && b.isActiveAndEnabled) CallMessage(b, "Update");
            RunRoutines();
            RunInvokes();
            // Physics work runs once per step, after Start, Update, coroutines and invokes. Unity
            // runs its physics steps and FixedUpdate before Update, and may run them zero or
            // several times in one frame.
            Safe(PhysicsWork);
            Safe(FrameWork);
            foreach (var c in live.ToArray())
                if (c is Behaviour b && b.started && !b.destroyed && b.isActiveAndEnabled) CallMessage(b, "LateUpdate");
            ScreenCapture.WriteFrame();
            RunDestroyQueue();
            RunPendingSceneLoad();
        }
        static void Safe(Action a)
        {
            if (a == null) return;
            foreach (Action d in a.GetInvocationList()) try { d(); } catch (Exception e) { Debug.LogException(e); }
        }

        internal static void RunPendingSceneLoad() { var p = PendingSceneLoad; PendingSceneLoad = null; p?.Invoke(); }

        // ---- lookup ----
        public static GameObject Find(string pathOrName)
        {
            if (string.IsNullOrEmpty(pathOrName)) return null;
            var parts = pathOrName.TrimStart('/').Split(new[] { '/' }, 2);
            foreach (var r in roots.ToArray())
            {
                if (r.destroyed || r.name != parts[0]) continue;
                var t = parts.Length > 1 ? r.transform.Find(parts[1]) : r.transform;
                if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
            }
            if (pathOrName.Contains('/')) return null;
            // NAME#N: the Nth active object of that name in tree order, counting from 1.
            int cut = pathOrName.LastIndexOf('#'), nth = 1;
            if (cut > 0 && int.TryParse(pathOrName.Substring(cut + 1), out var n) && n > 0) { nth = n; pathOrName = pathOrName.Substring(0, cut); }
            return roots.ToArray().SelectMany(r => r.Subtree(false)).Where(g => g.name == pathOrName).ElementAtOrDefault(nth - 1);
        }

        internal static IEnumerable<Object> FindAll(Type t, bool includeInactive)
        {
            var gos = roots.ToArray().Where(r => !r.destroyed).SelectMany(r => r.Subtree(includeInactive));
            if (t == typeof(GameObject)) return gos.Cast<Object>().ToList();
            return gos.SelectMany(g => g.GetComponents(t)).Cast<Object>().ToList();
        }

        public static GameObject NewTemplate(string name) => new GameObject(name, true, false);

        internal static Type FindType(string name) =>
            AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(name, false)).FirstOrDefault(t => t != null)
            ?? AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(x => x != null); } }).FirstOrDefault(t => t.Name == name && typeof(Object).IsAssignableFrom(t));

        // ---- messages ----
        internal static MethodInfo FindMethod(Type t, string name, int args)
        {
            MethodInfo[] ms;
            lock (methods)
                if (!methods.TryGetValue((t, name), out ms))
                {
                    var l = new List<MethodInfo>();
                    for (var ty = t; ty != null && ty != typeof(Object); ty = ty.BaseType)
                        l.AddRange(ty.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition));
                    methods[(t, name)] = ms = l.ToArray();
                }
            return ms.FirstOrDefault(m => m.GetParameters().Length == args) ?? ms.FirstOrDefault();
        }

        internal static bool CallMessage(Object target, string name, object arg = null)
        {
            var m = FindMethod(target.GetType(), name, arg != null ? 1 : 0);
            if (m == null) return false;
            var ps = m.GetParameters();
            if (ps.Length == 1 && !ps[0].ParameterType.IsInstanceOfType(arg)) return false;
            try
            {
                var r = m.Invoke(target, ps.Length == 1 ? new[] { arg } : null);
                if (r is IEnumerator it && target is MonoBehaviour mb) StartRoutine(mb, it, name);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            return true;
        }

        // ---- activation ----
        internal static void Wake(Component c)
        {
            if (c.destroyed || !c.go.activeInHierarchy) return;
            if (!c.awoken) { c.awoken = true; live.Add(c); CallMessage(c, "Awake"); }
            if (c is Behaviour b && b.selfEnabled && !b.enabledCalled && !b.destroyed && b.go.activeInHierarchy) { b.enabledCalled = true; CallMessage(b, "OnEnable"); }
        }

        internal static void ActivationChanged(GameObject g, bool active)
        {
            if (active)
            {
                foreach (var o in g.Subtree(false).ToArray())
                    foreach (var c in o.comps.ToArray()) if (o.activeInHierarchy) Wake(c);
                return;
            }
            foreach (var o in g.Subtree(true).ToArray())
                foreach (var c in o.comps.ToArray()) Disable(c);
        }

        static void Disable(Component c)
        {
            if (c is MonoBehaviour mb) StopRoutines(mb, r => true);
            if (c is Behaviour b && b.enabledCalled) { b.enabledCalled = false; CallMessage(b, "OnDisable"); }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (b.selfEnabled) Wake(b);
            else if (b.enabledCalled) { b.enabledCalled = false; CallMessage(b, "OnDisable"); }
        }

        // ---- destroy ----
        internal static void QueueDestroy(Object o, float t) => destroyQueue.Add((o, t > 0 ? Time.time + t : float.MinValue));

        static void RunDestroyQueue()
        {
            var due = destroyQueue.Where(x => x.at <= Time.time).ToList();
            destroyQueue.RemoveAll(x => x.at <= Time.time);
            foreach (var x in due) DestroyNow(x.o);
        }

        internal static void DestroyNow(Object o)
        {
            if (ReferenceEquals(o, null) || o.destroyed) return;
            if (o is GameObject g)
            {
                var all = g.Subtree(true).ToList();
                foreach (var x in all) foreach (var c in x.comps.ToArray()) Disable(c);
                foreach (var x in all) foreach (var c in x.comps.ToArray()) if (c.awoken && !c.destroyed) CallMessage(c, "OnDestroy");
                if (g.destroyed) return;
                var p = g.transform.parent;
                if (p != null) p.children.Remove(g.transform); else roots.Remove(g);
                foreach (var x in all)
                {
                    x.destroyed = true;
                    foreach (var c in x.comps) Forget(c);
                }
                foreach (var x in all) try { ObjectDestroyed?.Invoke(x); } catch (Exception e) { Debug.LogException(e); }
            }
            else if (o is Transform) Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            else if (o is Component c)
            {
                Disable(c);
                if (c.awoken) CallMessage(c, "OnDestroy");
                c.go?.comps.Remove(c);
                Forget(c);
            }
            else
            {
                CallMessage(o, "OnDisable");
                CallMessage(o, "OnDestroy");
                o.destroyed = true;
            }
        }

        static void Forget(Component c)
        {
            c.destroyed = true;
            live.Remove(c);
            if (c is MonoBehaviour mb) { StopRoutines(mb, r => true); invokes.RemoveAll(i => i.owner == mb); }
        }

        // ---- coroutines ----
        internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) return null;
            if (owner.destroyed || !owner.go.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the the game object '{owner.name}' is inactive!");
                return null;
            }
            var co = new Coroutine { Owner = owner, Root = routine, MethodName = methodName };
            co.Stack.Push(routine);
            routines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopRoutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (var r in routines.Where(r => r.Owner == owner && which(r)).ToList()) { r.Done = true; routines.Remove(r); }
        }

        static void RunRoutines()
        {
            foreach (var co in routines.ToArray())
            {
                if (co.Done) continue;
                if (co.Owner.destroyed || !co.Owner.go.activeInHierarchy) { co.Done = true; routines.Remove(co); continue; }
                if (!Ready(co)) continue;
                Advance(co);
            }
        }

        static bool Ready(Coroutine co)
        {
            switch (co.Wait)
            {
                case WaitForSeconds _: return Time.time >= co.WaitUntilTime;
                case Coroutine other: return other.Done;
                case CustomYieldInstruction cy: return !cy.keepWaiting;
                default: return true;
            }
        }

        static void Advance(Coroutine co)
        {
            co.Wait = null;
            while (co.Stack.Count > 0)
            {
                var it = co.Stack.Peek();
                bool more;
                try { more = it.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); more = false; co.Stack.Clear(); }
                if (co.Done) return;
                if (!more) { if (co.Stack.Count > 0) co.Stack.Pop(); continue; }
                var y = it.Current;
                if (y is CustomYieldInstruction cy) { if (!cy.keepWaiting) continue; co.Wait = cy; return; }
                if (y is IEnumerator nested) { co.Stack.Push(nested); continue; }
                if (y is WaitForSeconds ws) co.WaitUntilTime = Time.time + ws.seconds;
                co.Wait = y;
                return;
            }
            co.Done = true;
            routines.Remove(co);
            foreach (var w in routines.Where(r => r.Wait == co).ToList()) Advance(w);
        }

        // ---- invoke ----
        internal static void AddInvoke(MonoBehaviour owner, string method, float delay, float repeat) => invokes.Add((owner, method, Time.time + Math.Max(0, delay), repeat));
        internal static void CancelInvokes(MonoBehaviour owner, string method) => invokes.RemoveAll(i => i.owner == owner && (method == null || i.method == method));

        static void RunInvokes()
        {
            foreach (var inv in invokes.ToArray())
            {
                var cur = inv;
                while (cur.at <= Time.time && !cur.owner.destroyed)
                {
                    int k = invokes.IndexOf(cur);
                    if (k < 0) break;
                    if (cur.repeat > 0) invokes[k] = cur = (cur.owner, cur.method, cur.at + cur.repeat, cur.repeat); else invokes.RemoveAt(k);
                    // If the owner has no method of this name, CallMessage returns false and
                    // nothing is logged here; Unity logs an error that the method couldn't be
                    // called.
                    CallMessage(cur.owner, cur.method);
                }
            }
        }

        // The app losing or regaining focus (host side): OnApplicationFocus to every active behaviour.
        public static void Focus(bool focused)
        {
            Application.isFocused = focused;
            foreach (var c in live.ToArray()) if (c is MonoBehaviour b && !b.destroyed && b.go.activeInHierarchy) CallMessage(b, "OnApplicationFocus", focused);
        }

        // ---- serialization rule and Instantiate ----
        // Unity's rule (public or [SerializeField], not [NonSerialized]/readonly/static, of a serializable type); for the
        // stand-ins' own types (this assembly) every instance field of a serializable type counts, so their state survives Instantiate.
        public static IEnumerable<FieldInfo> SerializedFields(Type t)
        {
            lock (fieldCache)
            {
                if (fieldCache.TryGetValue(t, out var fs)) return fs;
                var l = new List<FieldInfo>();
                for (var ty = t; ty != null && ty != typeof(object) && ty != typeof(Object) && ty != typeof(Component) && ty != typeof(Behaviour) && ty != typeof(MonoBehaviour) && ty != typeof(ScriptableObject); ty = ty.BaseType)
                    l.InsertRange(0, ty.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(f => !f.IsNotSerialized && IsSerializable(f.FieldType) && (ty.Assembly == typeof(Object).Assembly
                            || !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)))));
                return fieldCache[t] = l.ToArray();
            }
        }

        static bool IsSerializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializable(t.GetGenericArguments()[0]);
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract || t.IsPointer) return false;
            if (t.Namespace != null && t.Namespace.StartsWith("System")) return false;
            // Here any value type outside the System namespaces counts, with or without
            // [Serializable]; Unity serializes a custom struct only when it carries
            // [Serializable].
            return t.IsValueType || t.IsDefined(typeof(SerializableAttribute), false);
        }

        static object CopyValue(object v, Type ft, Dictionary<Object, Object> map, int depth)
        {
            if (v is Object uo) return map.TryGetValue(uo, out var m) ? m : uo;
            if (typeof(Object).IsAssignableFrom(ft)) return v;
            if (ft == typeof(string)) return v ?? "";
            // A struct that doesn't implement ISerializationCallbackReceiver is copied as a whole.
            // Any list, array or class object in its fields is then shared by the original and the
            // clone, whereas Unity's Instantiate gives the clone its own copies of such serialized
            // members.
            if (ft.IsValueType && !(v is ISerializationCallbackReceiver)) return v;
            if (depth > 10) return null;
            if (ft.IsArray)
            {
                var src = (Array)v; var et = ft.GetElementType();
                var a = Array.CreateInstance(et, src?.Length ?? 0);
                for (int i = 0; i < a.Length; i++) a.SetValue(CopyValue(src.GetValue(i), et, map, depth + 1), i);
                return a;
            }
            if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
            {
                var et = ft.GetGenericArguments()[0];
                var l = (IList)Activator.CreateInstance(ft);
                if (v != null) foreach (var e in (IList)v) l.Add(CopyValue(e, et, map, depth + 1));
                return l;
            }
            var ty = v?.GetType() ?? ft;
            var n = ty.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(ty, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(ty);
            if (v != null) CopyFields(v, n, map, depth + 1);
            return n;
        }

        static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth)
        {
            (src as ISerializationCallbackReceiver)?.OnBeforeSerialize();
            foreach (var f in SerializedFields(src.GetType())) f.SetValue(dst, CopyValue(f.GetValue(src), f.FieldType, map, depth));
            (dst as ISerializationCallbackReceiver)?.OnAfterDeserialize();
        }

        internal static Object Clone(Object original, Transform parent, bool worldStays, (Vector3 pos, Quaternion rot)? at)
        {
            if (ReferenceEquals(original, null) || original.destroyed) throw new ArgumentException("The Object you want to instantiate is null.");
            if (!(original is GameObject) && !(original is Component))
            {
                var copy = (Object)Activator.CreateInstance(original.GetType(), true);
                CopyFields(original, copy, new Dictionary<Object, Object>(), 0);
                copy.name = original.name + "(Clone)";
                CallMessage(copy, "Awake"); CallMessage(copy, "OnEnable");
                return copy;
            }
            var srcGo = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            var pairs = new List<(Component, Component)>();
            var root = CopyTree(srcGo, map, pairs);
            foreach (var (s, d) in pairs) CopyFields(s, d, map, 0);
            root.name = srcGo.name + "(Clone)";
            var rt = root.transform; var st = srcGo.transform;
            if (parent != null)
            {
                rt.par = parent; parent.children.Add(rt);
                if (worldStays) { rt.position = st.position; rt.rotation = st.rotation; }
            }
            else { root.template = false; roots.Add(root); rt.localPosition = st.position; rt.localRotation = st.rotation; }
            if (at.HasValue) { rt.position = at.Value.pos; rt.rotation = at.Value.rot; }
            if (root.IsLive && root.activeInHierarchy) ActivationChanged(root, true);
            return map[original];
        }

        static GameObject CopyTree(GameObject s, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            var d = new GameObject(s.name, true, s.transform is RectTransform) { selfActive = s.selfActive, tag = s.tag, layer = s.layer };
            map[s] = d;
            var st = s.transform; var dt = d.transform;
            map[st] = dt;
            dt.localPosition = st.localPosition; dt.localRotation = st.localRotation; dt.localScale = st.localScale;
            if (st is RectTransform sr && dt is RectTransform dr) { dr.sizeDelta = sr.sizeDelta; dr.anchorMin = sr.anchorMin; dr.anchorMax = sr.anchorMax; dr.pivot = sr.pivot; }
            foreach (var c in s.comps)
            {
                if (c is Transform || c.destroyed) continue;
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.go = d;
                if (c is Behaviour b) ((Behaviour)n).selfEnabled = b.selfEnabled;
                d.comps.Add(n);
                map[c] = n;
                pairs.Add((c, n));
            }
            foreach (var ch in st.children)
            {
                var cd = CopyTree(ch.gameObject, map, pairs);
                cd.transform.par = dt; dt.children.Add(cd.transform);
            }
            return d;
        }

        sealed class LoopContext : SynchronizationContext
        {
            readonly ConcurrentQueue<(SendOrPostCallback, object)> queue = new ConcurrentQueue<(SendOrPostCallback, object)>();
            internal Thread Thread;
            public override void Post(SendOrPostCallback d, object state) => queue.Enqueue((d, state));
            public override void Send(SendOrPostCallback d, object state)
            {
                if (Thread.CurrentThread == Thread) { d(state); return; }
                using (var done = new ManualResetEventSlim())
                {
                    Post(s => { try { d(s); } finally { done.Set(); } }, state);
                    done.Wait();
                }
            }
            public override SynchronizationContext CreateCopy() => this;
            internal void RunPosted()
            {
                int count = queue.Count;
                for (int i = 0; i < count && queue.TryDequeue(out var posted); i++)
                    try { posted.Item1(posted.Item2); } catch (Exception e) { Debug.LogException(e); }
            }
        }
    }
}
