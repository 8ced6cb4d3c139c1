// Stand-in for the Unity engine: WWW and WWWForm, Resources, AssetBundle, PlayerPrefs and TextAsset.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;

namespace UnityEngine
{
    // A download: file:// (or a plain path) is read from disk at once, http:// and https:// go through System.Net on a worker thread.
    public class WWW : CustomYieldInstruction, IDisposable
    {
        readonly string m_url;
        volatile bool m_done;
        volatile float m_progress;
        volatile int m_downloaded;
        string m_error;
        byte[] m_bytes = new byte[0];
        Dictionary<string, string> m_headers = new Dictionary<string, string>();
        HttpWebRequest m_request;
        AssetBundle m_bundle;
        bool m_bundleRead;

        public WWW(string url) : this(url, null, null, null) { }
        public WWW(string url, WWWForm form) : this(url, form.data, form.headers, "POST") { }

        WWW(string url, byte[] postData, Dictionary<string, string> headers, string method)
        {
            m_url = url;
            if (IsHttp(url))
            {
                Engine.RunInBackground(() => Http(method ?? "GET", postData, headers));
            }
            else ReadFile();
        }

        public string url { get { return m_url; } }
        public bool isDone { get { return m_done; } }
        public float progress { get { return m_done ? 1f : m_progress; } }
        public int bytesDownloaded { get { return m_downloaded; } }
        public override bool keepWaiting { get { return !m_done; } }
        public string error { get { return m_done ? m_error : null; } }
        public byte[] bytes { get { return m_done ? m_bytes : new byte[0]; } }
        public string text { get { return m_done ? Text(m_bytes) : ""; } }
        public Dictionary<string, string> responseHeaders { get { return m_done ? new Dictionary<string, string>(m_headers) : new Dictionary<string, string>(); } }

        // A new texture each time, as Unity gives.
        public Texture2D texture
        {
            get
            {
                var t = new Texture2D(2, 2);
                if (m_done) t.LoadImage(m_bytes);
                return t;
            }
        }
        public void LoadImageIntoTexture(Texture2D tex) { if (m_done) tex.LoadImage(m_bytes); }
        // Sound is not decoded: a clip named after the file, ten seconds long, as the video stand-in gives.
        public AudioClip GetAudioClip(bool threeD)
        {
            if (!m_done || m_error != null) return null;
            return AudioClip.Create(System.IO.Path.GetFileNameWithoutExtension(url), 441000, 2, 44100, false);
        }

        // The bundle read from the downloaded view; the same object on every call.
        public AssetBundle assetBundle
        {
            get
            {
                if (!m_done || m_bundleRead) return m_bundle;
                m_bundleRead = true;
                if (m_error == null) m_bundle = AssetBundle.FromText(Text(m_bytes), BundleName(m_url));
                return m_bundle;
            }
        }

        public void Dispose()
        {
            var r = m_request;
            if (r != null && !m_done) { try { r.Abort(); } catch (Exception) { } }
        }

        public static string EscapeURL(string s, Encoding e) { return Escape(s, e); }

        internal static string Text(byte[] b)
        {
            if (b == null) return "";
            int skip = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
            return Encoding.UTF8.GetString(b, skip, b.Length - skip);
        }

        // Unity's URL encoding: space as '+', the forbidden characters and all non-ASCII bytes as %xx.
        internal static string Escape(string s, Encoding e)
        {
            const string forbidden = "@&;:<>=?\"'/\\!#%+$,{}|^[]`";
            var sb = new StringBuilder();
            foreach (byte b in (e ?? Encoding.UTF8).GetBytes(s ?? ""))
            {
                if (b == ' ') sb.Append('+');
                else if (b < 32 || b > 126 || forbidden.IndexOf((char)b) >= 0) sb.Append('%').Append(b.ToString("x2"));
                else sb.Append((char)b);
            }
            return sb.ToString();
        }

        static bool IsHttp(string url)
        {
            return url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase);
        }

        static string BundleName(string url)
        {
            string u = url.Split('?')[0].Replace('\\', '/');
            return u.Substring(u.LastIndexOf('/') + 1);
        }

