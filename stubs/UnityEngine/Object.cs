/*
 * Stand-in for the engine's object model (UnityEngine): objects, game objects with their
 * components and transforms, canvases and the screen-to-canvas conversion. Plain and in memory,
 * with no rendering. A destroyed object compares equal to null, AddComponent calls Awake, and the
 * host calls the other callbacks by name through SendMessage, as the engine does.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public enum HideFlags { None = 0, HideAndDontSave = 61 }

    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

    public class Object
    {
        internal bool destroyed;

        public string name;
        public HideFlags hideFlags;

        /// <summary>A copy of the original; a skin copies its styles too.</summary>
        public static T Instantiate<T>(T original) where T : Object => (T)original.Copy();

        /// <summary>Destroys the object at once; a game object takes its components and children along.</summary>
        public static void Destroy(Object obj)
        {
            if (obj == null) return;
            if (obj is GameObject go)
            {
                foreach (var t in go.transform.children.ToArray()) Destroy(t.gameObject);
                go.SendMessage("OnDestroy");
                foreach (var c in go.components) c.destroyed = true;
                go.transform.SetParent(null, false);
            }
            obj.destroyed = true;
        }

        internal virtual Object Copy() => (Object)MemberwiseClone();

        static bool Alive(Object o) => !ReferenceEquals(o, null) && !o.destroyed;

        public static bool operator ==(Object a, Object b)
            => Alive(a) ? Alive(b) && ReferenceEquals(a, b) : !Alive(b);

        public static bool operator !=(Object a, Object b) => !(a == b);

        public override bool Equals(object other) => other is Object o ? this == o : other == null && !Alive(this);

        public override int GetHashCode() => base.GetHashCode();
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        bool active = true;

        /// <summary>A transform comes first; a RectTransform among the types takes its place.</summary>
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            AddComponent(Array.IndexOf(components, typeof(RectTransform)) >= 0 ? typeof(RectTransform) : typeof(Transform));
            foreach (var type in components)
                if (!typeof(Transform).IsAssignableFrom(type)) AddComponent(type);
        }

        public Transform transform => (Transform)components[0];

        public bool activeSelf => active;

        public void SetActive(bool value) => active = value;

        internal bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public T GetComponent<T>()
        {
            foreach (var c in components)
                if (c is T t) return t;
            return default;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            Call(c, "Awake");
            return c;
        }

        /// <summary>Calls the named method on every component that has one, as the engine's callbacks do.</summary>
        public void SendMessage(string methodName)
        {
            foreach (var c in components.ToArray()) Call(c, methodName);
        }

        static void Call(Component c, string methodName)
        {
            for (var type = c.GetType(); type != null; type = type.BaseType)
            {
                var m = type.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly,
                    null, Type.EmptyTypes, null);
                if (m != null) { m.Invoke(c, null); return; }
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        /// <summary>The first T on this object or one of its parents.</summary>
        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent)
            {
                var found = t.gameObject.GetComponent<T>();
                if (found != null) return found;
            }
            return default;
        }

        /// <summary>Every T on this object and below it; inactive ones only when asked for.</summary>
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            Collect(transform, includeInactive, list);
            return list.ToArray();
        }

        static void Collect<T>(Transform t, bool includeInactive, List<T> into)
        {
            if (!includeInactive && !t.gameObject.activeInHierarchy) return;
            foreach (var c in t.gameObject.components)
                if (c is T found) into.Add(found);
            foreach (var child in t.children) Collect(child, includeInactive, into);
        }
    }

    public class MonoBehaviour : Component { }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();

        public Transform parent { get; private set; }
        public Vector3 localPosition;

        /// <summary>The position in the root's space: the local positions added up the parents.</summary>
        internal Vector3 position
        {
            get
            {
                if (parent == null) return localPosition;
                var p = parent.position;
                return new Vector3(p.x + localPosition.x, p.y + localPosition.y, p.z + localPosition.z);
            }
        }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            parent?.children.Remove(this);
            parent = p;
            p?.children.Add(this);
        }

        public void SetAsLastSibling()
        {
            if (parent == null) return;
            parent.children.Remove(this);
            parent.children.Add(this);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchorMin, anchorMax, pivot, sizeDelta;
    }

    public class Camera : Component { }

    public class Canvas : Component
    {
        public RenderMode renderMode;
        public Camera worldCamera;

        /// <summary>The topmost canvas among this one and its parents.</summary>
        public Canvas rootCanvas
        {
            get
            {
                var root = this;
                for (var t = transform.parent; t != null; t = t.parent)
                {
                    var c = t.gameObject.GetComponent<Canvas>();
                    if (c != null) root = c;
                }
                return root;
            }
        }
    }

    public static class RectTransformUtility
    {
        /// <summary>
        /// A screen point in the rect's local space. Canvases here are unscaled and unrotated, so
        /// this is the point less the rect's position; the camera changes nothing without rendering.
        /// </summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            var at = rect.position;
            localPoint = new Vector2(screenPoint.x - at.x, screenPoint.y - at.y);
            return true;
        }
    }
}
