// Stand-in for UnityEngine (Unity engine): Object with Unity's null rule, Instantiate, Destroy, DontDestroyOnLoad.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    public class Object
    {
        [NonSerialized] internal string m_Name;
        [NonSerialized] internal bool m_Destroyed;
        [NonSerialized] private int m_Id = ++nextId;
        private static int nextId;

        public string name
        {
            get => GetName();
            set => SetName(value);
        }

        internal virtual string GetName() => m_Name;

        internal virtual void SetName(string value) => m_Name = value;

        public override string ToString() => $"{name} ({GetType().FullName})";

        private static bool IsNull(Object o) => ReferenceEquals(o, null) || o.m_Destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a);
            bool bn = IsNull(b);
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static implicit operator bool(Object o) => !IsNull(o);

        public override bool Equals(object other) => other is Object o ? this == o : other == null && IsNull(this);

        public override int GetHashCode() => m_Id;

        public static void Destroy(Object obj)
        {
            if (!IsNull(obj))
            {
                Engine.DestroyLater(obj);
            }
        }

        public static void DestroyImmediate(Object obj)
        {
            if (!IsNull(obj))
            {
                Engine.DestroyNow(obj);
            }
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (IsNull(go))
            {
                return;
            }
            if (go.transform.parent != null)
            {
                Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
                return;
            }
            Engine.SetScene(go, Engine.KeptScene);
        }

        public static Object Instantiate(Object original) => Clone(original, null, false, null);

        public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null, false, null);

        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Clone(original, parent, false, null);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object =>
            (T)Clone(original, parent, false, (position, rotation));

        // Deep copy of a hierarchy (or a plain asset); references into the copied hierarchy are remapped to the copy.
        private static Object Clone(Object original, Transform parent, bool worldStays, (Vector3, Quaternion)? pose)
        {
            if (IsNull(original))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null)
            {
                // A plain asset is copied shallowly here, so reference fields such as lists stay
                // shared with the original; Unity's Instantiate copies its serialized fields,
                // giving the clone its own lists.
                Object copy = (Object)original.MemberwiseClone();
                copy.m_Name = original.m_Name + "(Clone)";
                copy.m_Id = ++nextId;
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            var pairs = new List<(Component, Component)>();
            GameObject root = CloneTree(src, map, pairs);
            foreach ((Component from, Component to) in pairs)
            {
                CopyFields(from, to, map);
            }
            root.m_Name = src.name + "(Clone)";
            Transform t = root.transform;
            bool live = parent == null || parent.gameObject.live;
            if (parent != null)
            {
                t.Attach(parent, worldStays);
            }
            if (pose.HasValue)
            {
                t.position = pose.Value.Item1;
                t.rotation = pose.Value.Item2;
            }
            if (live)
            {
                Engine.Bring(root, parent == null ? Engine.ActiveScene : parent.gameObject.scene);
                Engine.RefreshTree(root);
            }
            return map[original];
        }

        private static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            GameObject go = GameObject.CreateDetached(src.name);
            go.m_Active = src.m_Active;
            go.tag = src.tag;
            map[src] = go;
            foreach (Component c in src.components)
            {
                Component d = c is Transform ? go.transform : go.Attach(c.GetType());
                map[c] = d;
                pairs.Add((c, d));
            }
            foreach (Transform child in src.transform.children)
            {
                CloneTree(child.gameObject, map, pairs).transform.Attach(go.transform, false);
            }
            return go;
        }

        internal static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth = 0)
        {
            for (Type t = from.GetType(); t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute)))
                    {
                        continue;
                    }
                    object v = CopyValue(f.GetValue(from), map, depth);
                    if (v != Keep)
                    {
                        f.SetValue(to, v);
                    }
                }
            }
        }

        private static readonly object Keep = new object();

        // Copies one field value as Unity's serializer would; Keep = leave the fresh instance's own value
        // (inside a list or array, Keep shares the element).
        private static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
        {
            switch (v)
            {
                case null:
                    return null;
                case Object o:
                    return map.TryGetValue(o, out Object m) ? m : o;
                case string _:
                case ValueType _:
                    return v;
                case UnityEventBase e:
                    return e.CloneFor(map);
                case Delegate _:
                    return Keep;
                case Array a:
                    Array na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++)
                    {
                        object x = CopyValue(a.GetValue(i), map, depth);
                        // Elements that give Keep are shared in a new array here; Unity does not
                        // serialize arrays or lists of non-serializable element types, so there
                        // the clone keeps its own field value.
                        na.SetValue(x == Keep ? a.GetValue(i) : x, i);
                    }
                    return na;
            }
            Type t = v.GetType();
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(t);
                foreach (object x in (IList)v)
                {
                    object y = CopyValue(x, map, depth);
                    nl.Add(y == Keep ? x : y);
                }
                return nl;
            }
            if (t.IsDefined(typeof(SerializableAttribute), false) && depth < 10 && !(t.Namespace ?? "").StartsWith("System"))
            {
                object n = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
                CopyFields(v, n, map, depth + 1);
                return n;
            }
            return Keep;
        }
    }
}
