// Stand-in for Unity's Instantiate: a deep copy of a GameObject tree with its serialized fields, references into the tree remapped.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    static class Cloner
    {
        sealed class ByReference : IEqualityComparer<object>
        {
            public new bool Equals(object a, object b) { return ReferenceEquals(a, b); }
            public int GetHashCode(object o) { return RuntimeHelpers.GetHashCode(o); }
        }

        static readonly Dictionary<Type, List<FieldInfo>> fieldCache = new Dictionary<Type, List<FieldInfo>>();

        internal static Object Instantiate(Object original)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            Component comp = original as Component;
            GameObject src = comp != null ? comp.gameObject : original as GameObject;
            if (src == null)
            {
                Object o = original.ShallowCopy();
                o.name = original.name + "(Clone)";
                return o;
            }
            Dictionary<object, object> map = new Dictionary<object, object>(new ByReference());
            List<Component> pairs = new List<Component>();
            GameObject copy = null;
            StandIn.BeginDefer();
            try
            {
                copy = CopyTree(src, null, map, pairs);
                copy.name = src.name + "(Clone)";
                for (int i = 0; i < pairs.Count; i += 2)
                    foreach (FieldInfo f in Fields(pairs[i].GetType()))
                        f.SetValue(pairs[i + 1], CopyValue(f.GetValue(pairs[i]), map));
            }
            finally { StandIn.EndDefer(copy); }
            return comp != null ? (Object)map[comp] : copy;
        }

        static GameObject CopyTree(GameObject src, Transform parent, Dictionary<object, object> map, List<Component> pairs)
        {
            GameObject d = new GameObject(src.name);
            d.m_Active = src.m_Active;
            d.tag = src.tag;
            map[src] = d;
            if (parent != null) d.transform.SetParent(parent, false);
            foreach (Component c in src.components)
            {
                Component n = c is Transform ? d.transform : (Component)Activator.CreateInstance(c.GetType(), true);
                if (!(c is Transform)) d.Attach(n);
                if (c is Behaviour) ((Behaviour)n).m_Enabled = ((Behaviour)c).m_Enabled;
                map[c] = n;
                pairs.Add(c);
                pairs.Add(n);
            }
            foreach (Transform ch in src.transform.children) CopyTree(ch.go, d.transform, map, pairs);
            return d;
        }

        static List<FieldInfo> Fields(Type type)
        {
            List<FieldInfo> l;
            if (fieldCache.TryGetValue(type, out l)) return l;
            l = new List<FieldInfo>();
            for (Type t = type; t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                bool builtin = t.Assembly == typeof(Object).Assembly && !typeof(Transform).IsAssignableFrom(t);
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && !f.IsNotSerialized && Copyable(f.FieldType)
                        && (f.IsPublic || builtin))
                        l.Add(f);
            }
            fieldCache[type] = l;
            return l;
        }

        static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }
        static bool IsEvent(Type t)
        {
            for (; t != null; t = t.BaseType)
                if (t.Namespace == "UnityEngine.Events" && t.Name.StartsWith("UnityEvent")) return true;
            return false;
        }

        static bool Copyable(Type t)
        {
            if (t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || IsEvent(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && Copyable(t.GetElementType());
            if (IsList(t)) return Copyable(t.GetGenericArguments()[0]);
            return false;
        }

        static object CopyValue(object v, Dictionary<object, object> map)
        {
            if (v == null) return null;
            object m;
            if (v is Object) return map.TryGetValue(v, out m) ? m : v;
            Type t = v.GetType();
            if (t.IsValueType || t == typeof(string)) return v;
            if (IsEvent(t)) return Activator.CreateInstance(t, true);
            if (t.IsArray)
            {
                Array a = (Array)v;
                Array r = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) r.SetValue(CopyValue(a.GetValue(i), map), i);
                return r;
            }
            if (IsList(t))
            {
                IList r = (IList)Activator.CreateInstance(t);
                foreach (object x in (IList)v) r.Add(CopyValue(x, map));
                return r;
            }
            return v;
        }
    }
}
