// Stand-in for the engine's GameObject, Component, Behaviour, MonoBehaviour and ScriptableObject: plain own code.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> all = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfField = true, keep, asset, wasActive;

        public string tag = "Untagged";
        public int layer;
        public Transform transform { get; internal set; }

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, Type.EmptyTypes) { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            asset = GameLoop.makingAssets > 0;
            transform = Array.IndexOf(components, typeof(RectTransform)) >= 0 ? new RectTransform() : new Transform();
            transform.gameObject = this;
            this.components.Add(transform);
            all.Add(this);
            foreach (var t in components)
                if (t != typeof(RectTransform) && t != typeof(Transform)) AddComponent(t);
            GameLoop.Wake(this);
        }

        public GameObject gameObject => this;
        public bool activeSelf => activeSelfField;
        public bool activeInHierarchy => !destroyed && !asset && activeSelfField && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        internal bool activeIgnoringAsset => activeSelfField && (transform.parent == null || transform.parent.gameObject.activeIgnoringAsset);

        public void SetActive(bool value)
        {
            if (activeSelfField == value) return;
            activeSelfField = value;
            GameLoop.Wake(this);
        }

        public bool CompareTag(string t) => tag == t;

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform) || (typeof(EventSystems.UIBehaviour).IsAssignableFrom(type) && !(transform is RectTransform)))
            {
                var rt = new RectTransform();
                rt.gameObject = this;
                rt.CopyLocal(transform);
                transform.MoveTo(rt);
                components[components.IndexOf(transform)] = rt;
                transform = rt;
                if (type == typeof(RectTransform)) return rt;
            }
            var c = (Component)Serialization.New(type);
            c.gameObject = this;
            Serialization.FillEmpty(c);
            components.Add(c);
            GameLoop.Wake(this);
            return c;
        }

        public T GetComponent<T>() => transform.GetComponent<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => transform.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => transform.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => transform.GetComponentInParent<T>();
        public T[] GetComponents<T>() => transform.GetComponents<T>();
    }

    public class Component : Object
    {
        internal GameObject go;
        internal bool awoken, started, on;

        public GameObject gameObject { get => go; internal set => go = value; }
        public Transform transform => go?.transform;
        public string tag { get => go.tag; set => go.tag = value; }
        public override string name { get => go != null ? go.name : base.name; set { if (go != null) go.name = value; else base.name = value; } }
        public bool CompareTag(string t) => go.tag == t;

        public T GetComponent<T>()
        {
            foreach (var c in go.components)
                if (c is T t && c) return t;
            return default;
        }
        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (var c in go.components)
                if (c is T t && c) list.Add(t);
            return list.ToArray();
        }
        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            var found = GetComponentsInChildren<T>(includeInactive);
            return found.Length > 0 ? found[0] : default;
        }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(transform, list, includeInactive);
            return list.ToArray();
        }
        static void Collect<T>(Transform t, List<T> list, bool includeInactive)
        {
            if (!includeInactive && !t.gameObject.activeIgnoringAsset) return;
            foreach (var c in t.gameObject.components)
                if (c is T x && c) list.Add(x);
            foreach (var child in t.children)
                Collect(child, list, includeInactive);
        }
        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent)
                if (t.gameObject.activeIgnoringAsset)
                    foreach (var c in t.gameObject.components)
                        if (c is T x && c) return x;
            return default;
        }
    }

    public class Behaviour : Component
    {
        internal bool enabledField = true;
        public bool enabled
        {
            get => enabledField;
            set
            {
                if (enabledField == value) return;
                enabledField = value;
                if (go != null) GameLoop.Wake(go);
            }
        }
        public bool isActiveAndEnabled => enabledField && go != null && go.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            return GameLoop.StartCoroutine(this, routine);
        }
        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null) GameLoop.StopCoroutines(this, routine);
        }
        public void StopAllCoroutines() => GameLoop.StopCoroutines(this, null);
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Serialization.New(type);
            Serialization.FillEmpty(so);
            // Unity leaves the name of an object made by CreateInstance empty, but this stub names
            // it after its type, so code that reads the name gets, for example, "MyConfig" here
            // and an empty string in the engine.
            so.name = type.Name;
            return so;
        }
    }
}
