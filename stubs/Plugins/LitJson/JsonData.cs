// Stand-in for LitJson (namespace LitJson): JsonData, a JSON value (object, array, string, number, boolean) as LitJson keeps it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace LitJson
{
    public enum JsonType { None, Object, Array, String, Int, Long, Double, Boolean }

    public class JsonException : ApplicationException
    {
        public JsonException(string message) : base(message) { }
        public JsonException(string message, Exception inner) : base(message, inner) { }
    }

    /// <summary>
    /// Keeps an object's members as a list of pairs in insertion order and implements only
    /// IDictionary, whereas LitJson's JsonData also implements IJsonWrapper (with IList and
    /// IOrderedDictionary) and IEquatable&lt;JsonData&gt;, so a cast to any of those fails here.
    /// </summary>
    public class JsonData : IDictionary
    {
        JsonType m_type;
        string m_string;
        long m_long;
        double m_double;
        bool m_bool;
        List<JsonData> m_list;
        List<KeyValuePair<string, JsonData>> m_object;

        public JsonData() { }
        public JsonData(bool boolean) { m_type = JsonType.Boolean; m_bool = boolean; }
        public JsonData(int number) { m_type = JsonType.Int; m_long = number; }
        public JsonData(long number) { m_type = JsonType.Long; m_long = number; }
        public JsonData(double number) { m_type = JsonType.Double; m_double = number; }
        public JsonData(string str) { m_type = JsonType.String; m_string = str; }

        public static implicit operator JsonData(bool data) { return new JsonData(data); }
        public static implicit operator JsonData(int data) { return new JsonData(data); }
        public static implicit operator JsonData(long data) { return new JsonData(data); }
        public static implicit operator JsonData(double data) { return new JsonData(data); }
        public static implicit operator JsonData(string data) { return new JsonData(data); }

        public static explicit operator bool(JsonData data)
        {
            if (data.m_type != JsonType.Boolean) throw new InvalidCastException("Instance of JsonData doesn't hold a boolean");
            return data.m_bool;
        }
        public static explicit operator int(JsonData data)
        {
            if (data.m_type != JsonType.Int) throw new InvalidCastException("Instance of JsonData doesn't hold an int");
            return (int)data.m_long;
        }
        public static explicit operator long(JsonData data)
        {
            if (data.m_type != JsonType.Long && data.m_type != JsonType.Int) throw new InvalidCastException("Instance of JsonData doesn't hold a long");
            return data.m_long;
        }
        public static explicit operator double(JsonData data)
        {
            if (data.m_type == JsonType.Int || data.m_type == JsonType.Long) return data.m_long;
            if (data.m_type != JsonType.Double) throw new InvalidCastException("Instance of JsonData doesn't hold a double");
            return data.m_double;
        }
        public static explicit operator string(JsonData data)
        {
            if (data.m_type != JsonType.String) throw new InvalidCastException("Instance of JsonData doesn't hold a string");
            return data.m_string;
        }

        public bool IsArray { get { return m_type == JsonType.Array; } }
        public bool IsBoolean { get { return m_type == JsonType.Boolean; } }
        public bool IsDouble { get { return m_type == JsonType.Double; } }
        public bool IsInt { get { return m_type == JsonType.Int; } }
        public bool IsLong { get { return m_type == JsonType.Long; } }
        public bool IsObject { get { return m_type == JsonType.Object; } }
        public bool IsString { get { return m_type == JsonType.String; } }

        public JsonType GetJsonType() { return m_type; }

        // As LitJson: the value is dropped and the instance becomes an empty one of the new type.
        public void SetJsonType(JsonType type)
        {
            if (m_type == type) return;
            m_type = type;
            m_list = type == JsonType.Array ? new List<JsonData>() : null;
            m_object = type == JsonType.Object ? new List<KeyValuePair<string, JsonData>>() : null;
            m_string = null; m_long = 0; m_double = 0; m_bool = false;
        }

        public int Count
        {
            get
            {
                if (m_type == JsonType.Array) return m_list.Count;
                if (m_type == JsonType.Object) return m_object.Count;
                throw new InvalidOperationException("The JsonData instance has to be initialized first");
            }
        }

        public ICollection<string> Keys { get { EnsureObject(); return m_object.Select(p => p.Key).ToList(); } }

        // LitJson throws KeyNotFoundException for a missing key.
        public JsonData this[string prop_name]
        {
            get
            {
                EnsureObject();
                int i = IndexOf(prop_name);
                if (i < 0) throw new KeyNotFoundException("The given key '" + prop_name + "' was not present in the dictionary.");
                return m_object[i].Value;
            }
            set
            {
                EnsureObject();
                int i = IndexOf(prop_name);
                var pair = new KeyValuePair<string, JsonData>(prop_name, value);
                if (i < 0) m_object.Add(pair); else m_object[i] = pair;
            }
        }

        public JsonData this[int index]
        {
            get
            {
                if (m_type == JsonType.Object) return m_object[index].Value;
                EnsureArray();
                return m_list[index];
            }
            set
            {
                if (m_type == JsonType.Object) { m_object[index] = new KeyValuePair<string, JsonData>(m_object[index].Key, value); return; }
                EnsureArray();
                m_list[index] = value;
            }
        }

        public int Add(object value)
        {
            EnsureArray();
            m_list.Add(ToJsonData(value));
            return m_list.Count - 1;
        }

        public string ToJson() { return JsonMapper.ToJson(this); }

        public override string ToString()
        {
            switch (m_type)
            {
                case JsonType.Array: return "JsonData array";
                case JsonType.Object: return "JsonData object";
                case JsonType.Boolean: return m_bool.ToString();
                // Formats with the invariant culture, so 1.5 always gives "1.5"; LitJson calls
                // double.ToString() with the current culture, which can give "1,5".
                case JsonType.Double: return m_double.ToString(CultureInfo.InvariantCulture);
                case JsonType.Int:
                case JsonType.Long: return m_long.ToString(CultureInfo.InvariantCulture);
                case JsonType.String: return m_string;
            }
            return "Uninitialized JsonData";
        }

        // ---- for JsonMapper ----
        internal object Scalar
        {
            get
            {
                switch (m_type)
                {
                    case JsonType.Boolean: return m_bool;
                    case JsonType.Double: return m_double;
                    case JsonType.Int: return (int)m_long;
                    case JsonType.Long: return m_long;
                    case JsonType.String: return m_string;
                }
                return null;
            }
        }
        internal IEnumerable<JsonData> Items { get { return m_list; } }
        internal IEnumerable<KeyValuePair<string, JsonData>> Properties { get { return m_object; } }

        internal static JsonData ToJsonData(object value)
        {
            if (value == null || value is JsonData) return (JsonData)value;
            if (value is bool b) return new JsonData(b);
            if (value is int i) return new JsonData(i);
            if (value is long l) return new JsonData(l);
            if (value is double d) return new JsonData(d);
            if (value is string s) return new JsonData(s);
            throw new ArgumentException("Unable to wrap the given object with JsonData");
        }

        void EnsureObject()
        {
            if (m_type == JsonType.Object) return;
            if (m_type != JsonType.None) throw new InvalidOperationException("Instance of JsonData is not a dictionary");
            SetJsonType(JsonType.Object);
        }
        void EnsureArray()
        {
            if (m_type == JsonType.Array) return;
            if (m_type != JsonType.None) throw new InvalidOperationException("Instance of JsonData is not a list");
            SetJsonType(JsonType.Array);
        }
        int IndexOf(string key) { return m_object.FindIndex(p => p.Key == key); }

        // ---- IDictionary (the code casts a JsonData to it) ----
        bool IDictionary.Contains(object key) { EnsureObject(); return IndexOf((string)key) >= 0; }
        object IDictionary.this[object key] { get { return this[(string)key]; } set { this[(string)key] = ToJsonData(value); } }
        /// <summary>
        /// Appends the pair even when the key is already there, which leaves two members with one
        /// name; LitJson adds to a Dictionary first, and that throws ArgumentException on a
        /// duplicate key.
        /// </summary>
        void IDictionary.Add(object key, object value) { EnsureObject(); m_object.Add(new KeyValuePair<string, JsonData>((string)key, ToJsonData(value))); }
        void IDictionary.Remove(object key) { EnsureObject(); int i = IndexOf((string)key); if (i >= 0) m_object.RemoveAt(i); }
        void IDictionary.Clear() { EnsureObject(); m_object.Clear(); }
        ICollection IDictionary.Keys { get { return (ICollection)Keys; } }
        ICollection IDictionary.Values { get { EnsureObject(); return m_object.Select(p => p.Value).ToList(); } }
        bool IDictionary.IsFixedSize { get { return false; } }
        bool IDictionary.IsReadOnly { get { return false; } }
        IDictionaryEnumerator IDictionary.GetEnumerator()
        {
            EnsureObject();
            var table = new System.Collections.Specialized.OrderedDictionary();
            foreach (var p in m_object) table.Add(p.Key, p.Value);
            return table.GetEnumerator();
        }
        IEnumerator IEnumerable.GetEnumerator()
        {
            // An instance with no type is turned into an empty object here and gives no entries,
            // whereas LitJson's enumerator throws InvalidOperationException for an instance that
            // is neither an array nor an object.
            if (m_type == JsonType.Array) return m_list.GetEnumerator();
            return ((IDictionary)this).GetEnumerator();
        }
        void ICollection.CopyTo(Array array, int index) { ((IDictionary)this).Values.CopyTo(array, index); }
        bool ICollection.IsSynchronized { get { return false; } }
        object ICollection.SyncRoot { get { return this; } }
    }
}