        // "file:///a/b", "file://\a\b", "file:///C:/a" or a plain path, to a path on this machine.
        internal static string FilePath(string url)
        {
            string p = url.StartsWith("file://", StringComparison.OrdinalIgnoreCase) ? url.Substring(7) : url;
            if (Path.DirectorySeparatorChar == '/') p = p.Replace('\\', '/');
            string trimmed = p.TrimStart('/', '\\');
            bool drive = trimmed.Length > 1 && trimmed[1] == ':';
            if (drive && Path.DirectorySeparatorChar == '\\') return trimmed;
            return trimmed.Length < p.Length ? p[0] + trimmed : p;
        }

        void ReadFile()
        {
            string path = FilePath(m_url);
            try { m_bytes = File.ReadAllBytes(path); m_downloaded = m_bytes.Length; }
            catch (Exception e) when (e is FileNotFoundException || e is DirectoryNotFoundException) { m_error = "Couldn't open file " + path; }
            catch (Exception e) { m_error = e.Message; }
            m_progress = 1f;
            m_done = true;
        }

        void Http(string method, byte[] body, Dictionary<string, string> headers)
        {
            try
            {
                var req = (HttpWebRequest)WebRequest.Create(m_url);
                m_request = req;
                req.Method = method;
                if (req.Address.IsLoopback) req.Proxy = null;
                req.ServicePoint.Expect100Continue = false;
                if (headers != null)
                    foreach (var h in headers)
                    {
                        if (string.Equals(h.Key, "Content-Type", StringComparison.OrdinalIgnoreCase)) req.ContentType = h.Value;
                        else if (string.Equals(h.Key, "User-Agent", StringComparison.OrdinalIgnoreCase)) req.UserAgent = h.Value;
                        else req.Headers[h.Key] = h.Value;
                    }
                if (body != null)
                {
                    req.ContentLength = body.Length;
                    using (Stream s = req.GetRequestStream()) s.Write(body, 0, body.Length);
                }
                using (var resp = (HttpWebResponse)req.GetResponse()) Read(resp);
            }
            catch (WebException e)
            {
                if (e.Response is HttpWebResponse r)
                {
                    m_error = (int)r.StatusCode + " " + r.StatusDescription;
                    using (r) { try { Read(r); } catch (Exception) { } }
                }
                else if (e.Status == WebExceptionStatus.ConnectFailure) m_error = "Cannot connect to destination host";
                else if (e.Status == WebExceptionStatus.NameResolutionFailure) m_error = "Cannot resolve destination host";
                else if (e.Status == WebExceptionStatus.Timeout) m_error = "Request timeout";
                else if (e.Status == WebExceptionStatus.RequestCanceled) m_error = "Request aborted";
                else m_error = e.Message;
            }
            catch (Exception e) { m_error = e.Message; }
            finally
            {
                m_progress = 1f;
                m_done = true;
            }
        }

