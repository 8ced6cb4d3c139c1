// Stand-in for LitJson (namespace LitJson): JsonMapper, reading JSON into JsonData or the project's classes and writing
// objects as JSON, with LitJson's rules (public fields and properties, names as written, enums as numbers, compact
// output, non-ASCII escaped). The tokenizing and the text output are handed on to Newtonsoft.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;

namespace LitJson
{
    public class JsonMapper
    {
        const int MaxDepth = 100;

        public static JsonData ToObject(string json)
        {
            return Read(json) ?? (string.IsNullOrWhiteSpace(json) ? new JsonData() : null);
        }

        public static T ToObject<T>(string json)
        {
            return (T)Convert(Read(json), typeof(T));
        }

        public static string ToJson(object obj)
        {
            var text = new StringWriter(CultureInfo.InvariantCulture);
            using (var writer = new JsonTextWriter(text) { Formatting = Formatting.None, StringEscapeHandling = StringEscapeHandling.EscapeNonAscii })
                Write(writer, obj, 0);
            return text.ToString();
        }

        // ---- reading ----
        static JsonData Read(string json)
        {
            if (json == null) throw new ArgumentNullException("json");
            try
            {
                using (var reader = new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None, FloatParseHandling = FloatParseHandling.Double })
                {
                    if (!Next(reader)) return null;
                    return ReadValue(reader);
                }
            }
            catch (JsonReaderException e) { throw new JsonException("Invalid JSON: " + e.Message, e); }
        }

        static bool Next(JsonTextReader reader)
        {
            while (reader.Read()) if (reader.TokenType != JsonToken.Comment) return true;
            return false;
        }

        static JsonData ReadValue(JsonTextReader reader)
        {
            switch (reader.TokenType)
            {
                case JsonToken.StartObject:
                    var obj = new JsonData();
                    obj.SetJsonType(JsonType.Object);
                    while (Next(reader) && reader.TokenType == JsonToken.PropertyName)
                    {
                        string name = (string)reader.Value;
                        if (!Next(reader)) throw new JsonException("Input doesn't evaluate to proper JSON text");
                        obj[name] = ReadValue(reader);
                    }
                    return obj;
                case JsonToken.StartArray:
                    var arr = new JsonData();
                    arr.SetJsonType(JsonType.Array);
                    while (Next(reader) && reader.TokenType != JsonToken.EndArray) arr.Add(ReadValue(reader));
                    return arr;
                case JsonToken.Integer:
                    object v = reader.Value;
                    if (v is long l) return l >= int.MinValue && l <= int.MaxValue ? new JsonData((int)l) : new JsonData(l);
                    return new JsonData(System.Convert.ToDouble(v, CultureInfo.InvariantCulture));
                case JsonToken.Float: return new JsonData(System.Convert.ToDouble(reader.Value, CultureInfo.InvariantCulture));
                case JsonToken.String: return new JsonData((string)reader.Value);
                case JsonToken.Boolean: return new JsonData((bool)reader.Value);
                case JsonToken.Null:
                case JsonToken.Undefined: return null;
            }
            throw new JsonException("Invalid token '" + reader.TokenType + "' in input string");
        }

        // JsonData into a value of the given type, as LitJson's importer does.
        static object Convert(JsonData data, Type type)
        {
            Type underlying = Nullable.GetUnderlyingType(type);
            Type vt = underlying ?? type;
            if (data == null)
            {
                if (vt.IsValueType && underlying == null) throw new JsonException("Can't assign null to an instance of type " + type);
                return null;
            }
            if (typeof(JsonData) == vt) return data;
            if (data.IsArray)
            {
                if (vt.IsArray)
                {
                    Type el = vt.GetElementType();
                    var items = data.Items.Select(x => Convert(x, el)).ToArray();
                    var array = Array.CreateInstance(el, items.Length);
                    for (int i = 0; i < items.Length; i++) array.SetValue(items[i], i);
                    return array;
                }
                if (typeof(IList).IsAssignableFrom(vt) && !vt.IsAbstract && !vt.IsInterface)
                {
                    var list = (IList)Activator.CreateInstance(vt);
                    Type el = ElementType(vt);
                    foreach (var x in data.Items) list.Add(Convert(x, el));
                    return list;
                }
                if (vt == typeof(object)) return data;
                throw new JsonException("Type " + type + " can't act as an array");
            }
            if (data.IsObject)
            {
                if (vt == typeof(object)) return data;
                object instance = Activator.CreateInstance(vt, true);
                if (instance is IDictionary dict)
                {
                    Type valueType = vt.IsGenericType ? vt.GetGenericArguments().Last() : typeof(object);
                    foreach (var p in data.Properties) dict[p.Key] = Convert(p.Value, valueType);
                    return instance;
                }
                foreach (var p in data.Properties)
                {
                    PropertyInfo prop = vt.GetProperty(p.Key, BindingFlags.Public | BindingFlags.Instance);
                    if (prop != null && prop.CanWrite && prop.GetIndexParameters().Length == 0) { prop.SetValue(instance, Convert(p.Value, prop.PropertyType)); continue; }
                    FieldInfo field = vt.GetField(p.Key, BindingFlags.Public | BindingFlags.Instance);
                    if (field != null) field.SetValue(instance, Convert(p.Value, field.FieldType));
                    // members the type lacks are skipped, as LitJson does by default
                }
                return instance;
            }
            object value = data.Scalar;
            if (value == null) throw new JsonException("Can't read an uninitialized JsonData as " + type);
            Type json = value.GetType();
            if (vt.IsAssignableFrom(json)) return value;
            if (vt.IsEnum) return Enum.ToObject(vt, value);
            bool integral = json == typeof(int) || json == typeof(long);
            if ((integral && IsNumber(vt)) || (json == typeof(double) && (vt == typeof(float) || vt == typeof(decimal))))
                return System.Convert.ChangeType(value, vt, CultureInfo.InvariantCulture);
            if (json == typeof(string) && vt == typeof(char) && ((string)value).Length == 1) return ((string)value)[0];
            if (json == typeof(string) && vt == typeof(DateTime)) return DateTime.Parse((string)value, CultureInfo.InvariantCulture);
            throw new JsonException(string.Format("Can't assign value '{0}' (type {1}) to type {2}", value, json, type));
        }

