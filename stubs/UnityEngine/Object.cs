// Stand-in for the Unity engine's objects, components and transforms (no Unity here): plain C#
// doing the work each member the game's scripts call does in Unity.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        static bool Alive(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }

        // A destroyed object equals null and is false, as in Unity.
        public static implicit operator bool(Object o) { return Alive(o); }

        public static bool operator ==(Object a, Object b)
        {
            if (ReferenceEquals(a, b)) return true;
            if (ReferenceEquals(b, null)) return !Alive(a);
            if (ReferenceEquals(a, null)) return !Alive(b);
            return false;
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object o) { return this == o as Object; }
        public override int GetHashCode() { return base.GetHashCode(); }
        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        public static T Instantiate<T>(T original) where T : Object
        {
            var go = original as GameObject;
            // An original that is not a GameObject is copied shallowly on its own; Unity instead
            // copies a component's whole GameObject and returns the copied component.
            if (go == null) return (T)original.MemberwiseClone();
            var map = new Dictionary<Object, Object>();
            var copy = Clone(go, map);
            copy.name = go.name + "(Clone)";
            foreach (var pair in map)
                if (pair.Value is Component c && !(c is Transform)) Relink(c, map);
            Engine.AwakenTree(copy);
            return copy as T;
        }

        static GameObject Clone(GameObject source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name);
            go.activeSelf = source.activeSelf;
            map[source] = go;
            if (source.transform is RectTransform) go.AddComponent<RectTransform>();
            go.transform.CopyFrom(source.transform);
            map[source.transform] = go.transform;
            foreach (var c in source.components)
            {
                if (c is Transform) continue;
                var copy = (Component)c.MemberwiseClone();
                copy.gameObject = go;
                if (copy is Behaviour b) b.awoken = b.started = false;
                go.components.Add(copy);
                map[c] = copy;
            }
            foreach (var child in source.transform.children)
                Clone(child.gameObject, map).transform.SetParent(go.transform);
            return go;
        }

        // Fields that point inside the copied tree point to the copies; events keep their editor calls.
        static void Relink(Component c, Dictionary<Object, Object> map)
        {
            for (var t = c.GetType(); t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    var value = f.GetValue(c);
                    if (value is Object o && map.TryGetValue(o, out var mapped)) f.SetValue(c, mapped);
                    else if (value is UnityEventBase e) f.SetValue(c, e.Clone(map));
                }
        }

        public static void Destroy(Object obj)
        {
            if (obj) Engine.destroyQueue.Add(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go) go.keep = true;
        }

        public static Object FindObjectOfType(Type type)
        {
            // Only components are found, so asking for typeof(GameObject) always gives null here,
            // while Unity's FindObjectOfType also returns active GameObjects.
            foreach (var go in Engine.objects)
                if (go.activeInHierarchy && go.GetComponent(type) is Component c) return c;
            return null;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelf = true;
        internal bool keep;
        internal readonly bool isAsset;

        public Transform transform { get; private set; }

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            isAsset = Engine.makingAsset;
            if (!isAsset) Engine.objects.Add(this);
        }

        public bool activeInHierarchy
        {
            get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            if (c is RectTransform rt)
            {
                rt.CopyFrom(transform);
                foreach (var child in transform.children) child.parentTransform = rt;
                rt.children.AddRange(transform.children);
                var parent = transform.parent;
                if (parent != null) parent.children[parent.children.IndexOf(transform)] = rt;
                rt.parentTransform = parent;
                components[0] = transform = rt;
                return rt;
            }
            if (c is UI.UIBehaviour && !(transform is RectTransform)) AddComponent<RectTransform>();
            components.Add(c);
            if (c is Behaviour b) Engine.Awaken(b);
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public Component GetComponent(Type type)
        {
            foreach (var c in components)
                if (type.IsInstanceOfType(c) && !c.destroyed) return c;
            return null;
        }

        public void SetActive(bool value)
        {
            activeSelf = value;
            if (value) Engine.AwakenTree(this);
        }

        public void SendMessage(string methodName)
        {
            foreach (var c in components.ToArray()) Engine.Send(c, methodName);
        }

        // An active object by name, or by path ("Parent/Child").
        public static GameObject Find(string name)
        {
            // Leading slashes are trimmed, so "/Name" matches an object at any depth here, while
            // Unity matches such a path only at the root.
            var parts = name.Trim('/').Split('/');
            foreach (var go in Engine.objects)
            {
                if (!go.activeInHierarchy) continue;
                var t = go.transform;
                int i = parts.Length - 1;
                while (i >= 0 && t != null && t.name == parts[i]) { t = t.parent; i--; }
                if (i < 0) return go;
            }
            return null;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
        internal bool awoken, started;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(System.Collections.IEnumerator routine)
        {
            return Engine.StartRoutine(this, routine, null);
        }

        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

        // The value is passed only when the method takes a parameter; a method that returns no
        // IEnumerator is just called.
        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo method = null;
            for (var t = GetType(); t != null && method == null; t = t.BaseType)
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != methodName) continue;
                    var ps = m.GetParameters();
                    if (ps.Length == 1 && value != null && ps[0].ParameterType.IsInstanceOfType(value)) { method = m; break; }
                    if (ps.Length == 0 && method == null) method = m;
                }
            if (method == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            object result;
            try { result = method.Invoke(this, method.GetParameters().Length == 1 ? new[] { value } : null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
            var routine = result as System.Collections.IEnumerator;
            return routine == null ? null : Engine.StartRoutine(this, routine, methodName);
        }

        public void StopCoroutine(string methodName)
        {
            foreach (var r in Engine.routines)
                if (r.owner == this && r.methodName == methodName) r.done = true;
        }

        public static void print(object message) { Debug.Log(message); }
    }

    public class Transform : Component
    {
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;

        internal virtual void CopyFrom(Transform other)
        {
            localPosition = other.localPosition;
            localScale = other.localScale;
        }

        public Transform parent
        {
            get { return parentTransform; }
            set { SetParent(value); }
        }

        public void SetParent(Transform newParent)
        {
            // Unlike Unity's SetParent, which by default keeps the world position by changing the
            // local one, localPosition is left as it is, so the world position moves with the new
            // parent.
            if (parentTransform != null) parentTransform.children.Remove(this);
            parentTransform = newParent;
            if (newParent != null) newParent.children.Add(this);
        }

        public Vector3 position
        {
            // The world position is just the sum of local positions up the chain; Unity also
            // applies each parent's rotation and scale.
            get { return (parentTransform == null ? Vector3.zero : parentTransform.position) + localPosition; }
            set { localPosition = value - (parentTransform == null ? Vector3.zero : parentTransform.position); }
        }

        /// <summary>
        /// Only this transform's world position is subtracted; Unity also undoes its rotation and
        /// scale.
        /// </summary>
        public Vector3 InverseTransformPoint(Vector3 point) { return point - position; }

        // A child by name or path, inactive ones too.
        public Transform Find(string path)
        {
            var t = this;
            foreach (var part in path.Split('/'))
            {
                t = t.children.Find(c => c.name == part && !c.destroyed);
                if (t == null) return null;
            }
            return t;
        }

        public Transform FindChild(string name) { return Find(name); }
        public Transform GetChild(int index) { return children[index]; }
        public int childCount { get { return children.Count; } }

        public void SetAsLastSibling()
        {
            if (parentTransform == null) return;
            parentTransform.children.Remove(this);
            parentTransform.children.Add(this);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
        public Vector2 pivot = new Vector2(0.5f, 0.5f);

        internal override void CopyFrom(Transform other)
        {
            base.CopyFrom(other);
            if (other is RectTransform rt) { sizeDelta = rt.sizeDelta; pivot = rt.pivot; }
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public class ExecuteInEditMode : Attribute { }
}
