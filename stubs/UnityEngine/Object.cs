// Stand-in for the Unity engine's object model: Object, GameObject, Component, Behaviour,
// MonoBehaviour and Transform, with Unity's life cycle driven by reflection.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Attribute constructors here ignore their arguments; a serialized field is not drawn in any
    /// inspector.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class MultilineAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class SpaceAttribute : Attribute
    {
        public SpaceAttribute(float height) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class CreateAssetMenuAttribute : Attribute
    {
        public string fileName, menuName;
        public int order;
    }

    public class Object
    {
        internal bool destroyed;
        string _name;

        public string name
        {
            get { return _name; }
            set { _name = value; }
        }

        static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b))
            {
                return IsNull(a) && IsNull(b);
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        public override bool Equals(object other)
        {
            return other is Object o ? this == o : other == null && IsNull(this);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return Instantiate(original, null, false);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return Instantiate(original, parent, false);
        }

        /// <summary>
        /// worldPositionStays is ignored. The clone keeps the source's local position and scale
        /// under the new parent. In Unity, true would keep the world position instead.
        /// </summary>
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject clone = source.CloneHierarchy(map);
            clone.name = source.name + "(Clone)";
            if (parent != null)
            {
                clone.transform.SetParent(parent);
            }
            Engine.Wake(clone);
            return (T)map[original];
        }

        public static void Destroy(Object obj)
        {
            if (obj) Engine.PendingDestroy.Add(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? ((Component)target).gameObject;
            go.transform.root.gameObject.kept = true;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return FindObjectsOfType<T>().FirstOrDefault();
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return Engine.Live().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();
        }
    }

    public class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool kept, prefab;
        bool active = true;

        public GameObject(string name)
        {
            this.name = name;
            AddComponent<Transform>();
            Engine.All.Add(this);
            if (Engine.Building != null) Engine.Building.Add(this);
        }

        /// <summary>Host side: an object kept out of the scenes, as a prefab asset is.</summary>
        public static GameObject Prefab(string name)
        {
            var go = new GameObject(name);
            go.prefab = true;
            return go;
        }

        public Transform transform
        {
            get { return (Transform)components[0]; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return active; }
        }

        public bool activeInHierarchy
        {
            get { return active && !destroyed && (transform.parent == null ? !prefab : transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (value == active) return;
            bool was = activeInHierarchy;
            if (!value && was) Engine.Each(this, c => { c.StopAllCoroutinesOf(); if (c is MonoBehaviour m && m.awoken && m.enabled) Engine.Send(c, "OnDisable"); });
            active = value;
            if (value && activeInHierarchy && Engine.Building == null) Engine.Wake(this);
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T[] GetComponents<T>()
        {
            return components.OfType<T>().ToArray();
        }

        public T AddComponent<T>() where T : Component, new()
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            components.Add(c);
            if (!(c is Transform) && activeInHierarchy && Engine.Building == null) Engine.WakeComponent(c);
            return c;
        }

        /// <summary>Unity's SendMessage: calls the method on every script of the object.</summary>
        public void SendMessage(string methodName, object value = null)
        {
            foreach (var c in components.ToArray()) Engine.Send(c, methodName, value);
        }

        internal GameObject CloneHierarchy(Dictionary<Object, Object> map)
        {
            var pairs = new List<KeyValuePair<Component, Component>>();
            GameObject clone = CloneObjects(map, pairs, null);
            foreach (var pair in pairs) Engine.CopyFields(pair.Key, pair.Value, map);
            return clone;
        }

        GameObject CloneObjects(Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs, Transform parent)
        {
            var saved = Engine.Building;
            Engine.Building = null;
            var go = new GameObject(name);
            Engine.Building = saved;
            go.active = active;
            map[this] = go;
            map[transform] = go.transform;
            go.transform.localPosition = transform.localPosition;
            go.transform.localScale = transform.localScale;
            if (parent != null) go.transform.SetParent(parent);
            foreach (var c in components.Skip(1))
            {
                var copy = (Component)Activator.CreateInstance(c.GetType());
                copy.gameObject = go;
                go.components.Add(copy);
                map[c] = copy;
                pairs.Add(new KeyValuePair<Component, Component>(c, copy));
            }
            foreach (var child in transform.children.ToArray()) child.gameObject.CloneObjects(map, pairs, go.transform);
            return go;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        internal virtual void StopAllCoroutinesOf() { }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var co = new Coroutine { Owner = this, Routine = routine };
            Engine.Coroutines.Add(co);
            Engine.Advance(co);
            return co;
        }

        public void StopAllCoroutines()
        {
            Engine.Coroutines.RemoveAll(c => c.Owner == this);
        }

        internal override void StopAllCoroutinesOf()
        {
            StopAllCoroutines();
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }
    }

    public class Coroutine
    {
        internal MonoBehaviour Owner;
        internal IEnumerator Routine;
        internal object Wait;
        internal int Frame;
        internal float Until;
    }

    public class Transform : Component
    {
        internal List<Transform> children = new List<Transform>();
        public Transform parent { get; private set; }
        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1, 1, 1);

        /// <summary>
        /// Only parent offsets are summed. Unlike Unity, the parent's rotation and scale are not
        /// applied.
        /// </summary>
        public Vector3 position
        {
            get { return parent == null ? localPosition : parent.position + localPosition; }
            set { localPosition = parent == null ? value : value - parent.position; }
        }

        public Transform root
        {
            get { return parent == null ? this : parent.root; }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        /// <summary>
        /// Unlike Unity's SetParent(parent), which keeps the world position, this keeps
        /// localPosition, so the world position shifts by the new parent's position.
        /// </summary>
        public void SetParent(Transform newParent)
        {
            if (parent != null) parent.children.Remove(this);
            parent = newParent;
            if (parent != null) parent.children.Add(this);
        }

        public void SetSiblingIndex(int index)
        {
            if (parent == null) return;
            parent.children.Remove(this);
            parent.children.Insert(Math.Min(index, parent.children.Count), this);
        }
    }

    public class RectTransform : Transform { }
}
