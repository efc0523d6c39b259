// Stand-in for the engine's object model (UnityEngine.Object, Instantiate, Destroy, Find): plain own code, no engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string objectName;
        static int nextId;
        readonly int id = ++nextId;

        public virtual string name { get => objectName; set => objectName = value; }
        public int GetInstanceID() => id;
        /// <summary>
        /// This gives the short type name, as in "Cube (GameObject)". Unity gives the full name, as
        /// in "Cube (UnityEngine.GameObject)".
        /// </summary>
        public override string ToString() => name + " (" + GetType().Name + ")";
        public override bool Equals(object other) => other is Object o ? this == o : other == null && !this;
        public override int GetHashCode() => id;

        public static implicit operator bool(Object o) => o is not null && !o.destroyed;
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);

        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t)
        {
            if (obj) GameLoop.QueueDestroy(obj, Time.time + t);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            // This marks the root even when called on a child object. Unity applies it only to
            // root objects and warns for others.
            if (go) go.transform.root.gameObject.keep = true;
        }

        /// <summary>
        /// Only live components are searched here, so asking for a GameObject or ScriptableObject
        /// type finds nothing, unlike Unity.
        /// </summary>
        public static T FindObjectOfType<T>()
        {
            foreach (var c in LiveComponents())
                if (c is T t) return t;
            return default;
        }
        public static T[] FindObjectsOfType<T>()
        {
            var list = new List<T>();
            foreach (var c in LiveComponents())
                if (c is T t) list.Add(t);
            return list.ToArray();
        }
        static IEnumerable<Component> LiveComponents()
        {
            foreach (var go in GameObject.all.ToArray())
                if (go && go.activeInHierarchy)
                    foreach (var c in go.components.ToArray())
                        if (c) yield return c;
        }

        public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null, false, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => Instantiate(original, parent, false);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
            => (T)Clone(original, parent, worldPositionStays, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
            => (T)Clone(original, null, true, (position, rotation));
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
            => (T)Clone(original, parent, true, (position, rotation));

        static Object Clone(Object original, Transform parent, bool worldPositionStays, (Vector3, Quaternion)? pose)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject root = original as GameObject ?? (original as Component)?.gameObject;
            if (root == null)
            {
                var copy = original is ScriptableObject ? (Object)Serialization.New(original.GetType()) : original.MemberwiseCloneObject();
                if (original is ScriptableObject) Serialization.CopyFields(original, copy, new Dictionary<Object, Object>());
                copy.destroyed = false;
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            GameLoop.suspend++;
            GameObject clone;
            try
            {
                clone = CloneTree(root, map);
                foreach (var pair in map)
                    if (pair.Key is Component c && !(c is Transform))
                        Serialization.CopyFields(c, pair.Value, map);
                clone.name = root.name + "(Clone)";
                Transform t = clone.transform;
                if (pose.HasValue)
                {
                    t.SetParent(parent, true);
                    t.SetPositionAndRotation(pose.Value.Item1, pose.Value.Item2);
                }
                else if (parent != null)
                {
                    if (worldPositionStays)
                    {
                        t.SetPositionAndRotation(root.transform.position, root.transform.rotation);
                        t.SetParent(parent, true);
                    }
                    else t.SetParent(parent, false);
                }
                else t.SetPositionAndRotation(root.transform.position, root.transform.rotation);
            }
            finally { GameLoop.suspend--; }
            GameLoop.Wake(clone);
            return original is GameObject ? clone : map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name, src.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            go.tag = src.tag;
            go.layer = src.layer;
            go.activeSelfField = src.activeSelfField;
            go.transform.CopyLocal(src.transform);
            map[src] = go;
            map[src.transform] = go.transform;
            foreach (var c in src.components)
            {
                if (c is Transform || !c) continue;
                var copy = go.AddComponent(c.GetType());
                if (c is Behaviour b) ((Behaviour)copy).enabledField = b.enabledField;
                map[c] = copy;
            }
            foreach (var child in src.transform.children.ToArray())
            {
                var childCopy = CloneTree(child.gameObject, map);
                childCopy.transform.SetParent(go.transform, false);
            }
            return go;
        }

        internal Object MemberwiseCloneObject() => (Object)MemberwiseClone();
    }

    // Copies the fields that the engine's serializer would keep: public or [SerializeField], not [NonSerialized].
    static class Serialization
    {
        static readonly Dictionary<Type, FieldInfo[]> cache = new Dictionary<Type, FieldInfo[]>();

        internal static object New(Type t) => Activator.CreateInstance(t, true);

        internal static FieldInfo[] Fields(Type type)
        {
            if (cache.TryGetValue(type, out var fields)) return fields;
            var list = new List<FieldInfo>();
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField))) && Serializable(f.FieldType))
                        list.Add(f);
            return cache[type] = list.ToArray();
        }

        static bool Serializable(Type t)
        {
            if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            // Any non-generic struct counts here. Unity keeps a custom struct field only when the
            // struct is marked Serializable, apart from its own types such as Vector3.
            if (t.IsValueType) return !t.IsGenericType;
            return t.IsSerializable && !typeof(Delegate).IsAssignableFrom(t) && !t.IsGenericType;
        }

        // A new component's null list and array fields come out empty, as the engine's serializer gives them.
        internal static void FillEmpty(object o)
        {
            // Only arrays and generic lists are filled. A null field of a plain serializable class
            // stays null here, where Unity's serializer gives it a new instance.
            foreach (var f in Fields(o.GetType()))
                if (f.GetValue(o) == null && (f.FieldType.IsArray || f.FieldType.IsGenericType))
                    f.SetValue(o, f.FieldType.IsArray ? Array.CreateInstance(f.FieldType.GetElementType(), 0) : New(f.FieldType));
        }

        internal static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth = 0)
        {
            foreach (var f in Fields(from.GetType()))
                f.SetValue(to, Copy(f.GetValue(from), map, depth));
        }

        static object Copy(object v, Dictionary<Object, Object> map, int depth)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var mapped) ? mapped : o;
                case string _: return v;
                case Array a:
                    var arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) arr.SetValue(Copy(a.GetValue(i), map, depth), i);
                    return arr;
                case IList l when v.GetType().IsGenericType:
                    var list = (IList)New(v.GetType());
                    foreach (var e in l) list.Add(Copy(e, map, depth));
                    return list;
            }
            if (v.GetType().IsValueType || depth > 8) return v;
            var copy = New(v.GetType());
            CopyFields(v, copy, map, depth + 1);
            return copy;
        }
    }

    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)] public class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class SpaceAttribute : Attribute { public SpaceAttribute() { } public SpaceAttribute(float height) { } }
    [AttributeUsage(AttributeTargets.Field)] public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    [AttributeUsage(AttributeTargets.Class)]
    public class CreateAssetMenuAttribute : Attribute
    {
        public string fileName, menuName;
        public int order;
    }
    public enum Space { World, Self }
}