        void Read(HttpWebResponse resp)
        {
            var headers = new Dictionary<string, string>();
            headers["STATUS"] = "HTTP/" + resp.ProtocolVersion + " " + (int)resp.StatusCode + " " + resp.StatusDescription;
            foreach (string k in resp.Headers.AllKeys) headers[k.ToUpperInvariant()] = resp.Headers[k];
            m_headers = headers;
            long length = resp.ContentLength;
            var ms = new MemoryStream();
            using (Stream s = resp.GetResponseStream())
            {
                var buf = new byte[16384];
                int n;
                while ((n = s.Read(buf, 0, buf.Length)) > 0)
                {
                    ms.Write(buf, 0, n);
                    m_downloaded = (int)ms.Length;
                    if (length > 0) m_progress = Math.Min(0.99f, (float)ms.Length / length);
                }
            }
            m_bytes = ms.ToArray();
        }
    }

    // Form fields for a POST: url-encoded, or multipart/form-data once binary data was added.
    public class WWWForm
    {
        readonly List<string> m_names = new List<string>();
        readonly List<byte[]> m_values = new List<byte[]>();
        readonly List<string> m_files = new List<string>();
        readonly List<string> m_types = new List<string>();
        readonly string m_boundary;
        bool m_multipart;

        public WWWForm()
        {
            const string chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";
            var rnd = new System.Random();
            m_boundary = new string(Enumerable.Range(0, 40).Select(i => chars[rnd.Next(chars.Length)]).ToArray());
        }

        public void AddField(string fieldName, string value)
        {
            Add(fieldName, Encoding.UTF8.GetBytes(value), null, "text/plain; charset=\"utf-8\"");   // null throws, as in Unity
        }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString(CultureInfo.InvariantCulture)); }
        public void AddBinaryData(string fieldName, byte[] contents, string fileName = null, string mimeType = null)
        {
            m_multipart = true;
            Add(fieldName, contents ?? new byte[0], fileName ?? "file.dat", mimeType ?? "application/octet-stream");
        }
        void Add(string name, byte[] value, string file, string type)
        {
            m_names.Add(name); m_values.Add(value); m_files.Add(file); m_types.Add(type);
        }

        public Dictionary<string, string> headers
        {
            get
            {
                var h = new Dictionary<string, string>();
                h["Content-Type"] = m_multipart ? "multipart/form-data; boundary=\"" + m_boundary + "\"" : "application/x-www-form-urlencoded";
                return h;
            }
        }

        public byte[] data
        {
            get
            {
                var ms = new MemoryStream();
                Action<string> write = s => { byte[] b = Encoding.UTF8.GetBytes(s); ms.Write(b, 0, b.Length); };
                if (!m_multipart)
                {
                    for (int i = 0; i < m_names.Count; i++)
                    {
                        if (i > 0) write("&");
                        write(WWW.Escape(m_names[i], Encoding.UTF8) + "=" + WWW.Escape(Encoding.UTF8.GetString(m_values[i]), Encoding.UTF8));
                    }
                    return ms.ToArray();
                }
                for (int i = 0; i < m_names.Count; i++)
                {
                    write("--" + m_boundary + "\r\n");
                    write("Content-Type: " + m_types[i] + "\r\n");
                    write("Content-disposition: form-data; name=\"" + m_names[i] + "\"" + (m_files[i] != null ? "; filename=\"" + m_files[i] + "\"" : "") + "\r\n\r\n");
                    ms.Write(m_values[i], 0, m_values[i].Length);
                    write("\r\n");
                }
                write("--" + m_boundary + "--\r\n");
                return ms.ToArray();
            }
        }
    }

    public class TextAsset : Object
    {
        byte[] m_bytes = new byte[0];
        public TextAsset() { }
        public TextAsset(string text) { m_bytes = Encoding.UTF8.GetBytes(text ?? ""); }
        internal TextAsset(byte[] bytes, string name) { m_bytes = bytes; this.name = name; }
        public string text { get { return WWW.Text(m_bytes); } }
        public byte[] bytes { get { return m_bytes; } }
        public override string ToString() { return text; }
    }

    // An asset bundle is a text view of its prefabs (see View): each root object of the view is one prefab.
    // Its asset names are all given one folder: "assets/prefabs/<name lower-case>.prefab".
    public sealed class AssetBundle : Object
    {
        readonly List<GameObject> m_prefabs;
        readonly string[] m_names;

        AssetBundle(string name, List<GameObject> prefabs)
        {
            this.name = name;
            m_prefabs = prefabs;
            m_names = prefabs.Select(p => "assets/prefabs/" + p.name.ToLowerInvariant() + ".prefab").ToArray();
        }

        public static AssetBundle LoadFromFile(string path)
        {
            string file = WWW.FilePath(path);
            if (!File.Exists(file)) { Debug.LogError("Unable to open archive file: " + path); return null; }
            return FromText(WWW.Text(File.ReadAllBytes(file)), Path.GetFileName(file));
        }

        internal static AssetBundle FromText(string text, string name)
        {
            try { return new AssetBundle(name, View.Build(text.Split('\n'), true, name)); }
            catch (Exception e)
            {
                Debug.LogError("The AssetBundle '" + name + "' can't be loaded: " + e.Message);
                return null;
            }
        }

        public string[] GetAllAssetNames() { return (string[])m_names.Clone(); }

        public Object LoadAsset(string name) { return LoadAsset(name, typeof(Object)); }
        public T LoadAsset<T>(string name) where T : Object { return LoadAsset(name, typeof(T)) as T; }
        // By the full asset name or the prefab's name, in any case, with or without ".prefab".
        public Object LoadAsset(string name, Type type)
        {
            if (m_destroyed) { Debug.LogError("AssetBundle was unloaded: cannot load " + name); return null; }
            string q = (name ?? "").ToLowerInvariant();
            for (int i = 0; i < m_prefabs.Count; i++)
            {
                string plain = m_prefabs[i].name.ToLowerInvariant();
                if (q != m_names[i] && q != plain && q != plain + ".prefab") continue;
                GameObject go = m_prefabs[i];
                if (typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
                if (type.IsInstanceOfType(go)) return go;
            }
            return null;
        }

        // Unload(false) leaves the prefabs already loaded working (they are objects outside the scene); Unload(true) destroys them.
        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects) foreach (var p in m_prefabs) Engine.DestroyNow(p);
            m_destroyed = true;
        }
    }

    // Resources.Load reads every folder named "Resources" under Application.dataPath.
    public static class Resources
    {
        static string s_root;
        static List<string> s_folders = new List<string>();
        static readonly Dictionary<string, Object> s_cache = new Dictionary<string, Object>();
        static readonly string[] s_text = { ".txt", ".json", ".xml", ".bytes", ".csv", ".html", ".htm", ".yaml", ".fnt" };
        static readonly string[] s_image = { ".png", ".jpg", ".jpeg", ".bmp", ".tga", ".psd", ".gif", ".tif", ".tiff", ".exr" };
        static readonly string[] s_audio = { ".mp3", ".ogg", ".wav", ".aif", ".aiff" };

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
        public static Object Load(string path, Type systemTypeInstance)
        {
            Type type = systemTypeInstance ?? typeof(Object);
            foreach (string folder in Folders())
            {
                string file = Path.Combine(folder, path);
                string found;
                if ((type.IsAssignableFrom(typeof(GameObject)) || typeof(Component).IsAssignableFrom(type)) && (found = Find(file, "", ".prefab")) != null)
                {
                    var go = (GameObject)Cached(found, typeof(GameObject), () => Prefab(found, path));
                    if (go == null || !typeof(Component).IsAssignableFrom(type)) return go;
                    return go.GetComponent(type);
                }
                if (type.IsAssignableFrom(typeof(TextAsset)) && (found = Find(file, s_text)) != null)
                    return Cached(found, typeof(TextAsset), () => new TextAsset(File.ReadAllBytes(found), Path.GetFileName(path)));
                if ((type.IsAssignableFrom(typeof(Texture2D)) || type == typeof(Sprite)) && (found = Find(file, s_image)) != null)
                    return Cached(found, type == typeof(Sprite) ? typeof(Sprite) : typeof(Texture2D), () => Image(found, path, type == typeof(Sprite)));
                // Audio, material and render-texture files are only found, never read: the result
                // is a new blank object of that type named after the last path segment, unlike
                // Unity, which loads the asset's content.
                if (type.IsAssignableFrom(typeof(AudioClip)) && (found = Find(file, s_audio)) != null)
                    return Cached(found, typeof(AudioClip), () => Blank(typeof(AudioClip), path));
                if (type.IsAssignableFrom(typeof(Material)) && (found = Find(file, ".mat")) != null)
                    return Cached(found, typeof(Material), () => Blank(typeof(Material), path));
                if (type.IsAssignableFrom(typeof(RenderTexture)) && (found = Find(file, ".renderTexture")) != null)
                    return Cached(found, typeof(RenderTexture), () => Blank(typeof(RenderTexture), path));
            }
            return null;
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            // Nothing is unloaded and the operation is complete at once: every object already
            // loaded stays in the Resources cache, unlike Unity, which frees assets that are no
            // longer referenced.
            var op = new AsyncOperation();
            op.Complete();
            return op;
        }

        static List<string> Folders()
        {
            string root = Application.dataPath;
            if (root == s_root) return s_folders;
            s_root = root;
            s_cache.Clear();
            s_folders = new List<string>();
            try
            {
                if (Directory.Exists(root))
                    s_folders = Directory.GetDirectories(root, "Resources", SearchOption.AllDirectories).OrderBy(d => d, StringComparer.Ordinal).ToList();
            }
            catch (Exception e) { Debug.LogWarning("Resources: " + e.Message); }
            return s_folders;
        }

        static string Find(string file, params string[] extensions)
        {
            foreach (string ext in extensions)
                if (File.Exists(file + ext)) return file + ext;
            return null;
        }

        static Object Cached(string file, Type type, Func<Object> make)
        {
            string key = file + "|" + type.FullName;
            if (s_cache.TryGetValue(key, out var o) && o != null) return o;
            o = make();
            s_cache[key] = o;
            return o;
        }

        static string Last(string path) { return path.Substring(path.LastIndexOf('/') + 1); }

        static Object Prefab(string file, string path)
        {
            List<GameObject> roots = View.Load(file, true);
            return roots.FirstOrDefault(r => r.name == Last(path)) ?? roots.FirstOrDefault();
        }

        static Object Image(string file, string path, bool sprite)
        {
            var tex = new Texture2D(2, 2);
            tex.LoadImage(File.ReadAllBytes(file));
            tex.name = Last(path);
            if (!sprite) return tex;
            Sprite s = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
            s.name = Last(path);
            return s;
        }

        static Object Blank(Type type, string path)
        {
            var o = (Object)Activator.CreateInstance(type, true);
            o.name = Last(path);
            return o;
        }
    }

    // Kept in "playerprefs.txt" under Application.persistentDataPath: one "key<TAB>type<TAB>value" a line
    // (type i, f or s; backslash, tab and line breaks escaped). Written on every change.
    public static class PlayerPrefs
    {
        struct Entry { public char Type; public string Value; }
        static readonly object s_lock = new object();
        static string s_file;
        static DateTime s_stamp;
        static Dictionary<string, Entry> s_values = new Dictionary<string, Entry>();

        public static void SetInt(string key, int value) { Set(key, 'i', value.ToString(CultureInfo.InvariantCulture)); }
        public static void SetFloat(string key, float value) { Set(key, 'f', value.ToString("R", CultureInfo.InvariantCulture)); }
        public static void SetString(string key, string value) { Set(key, 's', value ?? ""); }

        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue)
        {
            return Get(key, 'i', out string v) && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out int r) ? r : defaultValue;
        }
        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        public static float GetFloat(string key, float defaultValue)
        {
            return Get(key, 'f', out string v) && float.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out float r) ? r : defaultValue;
        }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) { return Get(key, 's', out string v) ? v : defaultValue; }

        public static bool HasKey(string key) { lock (s_lock) return Values().ContainsKey(key ?? ""); }
        public static void DeleteKey(string key) { lock (s_lock) { if (Values().Remove(key ?? "")) Write(); } }
        public static void DeleteAll() { lock (s_lock) { Values().Clear(); Write(); } }
        public static void Save() { lock (s_lock) { Values(); Write(); } }

        static void Set(string key, char type, string value)
        {
            lock (s_lock)
            {
                Values()[key ?? ""] = new Entry { Type = type, Value = value };
                // The whole file is rewritten on every set, unlike Unity, which keeps changes in
                // memory until Save is called or the application quits.
                Write();
            }
        }
        // A value stored as another type gives the default, as in Unity.
        static bool Get(string key, char type, out string value)
        {
            lock (s_lock)
            {
                value = null;
                if (!Values().TryGetValue(key ?? "", out Entry e) || e.Type != type) return false;
                value = e.Value;
                return true;
            }
        }

        static string FilePath() { return Path.Combine(Application.persistentDataPath, "playerprefs.txt"); }

        // Read lazily, and again when persistentDataPath changes or the file changed on disk.
        static Dictionary<string, Entry> Values()
        {
            string file = FilePath();
            DateTime stamp = File.Exists(file) ? File.GetLastWriteTimeUtc(file) : DateTime.MinValue;
            if (file == s_file && stamp == s_stamp) return s_values;
            s_file = file;
            s_stamp = stamp;
            s_values = new Dictionary<string, Entry>();
            if (stamp == DateTime.MinValue) return s_values;
            foreach (string line in File.ReadAllLines(file, Encoding.UTF8))
            {
                string[] parts = line.Split('\t');
                if (parts.Length != 3 || parts[1].Length != 1) continue;
                s_values[Unescape(parts[0])] = new Entry { Type = parts[1][0], Value = Unescape(parts[2]) };
            }
            return s_values;
        }

        static void Write()
        {
            string file = FilePath();
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            var sb = new StringBuilder();
            foreach (var p in s_values) sb.Append(Escape(p.Key)).Append('\t').Append(p.Value.Type).Append('\t').Append(Escape(p.Value.Value)).Append('\n');
            File.WriteAllText(file, sb.ToString(), new UTF8Encoding(false));
            s_file = file;
            s_stamp = File.GetLastWriteTimeUtc(file);
        }

        static string Escape(string s)
        {
            return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
        }
        static string Unescape(string s)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] != '\\' || i + 1 == s.Length) { sb.Append(s[i]); continue; }
                char c = s[++i];
                sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
            }
            return sb.ToString();
        }
    }
}

// The project names this namespace in using directives but calls nothing from it; this keeps the namespace present.
namespace UnityEngine.Networking
{
    static class NamespaceMarker { }
}
