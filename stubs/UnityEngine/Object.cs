// Stand-in for the Unity engine (UnityEngine.Object): Unity's null rules, Instantiate (deep clone), Destroy, DontDestroyOnLoad.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool m_Destroyed;
        string m_Name = "";

        public virtual string name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        static bool IsNull(Object o)
        {
            return (object)o == null || o.m_Destroyed;
        }

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        // Identity, so collections find destroyed objects too; a destroyed object also equals null.
        public override bool Equals(object other)
        {
            return ReferenceEquals(this, other) || (other == null && m_Destroyed);
        }

        public override int GetHashCode()
        {
            return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Cloner.Instantiate(original);
        }

        public static Object Instantiate(Object original)
        {
            return Cloner.Instantiate(original);
        }

        public static void Destroy(Object obj)
        {
            World.Destroy(obj, false);
        }

        public static void DestroyImmediate(Object obj)
        {
            World.Destroy(obj, true);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject;
            if ((object)go == null && target is Component) go = ((Component)target).gameObject;
            if (go == null) return;
            go.transform.root.gameObject.m_DontDestroy = true;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (GameObject go in World.AllInScene())
            {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.m_Components)
                    if (c is T && !c.m_Destroyed) return (T)(object)c;
            }
            return null;
        }
    }

    // A data asset (no GameObject); prefab JSON fills its fields as a nested object.
    public class ScriptableObject : Object
    {
    }

    // Deep clone used by Instantiate: serialized fields copied, references inside the clone remapped.
    internal static class Cloner
    {
        public static Object Instantiate(Object original, bool keepName = false)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcGo = original as GameObject;
            if ((object)srcGo == null && original is Component) srcGo = ((Component)original).gameObject;
            if ((object)srcGo == null)
            {
                Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
                CopyFields(original, copy, original.GetType(), new Dictionary<Object, Object>());
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            var pairs = new List<KeyValuePair<Component, Component>>();
            GameObject root = CloneTree(srcGo, null, map, pairs);
            if (!keepName) root.name = srcGo.name + "(Clone)";
            foreach (var p in pairs)
            {
                CopyFields(p.Key, p.Value, p.Key.GetType(), map);
                if (p.Key is Behaviour) ((Behaviour)p.Value).m_Enabled = ((Behaviour)p.Key).m_Enabled;
            }
            World.AddToScene(root);
            World.Activate(root);
            return map[original];
        }

        static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            GameObject go = new GameObject(src.name, src.transform is RectTransform, false);
            go.m_ActiveSelf = src.m_ActiveSelf;
            go.layer = src.layer;
            go.tag = src.tag;
            Transform t = go.transform;
            t.CopyLocalFrom(src.transform);
            if (parent != null) t.AttachTo(parent);
            map[src] = go;
            map[src.transform] = t;
            foreach (Component c in src.m_Components)
            {
                if (c is Transform || c.m_Destroyed) continue;
                Component nc = (Component)Activator.CreateInstance(c.GetType(), true);
                go.Attach(nc);
                map[c] = nc;
                pairs.Add(new KeyValuePair<Component, Component>(c, nc));
            }
            foreach (Transform child in src.transform.m_Children)
                CloneTree(child.gameObject, t, map, pairs);
            return go;
        }

        internal static bool IsSerializedField(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsLiteral) return false;
            if (f.IsDefined(typeof(NonSerializedAttribute), false)) return false;
            if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) return false;
            return IsSerializableType(f.FieldType);
        }

        static bool IsSerializableType(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal)) return true;
            if (typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializableType(t.GetGenericArguments()[0]);
            if (typeof(Events.UnityEventBase).IsAssignableFrom(t)) return !t.IsAbstract;
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract || t.IsGenericTypeDefinition) return false;
            if (t.Namespace == "UnityEngine" && t.IsValueType) return true;
            return t.IsDefined(typeof(SerializableAttribute), false) && !t.IsGenericType;
        }

        internal static IEnumerable<FieldInfo> AllFields(Type t)
        {
            for (Type k = t; k != null && k != typeof(object); k = k.BaseType)
                foreach (FieldInfo f in k.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    yield return f;
        }

        static void CopyFields(object src, object dst, Type t, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in AllFields(t))
            {
                if (!IsSerializedField(f)) continue;
                f.SetValue(dst, CopyValue(f.GetValue(src), f.FieldType, map));
            }
        }

        static object CopyValue(object v, Type declared, Dictionary<Object, Object> map)
        {
            if (v == null) return null;
            Type t = v.GetType();
            Object uo = v as Object;
            if ((object)uo != null)
            {
                Object mapped;
                return map.TryGetValue(uo, out mapped) ? mapped : uo;
            }
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal)) return v;
            if (t.IsArray)
            {
                Array a = (Array)v;
                Array n = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) n.SetValue(CopyValue(a.GetValue(i), t.GetElementType(), map), i);
                return n;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList l = (IList)v;
                IList n = (IList)Activator.CreateInstance(t);
                foreach (object e in l) n.Add(CopyValue(e, t.GetGenericArguments()[0], map));
                return n;
            }
            if (t.IsValueType && t.Namespace == "UnityEngine") return v;
            object copy = Activator.CreateInstance(t, true);
            CopyFields(v, copy, t, map);
            return copy;
        }
    }
}
