// Stand-in for Unity's asset database: loads the JSON assets (ScriptableObjects and prefab templates) of the assets folder (not Unity's code).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine.Events;

namespace UnityEngine.AddressableAssets
{
    public static class AssetStore
    {
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        static readonly Dictionary<(Type, string), Object> art = new Dictionary<(Type, string), Object>();

        // The asset under key (path below the assets folder without .json), or null when there is none.
        public static Object Load(string key)
        {
            if (key == null) return null;
            key = key.Replace('\\', '/').Trim('/');
            if (key.EndsWith(".json")) key = key.Substring(0, key.Length - 5);
            var path = Path.Combine(EngineHost.AssetsDir ?? "Assets", key + ".json");
            var full = Path.GetFullPath(path);
            if (cache.TryGetValue(full, out var hit) && hit != null) return hit;
            if (!File.Exists(full)) return null;
            var j = JObject.Parse(File.ReadAllText(full));
            var name = key.Substring(key.LastIndexOf('/') + 1);
            var ctx = new Ctx();
            Object result;
            if (j["type"] != null && j["components"] == null)
            {
                var t = FindType((string)j["type"]);
                if (t == null || !typeof(ScriptableObject).IsAssignableFrom(t)) throw new Exception("Asset " + key + ": no ScriptableObject type " + j["type"]);
                var so = (ScriptableObject)Activator.CreateInstance(t, true);
                so.name = name;
                cache[full] = result = so;
                Fill(so, j, ctx);
                EngineHost.CallMessage(so, "Awake");
                EngineHost.CallMessage(so, "OnEnable");
            }
            else
            {
                var root = Build(j, null, ctx);
                if (j["name"] == null) root.name = name;
                ctx.root = root;
                cache[full] = result = root;
                foreach (var (o, jo) in ctx.fills) Fill(o, jo, ctx);
            }
            foreach (var r in ctx.received) r.OnAfterDeserialize();
            return result;
        }

        class Ctx
        {
            public GameObject root;
            public readonly List<(object, JObject)> fills = new List<(object, JObject)>();
            public readonly List<ISerializationCallbackReceiver> received = new List<ISerializationCallbackReceiver>();
        }

        // Pass one: the objects and their components; fields are filled once all exist.
        static GameObject Build(JObject j, Transform parent, Ctx ctx)
        {
            bool rect = j["sizeDelta"] != null || (j["components"] as JArray)?.Any(c => (string)c["type"] == "RectTransform") == true;
            var go = EngineHost.NewTemplate((string)j["name"] ?? "GameObject");
            if (rect) go.AddComponent<RectTransform>();
            var tr = go.transform;
            if (parent != null) tr.SetParent(parent, false);
            if (j["localPosition"] != null) tr.localPosition = (Vector3)Convert(j["localPosition"], typeof(Vector3), ctx);
            if (j["localScale"] != null) tr.localScale = (Vector3)Convert(j["localScale"], typeof(Vector3), ctx);
            if (j["localEulerAngles"] != null) tr.localEulerAngles = (Vector3)Convert(j["localEulerAngles"], typeof(Vector3), ctx);
            if (j["sizeDelta"] != null && tr is RectTransform rt) rt.sizeDelta = (Vector2)Convert(j["sizeDelta"], typeof(Vector2), ctx);
            var claimed = new HashSet<Component>();
            foreach (JObject cj in (j["components"] as JArray ?? new JArray()).OfType<JObject>())
            {
                var tn = (string)cj["type"];
                Component c;
                if (tn == "Transform" || tn == "RectTransform") c = tr;
                else
                {
                    var t = FindType(tn);
                    if (t == null || !typeof(Component).IsAssignableFrom(t)) throw new Exception("Prefab " + go.name + ": no component type " + tn);
                    c = go.GetComponents(t).FirstOrDefault(x => x.GetType() == t && !claimed.Contains(x)) ?? go.AddComponent(t);
                }
                claimed.Add(c);
                ctx.fills.Add((c, cj));
            }
            foreach (JObject ch in (j["children"] as JArray ?? new JArray()).OfType<JObject>()) Build(ch, tr, ctx);
            if (j["active"] != null && !(bool)j["active"]) go.SetActive(false);
            return go;
        }

