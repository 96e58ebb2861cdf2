// Stand-in for the Unity engine's player loop. Engine is the host side that the console player
// drives (register a scene, step a frame, press); it is not part of Unity's own API.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Host side: frames, scene loading, presses and the reflection-driven messages.
    /// </summary>
    public static class Engine
    {
        public const float FrameStep = 1f / 60f;
        internal static List<GameObject> All = new List<GameObject>();
        internal static List<GameObject> Building;
        internal static List<Object> PendingDestroy = new List<Object>();
        internal static List<Coroutine> Coroutines = new List<Coroutine>();
        static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static string PendingScene;
        internal static bool Tapped, TapPending;
        internal static HashSet<KeyCode> Keys = new HashSet<KeyCode>(), KeysPending = new HashSet<KeyCode>();
        internal static int FrameCount;
        public static bool QuitRequested;

        public static void RegisterScene(string name, Action build)
        {
            scenes[name] = build;
        }

        public static void Tap()
        {
            TapPending = true;
        }

        public static void PressKey(KeyCode key)
        {
            KeysPending.Add(key);
        }

        /// <summary>Live objects of the loaded scenes (prefabs and destroyed objects left out).</summary>
        public static IEnumerable<GameObject> Live()
        {
            return All.Where(g => !g.destroyed && !g.transform.root.gameObject.prefab).ToArray();
        }

        public static void Step()
        {
            FrameCount++;
            Time.Advance();
            Tapped = TapPending;
            TapPending = false;
            Keys = KeysPending;
            KeysPending = new HashSet<KeyCode>();
            var scripts = Running().ToArray();
            foreach (var s in scripts.Where(s => !s.started))
            {
                if (!s.destroyed && s.enabled && s.gameObject.activeInHierarchy)
                {
                    s.started = true;
                    Send(s, "Start");
                }
            }
            foreach (var s in scripts.Where(s => s.started))
            {
                if (!s.destroyed && s.enabled && s.gameObject.activeInHierarchy) Send(s, "Update");
            }
            foreach (var body in Live().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Rigidbody2D>()).ToArray())
            {
                body.Move(Time.deltaTime);
            }
            foreach (var co in Coroutines.ToArray())
            {
                if (Coroutines.Contains(co) && Ready(co)) Advance(co);
            }
            Tapped = false;
            Keys.Clear();
            EndOfFrame();
        }

        static IEnumerable<MonoBehaviour> Running()
        {
            return Live().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(m => m.enabled);
        }

        static void EndOfFrame()
        {
            while (PendingDestroy.Count > 0)
            {
                var list = PendingDestroy.ToArray();
                PendingDestroy.Clear();
                foreach (var obj in list) DestroyNow(obj);
            }
            if (PendingScene != null)
            {
                string name = PendingScene;
                PendingScene = null;
                Load(name);
            }
        }

        internal static void Load(string name)
        {
            if (!scenes.ContainsKey(name))
            {
                Debug.Log("Scene '" + name + "' couldn't be loaded");
                return;
            }
            foreach (var go in All.Where(g => g.transform.parent == null && !g.kept && !g.prefab && !g.destroyed).ToArray())
            {
                DestroyNow(go);
            }
            Debug.Log("scene: " + name);
            Building = new List<GameObject>();
            scenes[name]();
            var built = Building;
            Building = null;
            foreach (var go in built.Where(g => g.transform.parent == null)) Wake(go);
        }

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                foreach (var child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
                bool active = go.activeInHierarchy;
                foreach (var c in go.components.ToArray())
                {
                    if (c is MonoBehaviour m && m.awoken)
                    {
                        if (active && m.enabled) Send(m, "OnDisable");
                        Send(m, "OnDestroy");
                    }
                    Coroutines.RemoveAll(co => co.Owner == c);
                    c.destroyed = true;
                }
                go.destroyed = true;
                go.transform.SetParent(null);
                All.Remove(go);
            }
            else if (obj is Component c)
            {
                if (c is MonoBehaviour m && m.awoken) Send(m, "OnDestroy");
                Coroutines.RemoveAll(co => co.Owner == c);
                c.gameObject.components.Remove(c);
                c.destroyed = true;
            }
        }

        internal static void Each(GameObject go, Action<Component> action)
        {
            foreach (var c in go.components.ToArray()) action(c);
            foreach (var child in go.transform.children.ToArray())
            {
                if (child.gameObject.activeSelf) Each(child.gameObject, action);
            }
        }

        /// <summary>Awake (once) and OnEnable for every script of an object that has become active.</summary>
        internal static void Wake(GameObject go)
        {
            if (!go.activeInHierarchy) return;
            foreach (var c in go.components.ToArray())
            {
                if (go.activeInHierarchy) WakeComponent(c);
            }
            foreach (var child in go.transform.children.ToArray()) Wake(child.gameObject);
        }

        internal static void WakeComponent(Component c)
        {
            if (!(c is MonoBehaviour m) || m.destroyed) return;
            if (!m.awoken)
            {
                m.awoken = true;
                Send(m, "Awake");
            }
            if (m.enabled && m.gameObject.activeInHierarchy) Send(m, "OnEnable");
        }

        static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>Calls a message method, public or private; an exception is logged as Unity does.</summary>
        internal static void Send(Component c, string name, object arg = null)
        {
            var key = (c.GetType(), name);
            if (!methods.TryGetValue(key, out var method))
            {
                for (var t = c.GetType(); t != null && method == null; t = t.BaseType)
                {
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(mi => mi.Name == name && mi.GetParameters().Length <= 1);
                }
                methods[key] = method;
            }
            if (method == null) return;
            try
            {
                method.Invoke(c, method.GetParameters().Length == 0 ? null : new[] { arg });
            }
            catch (TargetInvocationException e)
            {
                LogException(e.InnerException);
            }
        }

        internal static void LogException(Exception e)
        {
            Debug.Log("Exception: " + e);
        }

        internal static void Advance(Coroutine co)
        {
            try
            {
                if (!co.Routine.MoveNext())
                {
                    Coroutines.Remove(co);
                    return;
                }
            }
            catch (Exception e)
            {
                Coroutines.Remove(co);
                LogException(e);
                return;
            }
            co.Wait = co.Routine.Current;
            co.Frame = FrameCount;
            if (co.Wait is WaitForSeconds w) co.Until = Time.time + w.seconds;
            if (co.Wait is WaitForSecondsRealtime r) co.Until = Time.realtimeSinceStartup + r.seconds;
        }

        static bool Ready(Coroutine co)
        {
            switch (co.Wait)
            {
                case WaitForEndOfFrame _:
                    return true;
                case WaitForSeconds _:
                    return Time.time >= co.Until;
                case WaitForSecondsRealtime _:
                    return Time.realtimeSinceStartup >= co.Until;
                case WWW www:
                    return www.isDone;
                default:
                    return FrameCount > co.Frame;
            }
        }

        static readonly BindingFlags fieldFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        /// <summary>Copies the serialized fields of a component into its clone, pointing inner references at the clones.</summary>
        internal static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (var t = from.GetType(); t != typeof(Component); t = t.BaseType)
            {
                foreach (var f in t.GetFields(fieldFlags))
                {
                    if (f.IsInitOnly || !(f.IsPublic || f.IsDefined(typeof(SerializeField)))) continue;
                    f.SetValue(to, CopyValue(f.GetValue(from), map));
                }
            }
        }

        static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o)
            {
                return map.TryGetValue(o, out var clone) ? clone : o;
            }
            if (value is Array array)
            {
                var copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(CopyValue(copy.GetValue(i), map), i);
                return copy;
            }
            if (value is System.Collections.IList list && value.GetType().IsGenericType)
            {
                var copy = (System.Collections.IList)Activator.CreateInstance(value.GetType());
                foreach (var item in list) copy.Add(CopyValue(item, map));
                return copy;
            }
            return value;
        }
    }
}
