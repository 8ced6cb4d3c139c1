// Stand-in for the Unity engine: reads the plain text views that take the place of Unity's scene and prefab files.
//
// A view lists objects, one per line at column 0, by path from a root ("Canvas/Login/Button"); a trailing "-" marks
// an inactive object, "tag=T" and "layer=N" set those. Under an object, lines indented by two spaces name its
// components by type ("Text", "UnityEngine.UI.Text", "LoginAccountUI"; a trailing "-" adds it disabled), and lines
// indented by four spaces set a component's Inspector values: "member = value". Values are text, numbers, true/false,
// enum names, comma-separated vectors and colours, a name for an asset (a blank placeholder of the member's type),
// "@path" for an object of the view or "@path:Type" for one of its components, and for lists several values
// separated by " | ". "member += @path:Type.Method [argument]" adds an Inspector listener to a UnityEvent.
// Lines starting with "#" are comments. In an asset bundle each root object is a prefab; in a scene, a root object.
// A scene's view may be a folder of files, read in name order as one view.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    public static class View
    {
        // Builds the objects of a view. As prefabs (asset) they stay outside the scene; else they join it and wake up.
        public static List<GameObject> Load(string file, bool asset)
        {
            return Build(File.ReadAllLines(file), asset, Path.GetFileName(file));
        }

        public static List<GameObject> Build(string[] lines, bool asset, string source)
        {
            var roots = new List<GameObject>();
            var objects = new Dictionary<string, GameObject>();
            var later = new List<Action>();
            GameObject current = null;
            Component component = null;
            for (int i = 0; i < lines.Length; i++)
            {
                string raw = lines[i].TrimEnd('\r');
                string line = raw.Trim();
                if (line.Length == 0 || line.StartsWith("#")) continue;
                int indent = raw.Length - raw.TrimStart(' ').Length;
                string where = source + ":" + (i + 1);
                try
                {
                    if (indent == 0)
                    {
                        string[] parts = line.Split(' ');
                        int n = parts.Length;   // the flags come last; names may hold spaces ("Scroll View")
                        while (n > 1 && (parts[n - 1] == "-" || parts[n - 1].StartsWith("tag=") || parts[n - 1].StartsWith("layer="))) n--;
                        current = GetOrCreate(string.Join(" ", parts, 0, n), objects, roots, asset);
                        component = null;
                        foreach (string flag in parts.Skip(n))
                        {
                            if (flag == "-") current.m_activeSelf = false;
                            else if (flag.StartsWith("tag=")) current.tag = flag.Substring(4);
                            else if (flag.StartsWith("layer=")) current.layer = int.Parse(flag.Substring(6));
                        }
                    }
                    else if (indent == 2)
                    {
                        string[] parts = line.Split(' ');
                        Type type = FindType(parts[0]);
                        if (type == null) throw new Exception("no component type " + parts[0]);
                        if (typeof(RectTransform).IsAssignableFrom(type) || typeof(UnityEngine.EventSystems.UIBehaviour).IsAssignableFrom(type)) current.MakeRect();
                        component = typeof(Transform).IsAssignableFrom(type) ? current.transform : AddQuiet(current, type);
                        if (parts.Length > 1 && parts[1] == "-" && component is Behaviour b) b.m_enabled = false;
                    }
                    else
                    {
                        Component target = component;
                        bool add = line.Contains("+=");
                        int eq = add ? line.IndexOf("+=") : line.IndexOf('=');
                        string member = line.Substring(0, eq).Trim();
                        string value = line.Substring(eq + (add ? 2 : 1)).Trim();
                        if (add) later.Add(() => AddListener(target, member, value, objects, where));
                        else if (value.Contains("@")) later.Add(() => SetMember(target, member, value, objects, where));
                        else SetMember(target, member, value, objects, where);
                    }
                }
                catch (Exception e) { throw new FormatException(where + ": " + e.Message, e); }
            }
            foreach (var a in later) a();
            if (!asset)
                foreach (var r in roots)
                    if (r.activeInHierarchy)
                        foreach (var g in r.Descendants(false).ToList())
                            foreach (var c in g.m_components.ToArray())
                                if (g.activeInHierarchy) Engine.Activate(c);
            return roots;
        }

        static Component AddQuiet(GameObject go, Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            // As Unity's serialized objects: a script's serialized string fields are "", not null,
            for (Type t = type; c is MonoBehaviour && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.GetCustomAttribute<SerializeField>() != null) && f.GetValue(c) == null)
                    {
                        if (f.FieldType == typeof(string)) f.SetValue(c, "");
                        // and its serialized lists start empty
                        else if (f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(c, Activator.CreateInstance(f.FieldType));
                    }
            go.AddExisting(c);
            return c;
        }

        static GameObject GetOrCreate(string path, Dictionary<string, GameObject> objects, List<GameObject> roots, bool asset)
        {
            if (objects.TryGetValue(path, out var go)) return go;
            int slash = path.LastIndexOf('/');
            GameObject parent = slash < 0 ? null : GetOrCreate(path.Substring(0, slash), objects, roots, asset);
            go = new GameObject(path.Substring(slash + 1), asset && parent == null, false);
            if (parent != null)
            {
                Engine.RemoveRoot(go);
                go.transform.m_parent = parent.transform;
                parent.transform.m_children.Add(go.transform);
            }
            else roots.Add(go);
            objects[path] = go;
            return go;
        }

        static readonly Dictionary<string, Type> s_types = new Dictionary<string, Type>();
        public static Type FindType(string name)
        {
            lock (s_types)
            {
                if (s_types.TryGetValue(name, out var t)) return t;
                foreach (var a in AppDomain.CurrentDomain.GetAssemblies().ToList())
                    foreach (var r in a.GetReferencedAssemblies())
                        try { Assembly.Load(r); } catch (Exception) { }
                foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
                {
                    Type[] types;
                    try { types = asm.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types.Where(x => x != null).ToArray(); }
                    t = types.FirstOrDefault(x => x.FullName == name) ?? types.FirstOrDefault(x => x.Name == name && typeof(Component).IsAssignableFrom(x));
                    if (t != null && asm.GetName().Name == "Assembly-CSharp") break;
                    if (t != null && !types.Any(x => x.Name == name && x.Assembly.GetName().Name == "Assembly-CSharp")) break;
                }
                s_types[name] = t;
                return t;
            }
        }

        static MemberInfo FindMember(Type type, string name)
        {
            for (Type t = type; t != null; t = t.BaseType)
            {
                const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                var p = t.GetProperty(name, all);
                if (p != null && p.CanWrite && t.Assembly == typeof(Object).Assembly) return p;
                var f = t.GetField(name, all);
                if (f != null) return f;
                if (p != null && p.CanWrite) return p;
            }
            throw new Exception("no member " + name + " on " + type.Name);
        }

        static void SetMember(Component target, string member, string value, Dictionary<string, GameObject> objects, string where)
        {
            MemberInfo m = FindMember(target.GetType(), member);
            Type type = m is FieldInfo f ? f.FieldType : ((PropertyInfo)m).PropertyType;
            object v = Parse(value, type, objects);
            if (m is FieldInfo fi) fi.SetValue(target, v); else ((PropertyInfo)m).SetValue(target, v);
        }

        static void AddListener(Component target, string member, string value, Dictionary<string, GameObject> objects, string where)
        {
            object ev = GetMemberValue(target, member);
            string[] parts = value.Split(new[] { ' ' }, 2);
            int dot = parts[0].LastIndexOf('.');
            var t = (Object)Parse(parts[0].Substring(0, dot), typeof(Object), objects);
            ((UnityEventBase)ev).AddPersistentListener(t, parts[0].Substring(dot + 1), parts.Length > 1 ? parts[1] : null);
        }
        static object GetMemberValue(object target, string path)
        {
            object o = target;
            foreach (string name in path.Split('.'))
            {
                MemberInfo m = FindMemberAny(o.GetType(), name);
                o = m is FieldInfo f ? f.GetValue(o) : ((PropertyInfo)m).GetValue(o);
            }
            return o;
        }
        static MemberInfo FindMemberAny(Type type, string name)
        {
            const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            for (Type t = type; t != null; t = t.BaseType)
            {
                MemberInfo m = (MemberInfo)t.GetProperty(name, all | BindingFlags.DeclaredOnly) ?? t.GetField(name, all | BindingFlags.DeclaredOnly);
                if (m != null) return m;
            }
            throw new Exception("no member " + name + " on " + type.Name);
        }

        public static object Parse(string text, Type type, Dictionary<string, GameObject> objects)
        {
            if (type == typeof(string)) return text.Replace("\\n", "\n");
            if (type.IsArray || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)))
            {
                Type el = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                var items = text.Length == 0 ? new string[0] : text.Split(new[] { " | " }, StringSplitOptions.None);
                IList list = type.IsArray ? (IList)Array.CreateInstance(el, items.Length) : (IList)Activator.CreateInstance(type);
                for (int i = 0; i < items.Length; i++)
                {
                    object v = Parse(items[i].Trim(), el, objects);
                    if (type.IsArray) list[i] = v; else list.Add(v);
                }
                return list;
            }
            if (text.StartsWith("@"))
            {
                string r = text.Substring(1);
                int colon = r.IndexOf(':');
                string path = colon < 0 ? r : r.Substring(0, colon);
                if (!objects.TryGetValue(path, out var go)) throw new Exception("no object " + path);
                if (colon < 0)
                {
                    if (typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
                    return go;
                }
                Type ct = FindType(r.Substring(colon + 1));
                return go.GetComponent(ct);
            }
            if (type == typeof(bool)) return text == "true" || text == "1" || text == "True";
            if (type.IsEnum) return Enum.Parse(type, text.Replace('|', ','), true);
            if (type.IsPrimitive) return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
            float[] n = null;
            if (type.IsValueType && type.Assembly == typeof(Object).Assembly)
                n = text.Split(',').Select(x => float.Parse(x.Trim(), CultureInfo.InvariantCulture)).ToArray();
            if (type == typeof(Vector2)) return new Vector2(n[0], n[1]);
            if (type == typeof(Vector3)) return new Vector3(n[0], n[1], n.Length > 2 ? n[2] : 0);
            if (type == typeof(Vector4)) return new Vector4(n[0], n[1], n[2], n[3]);
            if (type == typeof(Quaternion)) return Quaternion.Euler(n[0], n[1], n[2]);
            if (type == typeof(Color)) return new Color(n[0], n[1], n[2], n.Length > 3 ? n[3] : 1);
            if (type == typeof(Color32)) return (Color32)new Color(n[0] / 255f, n[1] / 255f, n[2] / 255f, n.Length > 3 ? n[3] / 255f : 1);
            if (type == typeof(Rect)) return new Rect(n[0], n[1], n[2], n[3]);
            if (type == typeof(LayerMask)) return (LayerMask)(int)n[0];
            if (typeof(Object).IsAssignableFrom(type) && !typeof(Component).IsAssignableFrom(type) && type != typeof(GameObject))
            {
                // A named asset becomes a new blank instance of the member's type (a Texture2D
                // when the member is a Texture) that carries only the name. So two members that
                // name the same asset get two separate objects, whereas Unity makes both refer to
                // the one asset loaded from the project.
                var asset = (Object)Activator.CreateInstance(type == typeof(Texture) ? typeof(Texture2D) : type, true);
                asset.name = text;
                return asset;
            }
            var ctor = type.GetConstructor(new[] { typeof(string) });
            if (ctor != null) return ctor.Invoke(new object[] { text });
            throw new Exception("cannot read '" + text + "' as " + type.Name);
        }
    }
}
