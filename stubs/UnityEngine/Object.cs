// Stand-in for the Unity engine: UnityEngine.Object, the base of engine objects (null once destroyed, Destroy, Find, Instantiate).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        internal string m_Name = "";
        internal bool m_Destroyed;

        public string name
        {
            get { return this is Component c && (object)c.m_GameObject != null ? c.m_GameObject.m_Name : m_Name; }
            set { if (this is Component c && (object)c.m_GameObject != null) c.m_GameObject.m_Name = value; else m_Name = value; }
        }

        internal static bool Alive(Object o) => (object)o != null && !o.m_Destroyed;

        public static implicit operator bool(Object exists) => Alive(exists);

        public static bool operator ==(Object x, Object y)
        {
            bool ax = Alive(x), ay = Alive(y);
            if (!ax || !ay) return !ax && !ay;
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) => !(x == y);

        public override bool Equals(object other) => other is Object o ? this == o : other == null && !Alive(this);

        public override int GetHashCode() => RuntimeHelpers.GetHashCode(this);

        public override string ToString() => name + " (" + GetType().FullName + ")";

        public static void Destroy(Object obj) { Destroy(obj, 0f); }

        public static void Destroy(Object obj, float t)
        {
            if (Alive(obj)) Engine.QueueDestroy(obj, t);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.m_GameObject;
            if (!Alive(go)) return;
            if ((object)go.m_Transform.m_Parent != null)
            {
                Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
                return;
            }
            Engine.MoveToScene(go, Engine.s_DontDestroy);
        }

        public static T FindObjectOfType<T>()
        {
            foreach (T t in Engine.FindLoaded<T>(false)) return t;
            return default(T);
        }

        public static T[] FindObjectsOfType<T>() => FindObjectsOfType<T>(false);

        public static T[] FindObjectsOfType<T>(bool includeInactive) => new List<T>(Engine.FindLoaded<T>(includeInactive)).ToArray();

        public static T Instantiate<T>(T original) where T : Object
            => (T)Cloner.Clone(original, null, false, false, default(Vector3), default(Quaternion));

        public static T Instantiate<T>(T original, Transform parent) where T : Object
            => (T)Cloner.Clone(original, parent, true, false, default(Vector3), default(Quaternion));

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
            => (T)Cloner.Clone(original, null, false, true, position, rotation);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
            => (T)Cloner.Clone(original, parent, true, true, position, rotation);

        internal Object ShallowClone()
        {
            Object o = (Object)MemberwiseClone();
            o.m_Destroyed = false;
            return o;
        }
    }

    // Instantiate: clones a GameObject hierarchy as Unity's serialization would (public and [SerializeField] fields,
    // deep; references into the cloned hierarchy point at the clones), then wakes the clone.
    internal static class Cloner
    {
        static readonly Dictionary<Type, FieldInfo[]> s_Serialized = new Dictionary<Type, FieldInfo[]>();
        static readonly Dictionary<Type, FieldInfo[]> s_AllFields = new Dictionary<Type, FieldInfo[]>();
        static readonly Dictionary<Type, bool> s_Plain = new Dictionary<Type, bool>();
        static readonly Assembly s_Engine = typeof(Object).Assembly;

        internal static Object Clone(Object original, Transform parent, bool hasParent, bool setPose, Vector3 pos, Quaternion rot)
        {
            if (!Object.Alive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?.m_GameObject;
            if ((object)src == null)
            {
                // An asset such as a Material gets a memberwise copy here, so a reference field
                // like its readonly property store stays shared with the original. Unity's
                // Instantiate gives an independent copy.
                Object copy = original.ShallowClone();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            if (hasParent && !Object.Alive(parent)) parent = null;

            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            SceneRec scene = (object)parent != null ? parent.m_GameObject.m_Scene : Engine.CreationScene;
            GameObject root = CloneTree(src, scene, map);
            root.m_Name = src.m_Name + "(Clone)";

            foreach (KeyValuePair<object, object> kv in new List<KeyValuePair<object, object>>(map))
                if (kv.Key is ISerializationCallbackReceiver r) Engine.Guard(r.OnBeforeSerialize);
            foreach (KeyValuePair<object, object> kv in new List<KeyValuePair<object, object>>(map))
                if (kv.Key is Component && !(kv.Key is Transform)) CopyFields(kv.Key, kv.Value, map, Serialized(kv.Key.GetType()));
            foreach (KeyValuePair<object, object> kv in new List<KeyValuePair<object, object>>(map))
                if (kv.Value is ISerializationCallbackReceiver r) Engine.Guard(r.OnAfterDeserialize);

            Transform t = root.m_Transform, st = src.m_Transform;
            t.m_LocalPosition = st.position;
            t.m_LocalRotation = st.rotation;
            t.m_LocalScale = st.m_LocalScale;
            if ((object)parent != null)
            {
                t.m_Parent = parent;
                parent.m_Children.Add(t);
                t.m_LocalPosition = st.m_LocalPosition;
                t.m_LocalRotation = st.m_LocalRotation;
            }
            if (setPose) { t.position = pos; t.rotation = rot; }

            if (root.activeInHierarchy && Engine.CanWake(root)) Engine.Activate(root);
            return (Object)map[original];
        }

        static GameObject CloneTree(GameObject src, SceneRec scene, Dictionary<object, object> map)
        {
            GameObject go = new GameObject(src.m_Name, scene);
            go.m_Tag = src.m_Tag;
            go.m_ActiveSelf = src.m_ActiveSelf;
            map[src] = go;
            Transform st = src.m_Transform;
            if (st is RectTransform srt)
            {
                RectTransform rt = (RectTransform)go.AddComponent(typeof(RectTransform));
                rt.m_SizeDelta = srt.m_SizeDelta;
                rt.m_Pivot = srt.m_Pivot;
            }
            Transform t = go.m_Transform;
            t.m_LocalPosition = st.m_LocalPosition;
            t.m_LocalRotation = st.m_LocalRotation;
            t.m_LocalScale = st.m_LocalScale;
            map[st] = t;
            foreach (Component c in src.m_Components)
            {
                if (c is Transform || c.m_Destroyed) continue;
                Component n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.m_GameObject = go;
                if (n is Behaviour nb) nb.m_Enabled = ((Behaviour)c).m_Enabled;
                go.m_Components.Add(n);
                map[c] = n;
            }
            foreach (Transform child in st.m_Children)
            {
                GameObject cc = CloneTree(child.m_GameObject, scene, map);
                cc.m_Transform.m_Parent = t;
                t.m_Children.Add(cc.m_Transform);
            }
            return go;
        }

        // The fields Unity serializes on a script: public or [SerializeField], not static/readonly/[NonSerialized],
        // of a type Unity keeps (engine bookkeeping of Object/Component/Behaviour/MonoBehaviour excluded).
        static FieldInfo[] Serialized(Type type)
        {
            if (s_Serialized.TryGetValue(type, out FieldInfo[] fs)) return fs;
            List<FieldInfo> list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && Kept(f.FieldType))
                        list.Add(f);
            fs = list.ToArray();
            s_Serialized[type] = fs;
            return fs;
        }

        static bool Kept(Type t)
        {
            // Delegates count as kept here, so a delegate field is copied to the clone with its
            // target remapped. Unity's serializer does not store delegate fields, so there the
            // clone keeps what its constructor set.
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Delegate).IsAssignableFrom(t)) return true;
            if (typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && Kept(t.GetElementType());
            // A list of lists or an array of arrays passes this check here and is copied. Unity's
            // serializer does not store such nested collections.
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Kept(t.GetGenericArguments()[0]);
            if (t.IsInterface || t == typeof(object)) return false;
            return t.Assembly == s_Engine || IsSerializable(t);
        }

        static bool IsSerializable(Type t) => t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly;

        static FieldInfo[] AllFields(Type type)
        {
            if (s_AllFields.TryGetValue(type, out FieldInfo[] fs)) return fs;
            List<FieldInfo> list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
                list.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly));
            fs = list.ToArray();
            s_AllFields[type] = fs;
            return fs;
        }

        static void CopyFields(object from, object to, Dictionary<object, object> map, FieldInfo[] fields)
        {
            foreach (FieldInfo f in fields) f.SetValue(to, Copy(f.GetValue(from), map));
        }

        static object Copy(object v, Dictionary<object, object> map)
        {
            // A null field stays null here, while Unity gives a null field of a [Serializable]
            // class type a new instance when it deserializes the clone.
            if (v == null) return null;
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || v is Type) return v;
            if (v is Object o) return map.TryGetValue(o, out object m) ? m : o;
            if (v is Delegate d) return CopyDelegate(d, map);
            if (t.IsValueType)
            {
                if (!s_Plain.TryGetValue(t, out bool plain))
                    s_Plain[t] = plain = Array.TrueForAll(AllFields(t), f => f.FieldType.IsPrimitive || f.FieldType.IsEnum);
                if (plain) return v;
                object box = RuntimeHelpers.GetUninitializedObject(t);
                CopyFields(v, box, map, AllFields(t));
                return box;
            }
            // Unity serializes plain classes by value, so two fields pointing at one object become
            // two separate objects on its clone. Here the map makes both fields share one clone.
            if (map.TryGetValue(v, out object done)) return done;
            if (v is Array a)
            {
                Array na = Array.CreateInstance(t.GetElementType(), a.Length);
                map[v] = na;
                for (int i = 0; i < a.Length; i++) na.SetValue(Copy(a.GetValue(i), map), i);
                return na;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList nl = (IList)Activator.CreateInstance(t);
                map[v] = nl;
                foreach (object e in (IList)v) nl.Add(Copy(e, map));
                return nl;
            }
            if (IsSerializable(t))
            {
                object n = RuntimeHelpers.GetUninitializedObject(t);
                map[v] = n;
                // Every instance field of the class is copied here, private ones included. Unity
                // copies only the public and [SerializeField] fields of a nested [Serializable]
                // class.
                CopyFields(v, n, map, AllFields(t));
                return n;
            }
            return v;
        }

        // A listener bound to an object of the cloned hierarchy is bound to its clone (as a persistent listener).
        static Delegate CopyDelegate(Delegate d, Dictionary<object, object> map)
        {
            Delegate[] parts = d.GetInvocationList();
            if (parts.Length > 1)
            {
                Delegate r = null;
                foreach (Delegate p in parts) r = Delegate.Combine(r, CopyDelegate(p, map));
                return r;
            }
            if (d.Target is Object o && map.TryGetValue(o, out object m)) return Delegate.CreateDelegate(d.GetType(), m, d.Method);
            return d;
        }
    }
}