        static bool IsNumber(Type t)
        {
            return t == typeof(byte) || t == typeof(sbyte) || t == typeof(short) || t == typeof(ushort) || t == typeof(int) || t == typeof(uint)
                || t == typeof(long) || t == typeof(ulong) || t == typeof(float) || t == typeof(double) || t == typeof(decimal);
        }

        static Type ElementType(Type listType)
        {
            PropertyInfo item = listType.GetProperties().FirstOrDefault(p => p.Name == "Item" && p.GetIndexParameters().Length == 1 && p.GetIndexParameters()[0].ParameterType == typeof(int));
            return item != null ? item.PropertyType : typeof(object);
        }

        // ---- writing ----
        static void Write(JsonTextWriter w, object obj, int depth)
        {
            if (depth > MaxDepth)
                throw new JsonException("Max allowed object depth reached while trying to export from type " + obj.GetType());
            switch (obj)
            {
                case null: w.WriteNull(); return;
                case JsonData d: WriteData(w, d); return;
                case string s: w.WriteValue(s); return;
                case double d: w.WriteValue(d); return;
                case float f: w.WriteValue(f); return;
                case int i: w.WriteValue(i); return;
                case bool b: w.WriteValue(b); return;
                case long l: w.WriteValue(l); return;
                case char c: w.WriteValue(c.ToString()); return;
                case DateTime t: w.WriteValue(t.ToString(DateTimeFormatInfo.InvariantInfo)); return;
                case decimal m: w.WriteValue(m); return;
                case Enum e:
                    Type u = Enum.GetUnderlyingType(e.GetType());
                    if (u == typeof(long) || u == typeof(uint) || u == typeof(ulong)) w.WriteValue(System.Convert.ToUInt64(e)); else w.WriteValue(System.Convert.ToInt32(e));
                    return;
                case byte _: case sbyte _: case short _: case ushort _: w.WriteValue(System.Convert.ToInt32(obj)); return;
                case uint _: case ulong _: w.WriteValue(System.Convert.ToUInt64(obj)); return;
                case IDictionary dict:
                    w.WriteStartObject();
                    foreach (DictionaryEntry entry in dict) { w.WritePropertyName(System.Convert.ToString(entry.Key, CultureInfo.InvariantCulture)); Write(w, entry.Value, depth + 1); }
                    w.WriteEndObject();
                    return;
                case IEnumerable list when obj is Array || obj is IList:
                    w.WriteStartArray();
                    foreach (object x in list) Write(w, x, depth + 1);
                    w.WriteEndArray();
                    return;
            }
            // Any other object: its public properties, then its public fields, as LitJson writes them.
            Type type = obj.GetType();
            w.WriteStartObject();
            foreach (PropertyInfo p in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (p.Name == "Item" || !p.CanRead || p.GetIndexParameters().Length > 0) continue;
                w.WritePropertyName(p.Name);
                Write(w, p.GetValue(obj, null), depth + 1);
            }
            foreach (FieldInfo f in type.GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                w.WritePropertyName(f.Name);
                Write(w, f.GetValue(obj), depth + 1);
            }
            w.WriteEndObject();
        }

        static void WriteData(JsonTextWriter w, JsonData d)
        {
            if (d.IsArray)
            {
                w.WriteStartArray();
                foreach (var x in d.Items) Write(w, x, 0);
                w.WriteEndArray();
            }
            else if (d.IsObject)
            {
                w.WriteStartObject();
                foreach (var p in d.Properties) { w.WritePropertyName(p.Key); Write(w, p.Value, 0); }
                w.WriteEndObject();
            }
            else if (d.GetJsonType() == JsonType.None) w.WriteNull();
            else Write(w, d.Scalar, 0);
        }
    }
}