        static void Fill(object o, JObject j, Ctx ctx)
        {
            var t = o.GetType();
            var fields = EngineHost.SerializedFields(t).ToList();
            foreach (var p in j.Properties())
            {
                if (p.Name == "type" && o is Object) continue;
                // Besides the exact field name, a key foo also fills a field named m_Foo; Unity's
                // serializer matches the stored field name only.
                var f = fields.FirstOrDefault(x => x.Name == p.Name) ?? fields.FirstOrDefault(x => x.Name == "m_" + char.ToUpper(p.Name[0]) + p.Name.Substring(1));
                if (f != null) { f.SetValue(o, Convert(p.Value, f.FieldType, ctx)); continue; }
                var pr = t.GetProperty(p.Name, BindingFlags.Public | BindingFlags.Instance);
                // Unity's serializer never sets properties; here a writable public property takes
                // the value when no field matches.
                if (pr != null && pr.CanWrite) { pr.SetValue(o, Convert(p.Value, pr.PropertyType, ctx)); continue; }
                // Unity drops unmatched serialized data silently, where this stub logs a warning
                // and goes on.
                Debug.LogWarning("Asset: " + t.Name + " has no field " + p.Name);
            }
            if (o is ISerializationCallbackReceiver r) ctx.received.Add(r);
        }

        static object Convert(JToken v, Type t, Ctx ctx)
        {
            if (v == null || v.Type == JTokenType.Null) return t.IsValueType ? Activator.CreateInstance(t) : null;
            if (t == typeof(string)) return (string)v;
            if (t.IsEnum) return v.Type == JTokenType.String ? Enum.Parse(t, (string)v, true) : Enum.ToObject(t, (long)v);
            if (t.IsPrimitive || t == typeof(decimal)) return v.ToObject(t);
            if (v is JArray a && IsMath(t)) return Math(a.Select(x => (float)x).ToArray(), t);
            if (typeof(Object).IsAssignableFrom(t)) return v is JObject ao ? Art(t, (string)ao["name"] ?? "", ao, ctx) : Ref((string)v, t, ctx);
            if (typeof(AssetReference).IsAssignableFrom(t)) return Activator.CreateInstance(t, (string)v);
            if (typeof(UnityEventBase).IsAssignableFrom(t)) return Event((JArray)v, t, ctx);
            if (t.IsArray)
            {
                var arr = Array.CreateInstance(t.GetElementType(), ((JArray)v).Count);
                for (int i = 0; i < arr.Length; i++) arr.SetValue(Convert(v[i], t.GetElementType(), ctx), i);
                return arr;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(t);
                foreach (var x in (JArray)v) list.Add(Convert(x, t.GetGenericArguments()[0], ctx));
                return list;
            }
            if (v is JObject jo && !t.IsAbstract && !t.FullName.StartsWith("System."))
            {
                var o = Activator.CreateInstance(t, true);
                Fill(o, jo, ctx);
                return o;
            }
            return v.ToObject(t);
        }

        static bool IsMath(Type t) => t == typeof(Vector2) || t == typeof(Vector3) || t == typeof(Vector4) || t == typeof(Color) || t == typeof(Quaternion) || t == typeof(Color32) || t == typeof(Rect);

        static object Math(float[] f, Type t)
        {
            float At(int i, float d = 0) => i < f.Length ? f[i] : d;
            if (t == typeof(Vector2)) return new Vector2(At(0), At(1));
            if (t == typeof(Vector3)) return new Vector3(At(0), At(1), At(2));
            if (t == typeof(Vector4)) return new Vector4(At(0), At(1), At(2), At(3));
            if (t == typeof(Color)) return new Color(At(0), At(1), At(2), At(3, 1));
            if (t == typeof(Rect)) return new Rect(At(0), At(1), At(2), At(3));
            if (t == typeof(Color32)) return new Color32((byte)At(0), (byte)At(1), (byte)At(2), (byte)At(3, 255));
            return f.Length >= 4 ? new Quaternion(f[0], f[1], f[2], f[3]) : Quaternion.Euler(At(0), At(1), At(2));
        }

