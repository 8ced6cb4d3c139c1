// Stand-in for the Unity engine: Instantiate, a deep copy of a GameObject tree with its components,
// copying what Unity serializes and pointing references inside the copy at the copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    // Implemented by engine values that hold references and must be remapped when copied (UnityEvents).
    public interface ISerializedCopy
    {
        object CopyWith(Func<Object, Object> remap);
    }

    internal static class Clone
    {
        internal static Object Copy(Object original, Transform parent, bool worldStays, Vector3? position, Quaternion? rotation)
        {
            // Objects that are neither GameObjects nor components get a shallow field copy in this
            // stub, so reference fields stay shared with the original, whereas Unity makes the
            // copy through its serializer.
            if (!Object.Alive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null)
            {
                var copy = (Object)MemberwiseCopy(original);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            GameObject clone = CopyTree(srcGo, map);
            clone.name = srcGo.name + "(Clone)";
            Func<Object, Object> remap = o => o != null && map.TryGetValue(o, out var m) ? m : o;
            foreach (var pair in map.ToList())
                if (pair.Key is Component src && !(src is Transform)) CopyFields(src, (Component)pair.Value, remap);

            Transform t = clone.transform;
            t.m_parent = null;
            Engine.AddRoot(clone);
            if (parent != null) t.SetParent(parent, worldStays);
            if (position.HasValue) t.position = position.Value;
            if (rotation.HasValue) t.rotation = rotation.Value;
            if (clone.activeInHierarchy)
                foreach (var g in clone.Descendants(false).ToList())
                    foreach (var c in g.m_components.ToArray())
                        if (g.activeInHierarchy) Engine.Activate(c);
            return original is Component oc ? (Object)map[oc] : clone;
        }

        static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name, false, src.transform is RectTransform);
            Engine.RemoveRoot(go);
            go.tag = src.tag; go.layer = src.layer; go.m_activeSelf = src.m_activeSelf;
            map[src] = go;
            Transform st = src.transform, dt = go.transform;
            if (st is RectTransform sr)
            {
                var dr = (RectTransform)dt;
                dr.anchorMin = sr.anchorMin; dr.anchorMax = sr.anchorMax; dr.sizeDelta = sr.sizeDelta; dr.pivot = sr.pivot;
            }
            dt.m_localPosition = st.m_localPosition; dt.m_localRotation = st.m_localRotation; dt.m_localScale = st.m_localScale;
            map[st] = dt;
            foreach (var c in src.m_components)
            {
                if (c is Transform || c.m_destroyed) continue;
                Component nc = c.GetType().Assembly == typeof(Object).Assembly
                    ? (Component)MemberwiseCopy(c)
                    : (Component)Activator.CreateInstance(c.GetType(), true);
                nc.m_destroyed = false;
                if (nc is Behaviour nb) nb.m_enabled = ((Behaviour)c).m_enabled;
                if (nc is MonoBehaviour m) { m.m_awoken = false; m.m_started = false; m.m_onEnabled = false; }
                go.AddExisting(nc);
                map[c] = nc;
            }
            foreach (var ch in st.m_children)
            {
                if (ch.m_gameObject.m_destroyed) continue;
                GameObject cc = CopyTree(ch.m_gameObject, map);
                cc.transform.m_parent = dt;
                dt.m_children.Add(cc.transform);
            }
            return go;
        }

        static readonly MethodInfo s_memberwise = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
        internal static object MemberwiseCopy(object o) { return s_memberwise.Invoke(o, null); }

        static void CopyFields(Component src, Component dst, Func<Object, Object> remap)
        {
            bool engine = src.GetType().Assembly == typeof(Object).Assembly;
            for (Type t = src.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly && !engine) continue;
                    if (!engine && !Serialized(f)) continue;
                    f.SetValue(dst, CopyValue(f.GetValue(src), f.FieldType, remap, engine));
                }
            }
        }

        static bool Serialized(FieldInfo f)
        {
            if (f.IsNotSerialized || f.IsStatic) return false;
            if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) return false;
            return SerializableType(f.FieldType);
        }
        static bool SerializableType(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
            if (typeof(Object).IsAssignableFrom(t) || typeof(ISerializedCopy).IsAssignableFrom(t)) return true;
            // Arrays and Lists whose elements are themselves arrays or Lists count as serialized
            // in this stub, unlike Unity, which does not serialize nested collections.
            if (t.IsArray) return t.GetArrayRank() == 1 && SerializableType(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return SerializableType(t.GetGenericArguments()[0]);
            if (t.IsValueType && t.Assembly == typeof(Object).Assembly) return true;
            return t.IsSerializable && !t.IsGenericType && !typeof(Delegate).IsAssignableFrom(t) && t.Assembly != typeof(object).Assembly;
        }

        static object CopyValue(object v, Type type, Func<Object, Object> remap, bool engine)
        {
            // A null field holding a [Serializable] plain class stays null in this stub, whereas
            // Unity's serializer does not keep null for such fields and gives the copy an empty
            // instance.
            if (v == null) return null;
            if (v is Object uo) return remap(uo);
            if (v is ISerializedCopy sc) return sc.CopyWith(remap);
            if (v is string || v.GetType().IsPrimitive || v.GetType().IsEnum || v is Delegate) return v;
            if (v is Array arr)
            {
                var na = Array.CreateInstance(arr.GetType().GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++) na.SetValue(CopyValue(arr.GetValue(i), null, remap, engine), i);
                return na;
            }
            Type vt = v.GetType();
            if (vt.IsGenericType && vt.GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(vt);
                foreach (var x in (IList)v) nl.Add(CopyValue(x, null, remap, engine));
                return nl;
            }
            if (vt.IsValueType || engine) return v;
            if (vt.IsSerializable && vt.Assembly != typeof(object).Assembly)
            {
                object copy = MemberwiseCopy(v);
                // Private fields without SerializeField in a nested serializable class keep the
                // original's values through the memberwise copy, whereas Unity gives fields it
                // does not serialize their defaults in the copy.
                foreach (var f in vt.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (!f.IsNotSerialized) f.SetValue(copy, CopyValue(f.GetValue(v), f.FieldType, remap, engine));
                return copy;
            }
            return v;
        }
    }
}