        // "@key" another asset; in a prefab a path from its root ("" the root); other art by name.
        static Object Ref(string s, Type t, Ctx ctx)
        {
            if (s == null) return null;
            bool scene = t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t);
            Object o;
            if (s.StartsWith("@")) o = Load(s.Substring(1)) ?? throw new Exception("Asset reference " + s + ": no such asset");
            else if (typeof(ScriptableObject).IsAssignableFrom(t)) throw new Exception("Reference '" + s + "' to a " + t.Name + ": write it as @key");
            else if (scene)
            {
                if (ctx.root == null) throw new Exception("Reference " + s + " to a " + t.Name + " outside a prefab");
                o = s == "" ? ctx.root : ctx.root.transform.Find(s)?.gameObject;
                if (o == null) throw new Exception("Prefab " + ctx.root.name + ": no object at path '" + s + "'");
            }
            else return Art(t, s, null, ctx);
            if (t == typeof(GameObject)) return o as GameObject ?? (o as Component)?.gameObject;
            if (typeof(Component).IsAssignableFrom(t) && o is GameObject go)
                return go.GetComponent(t) ?? throw new Exception("Object " + go.name + " has no " + t.Name);
            return t.IsInstanceOfType(o) ? o : throw new Exception("Reference " + s + " is not a " + t.Name);
        }

        // Art (a Sprite, AudioClip...) by name: one blank placeholder per type and name; an object form
        // {"name", fields...} also sets its fields.
        static Object Art(Type t, string s, JObject j, Ctx ctx)
        {
            if (!art.TryGetValue((t, s), out var o))
            {
                if (t.IsAbstract || typeof(Component).IsAssignableFrom(t) || t == typeof(GameObject) || typeof(ScriptableObject).IsAssignableFrom(t))
                    throw new Exception("Cannot make a placeholder " + t.Name + " '" + s + "'");
                // The placeholder holds only its name and any fields given in the asset, where a
                // Unity asset of this type holds its imported data.
                o = (Object)Activator.CreateInstance(t, true);
                o.name = s;
                art[(t, s)] = o;
            }
            if (j != null) { j = (JObject)j.DeepClone(); j.Remove("name"); Fill(o, j, ctx); }
            return o;
        }

        static object Event(JArray calls, Type t, Ctx ctx)
        {
            var e = (UnityEventBase)Activator.CreateInstance(t, true);
            foreach (JObject c in calls.OfType<JObject>())
            {
                var ts = (string)c["target"] ?? "";
                var cn = (string)c["component"];
                Object target = ts.StartsWith("@") ? Load(ts.Substring(1)) : Ref(ts, typeof(GameObject), ctx);
                var tgt = target as GameObject;
                if (tgt != null && !string.IsNullOrEmpty(cn) && cn != "GameObject")
                    target = tgt.GetComponents<Component>().FirstOrDefault(x => Names(x.GetType()).Contains(cn)) ?? throw new Exception("Event target " + tgt.name + " has no " + cn);
                var m = (string)c["method"];
                var arg = c["arg"];
                bool has = arg != null;
                Object objArg = null;
                string json = null;
                if (has)
                {
                    var mi = UnityEventBase.FindMethod(target.GetType(), m, 1, null);
                    var pt = mi?.GetParameters().FirstOrDefault()?.ParameterType;
                    if (pt != null && typeof(Object).IsAssignableFrom(pt)) objArg = Ref((string)arg, pt, ctx);
                    else json = arg.ToString(Formatting.None);
                }
                e.AddPersistentCall(target, m, objArg, json, has);
            }
            return e;
        }

        static IEnumerable<string> Names(Type t) { for (; t != null; t = t.BaseType) yield return t.Name; }

        static Type FindType(string name) => EngineHost.FindType(name);
    }
}
