// Stand-in for LitJson: JsonData with LitJson's typing rules and JsonMapper, parsing and writing through Newtonsoft.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace LitJson
{
    public enum JsonType { None, Object, Array, String, Int, Long, Double, Boolean }

    public class JsonException : Exception
    {
        public JsonException(string message) : base(message)
        {
        }
    }

    // A JSON value. A fresh one turns into an object when a key is used, into an array when an index is used.
    // Casts need the exact JSON type: (int) an Int, (long) a Long (beyond the int range), (bool) a Boolean, (string) a String.
    public class JsonData : IDictionary
    {
        JsonType type;
        object value;
        OrderedDictionary<string, JsonData> obj;
        List<JsonData> list;

        public JsonData()
        {
        }

        JsonData(JsonType type, object value)
        {
            this.type = type;
            this.value = value;
        }

        public static implicit operator JsonData(int d) { return new JsonData(JsonType.Int, d); }
        public static implicit operator JsonData(long d) { return new JsonData(JsonType.Long, d); }
        public static implicit operator JsonData(double d) { return new JsonData(JsonType.Double, d); }
        public static implicit operator JsonData(bool d) { return new JsonData(JsonType.Boolean, d); }
        public static implicit operator JsonData(string d) { return new JsonData(JsonType.String, d); }

        public static explicit operator int(JsonData d) { return (int)d.Get(JsonType.Int, "an int"); }
        public static explicit operator long(JsonData d) { return (long)d.Get(JsonType.Long, "a long"); }
        public static explicit operator bool(JsonData d) { return (bool)d.Get(JsonType.Boolean, "a boolean"); }
        public static explicit operator string(JsonData d) { return (string)d.Get(JsonType.String, "a string"); }

        object Get(JsonType wanted, string what)
        {
            if (type != wanted)
            {
                throw new InvalidCastException("Instance of JsonData doesn't hold " + what);
            }
            return value;
        }

        public bool IsArray
        {
            get { return type == JsonType.Array; }
        }

        public JsonType GetJsonType()
        {
            return type;
        }

        public int Count
        {
            get
            {
                if (type == JsonType.Object)
                {
                    return obj.Count;
                }
                if (type == JsonType.Array)
                {
                    return list.Count;
                }
                throw new InvalidOperationException("Instance of JsonData is not a collection");
            }
        }

        public ICollection<string> Keys
        {
            get { return EnsureObject().Keys; }
        }

        public bool Contains(string key)
        {
            return EnsureObject().ContainsKey(key);
        }

        // IDictionary, as LitJson's JsonData has it (the game casts to IDictionary to ask Contains(key)).
        bool IDictionary.Contains(object key) { return Contains((string)key); }
        /// <summary>
        /// Setting a value through IDictionary (indexer or Add) needs a JsonData here: a boxed int
        /// or string throws InvalidCastException, as a cast from object applies no implicit
        /// operator, while LitJson wraps such values into JsonData first.
        /// </summary>
        object IDictionary.this[object key] { get { return this[(string)key]; } set { this[(string)key] = (JsonData)value; } }
        ICollection IDictionary.Keys { get { return new List<string>(EnsureObject().Keys); } }
        ICollection IDictionary.Values { get { return new List<JsonData>(EnsureObject().Values); } }
        bool IDictionary.IsFixedSize { get { return false; } }
        bool IDictionary.IsReadOnly { get { return false; } }
        void IDictionary.Add(object key, object value) { EnsureObject().Add((string)key, (JsonData)value); }
        void IDictionary.Clear() { EnsureObject().Clear(); }
        void IDictionary.Remove(object key) { EnsureObject().Remove((string)key); }
        IDictionaryEnumerator IDictionary.GetEnumerator() { return ((IDictionary)EnsureObject()).GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return type == JsonType.Array ? list.GetEnumerator() : ((IDictionary)EnsureObject()).GetEnumerator(); }
        void ICollection.CopyTo(Array array, int index) { ((ICollection)EnsureObject()).CopyTo(array, index); }
        bool ICollection.IsSynchronized { get { return false; } }
        object ICollection.SyncRoot { get { return this; } }

        public JsonData this[string prop_name]
        {
            get { return EnsureObject()[prop_name]; }
            set { EnsureObject()[prop_name] = value; }
        }

        public JsonData this[int index]
        {
            get
            {
                if (type == JsonType.Object)
                {
                    return obj.GetAt(index).Value;
                }
                return EnsureList()[index];
            }
            set
            {
                if (type == JsonType.Object)
                {
                    obj.SetAt(index, value);
                }
                else
                {
                    EnsureList()[index] = value;
                }
            }
        }

        OrderedDictionary<string, JsonData> EnsureObject()
        {
            if (type == JsonType.None)
            {
                type = JsonType.Object;
                obj = new OrderedDictionary<string, JsonData>();
            }
            if (type != JsonType.Object)
            {
                throw new InvalidOperationException("Instance of JsonData is not a dictionary");
            }
            return obj;
        }

        List<JsonData> EnsureList()
        {
            if (type == JsonType.None)
            {
                type = JsonType.Array;
                list = new List<JsonData>();
            }
            if (type != JsonType.Array)
            {
                throw new InvalidOperationException("Instance of JsonData is not a list");
            }
            return list;
        }

        public string ToJson()
        {
            return JsonMapper.ToJson(this);
        }

        public override string ToString()
        {
            switch (type)
            {
                case JsonType.Object:
                    return "JsonData object";
                case JsonType.Array:
                    return "JsonData array";
                case JsonType.None:
                    return "Uninitialized JsonData";
                case JsonType.String:
                    return (string)value;
                default:
                    return Convert.ToString(value, CultureInfo.InvariantCulture);
            }
        }

        internal static JsonData FromToken(JToken token)
        {
            switch (token.Type)
            {
                case JTokenType.Object:
                    var o = new JsonData();
                    o.EnsureObject();
                    foreach (JProperty p in ((JObject)token).Properties())
                    {
                        o.obj[p.Name] = FromToken(p.Value);
                    }
                    return o;
                case JTokenType.Array:
                    var a = new JsonData();
                    a.EnsureList();
                    foreach (JToken item in (JArray)token)
                    {
                        a.list.Add(FromToken(item));
                    }
                    return a;
                case JTokenType.Integer:
                    object v = ((JValue)token).Value;
                    if (v is long l)
                    {
                        return l >= int.MinValue && l <= int.MaxValue ? (JsonData)(int)l : (JsonData)l;
                    }
                    return Convert.ToDouble(v, CultureInfo.InvariantCulture);
                case JTokenType.Float:
                    return (double)token;
                case JTokenType.String:
                    return (string)token;
                case JTokenType.Boolean:
                    return (bool)token;
                default:
                    return null;
            }
        }

        internal void Write(JsonWriter w)
        {
            switch (type)
            {
                case JsonType.Object:
                    w.WriteStartObject();
                    foreach (var kv in obj)
                    {
                        w.WritePropertyName(kv.Key);
                        JsonMapper.WriteValue(w, kv.Value);
                    }
                    w.WriteEndObject();
                    break;
                case JsonType.Array:
                    w.WriteStartArray();
                    foreach (JsonData item in list)
                    {
                        JsonMapper.WriteValue(w, item);
                    }
                    w.WriteEndArray();
                    break;
                case JsonType.None:
                    w.WriteNull();
                    break;
                default:
                    w.WriteValue(value);
                    break;
            }
        }
    }

    public class JsonMapper
    {
        public static JsonData ToObject(string json)
        {
            return JsonData.FromToken(Parse(json));
        }

        public static T ToObject<T>(string json)
        {
            return (T)Import(Parse(json), typeof(T));
        }

        // Writes public properties then public fields of objects, dictionaries as objects, lists as arrays, enums as numbers.
        public static string ToJson(object obj)
        {
            var sw = new StringWriter(CultureInfo.InvariantCulture);
            using (var w = new JsonTextWriter(sw) { StringEscapeHandling = StringEscapeHandling.EscapeNonAscii })
            {
                WriteValue(w, obj);
            }
            return sw.ToString();
        }

        static JToken Parse(string json)
        {
            using (var r = new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None })
            {
                return JToken.ReadFrom(r);
            }
        }

        internal static void WriteValue(JsonWriter w, object obj)
        {
            switch (obj)
            {
                case null:
                    w.WriteNull();
                    break;
                case JsonData d:
                    d.Write(w);
                    break;
                case string s:
                    w.WriteValue(s);
                    break;
                case Enum e:
                    w.WriteValue(Convert.ToInt64(e, CultureInfo.InvariantCulture));
                    break;
                case bool or int or long or double or float or short or byte or sbyte or ushort or uint or ulong or decimal:
                    w.WriteValue(obj);
                    break;
                case IDictionary dict:
                    w.WriteStartObject();
                    foreach (DictionaryEntry entry in dict)
                    {
                        w.WritePropertyName(Convert.ToString(entry.Key, CultureInfo.InvariantCulture));
                        WriteValue(w, entry.Value);
                    }
                    w.WriteEndObject();
                    break;
                case IEnumerable items:
                    w.WriteStartArray();
                    foreach (object item in items)
                    {
                        WriteValue(w, item);
                    }
                    w.WriteEndArray();
                    break;
                // A char reaches this case and is written as {}, an object with no members, while
                // LitJson writes a char as a one-character string.
                default:
                    w.WriteStartObject();
                    foreach (PropertyInfo p in obj.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
                    {
                        if (p.CanRead && p.GetIndexParameters().Length == 0)
                        {
                            w.WritePropertyName(p.Name);
                            WriteValue(w, p.GetValue(obj));
                        }
                    }
                    foreach (FieldInfo f in obj.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
                    {
                        w.WritePropertyName(f.Name);
                        WriteValue(w, f.GetValue(obj));
                    }
                    w.WriteEndObject();
                    break;
            }
        }

        // JSON into a C# type: JsonData, numbers into number types, enums from numbers, arrays and lists,
        // Dictionary<string, T>, and objects by their public fields and settable properties (unknown keys are skipped).
        static object Import(JToken token, Type type)
        {
            if (type == typeof(JsonData) || type == typeof(object))
            {
                return JsonData.FromToken(token);
            }
            Type under = Nullable.GetUnderlyingType(type);
            if (token.Type == JTokenType.Null)
            {
                if (type.IsValueType && under == null)
                {
                    throw new JsonException("Can't assign null to an instance of type " + type);
                }
                return null;
            }
            type = under ?? type;
            if (token is JValue v)
            {
                if (type.IsEnum && token.Type == JTokenType.Integer)
                {
                    return Enum.ToObject(type, v.Value);
                }
                bool number = token.Type == JTokenType.Integer || token.Type == JTokenType.Float;
                if ((type == typeof(string) && token.Type == JTokenType.String) || (type == typeof(bool) && token.Type == JTokenType.Boolean))
                {
                    return v.Value;
                }
                if (number && type.IsPrimitive && type != typeof(bool) && type != typeof(char) || number && type == typeof(decimal))
                {
                    return Convert.ChangeType(v.Value, type, CultureInfo.InvariantCulture);
                }
                throw new JsonException(string.Format("Can't assign value '{0}' (type {1}) to type {2}", v.Value, token.Type, type));
            }
            if (token is JArray array)
            {
                if (type.IsArray)
                {
                    Array result = Array.CreateInstance(type.GetElementType(), array.Count);
                    for (int i = 0; i < array.Count; i++)
                    {
                        result.SetValue(Import(array[i], type.GetElementType()), i);
                    }
                    return result;
                }
                if (!typeof(IList).IsAssignableFrom(type))
                {
                    throw new JsonException("Type " + type + " can't act as an array");
                }
                var list = (IList)Activator.CreateInstance(type);
                Type element = type.IsGenericType ? type.GetGenericArguments()[0] : typeof(object);
                foreach (JToken item in array)
                {
                    list.Add(Import(item, element));
                }
                return list;
            }
            object instance = Activator.CreateInstance(type);
            if (instance is IDictionary dict)
            {
                Type valueType = type.IsGenericType ? type.GetGenericArguments()[1] : typeof(object);
                foreach (JProperty p in ((JObject)token).Properties())
                {
                    dict[p.Name] = Import(p.Value, valueType);
                }
                return dict;
            }
            foreach (JProperty p in ((JObject)token).Properties())
            {
                FieldInfo field = type.GetField(p.Name, BindingFlags.Public | BindingFlags.Instance);
                if (field != null)
                {
                    field.SetValue(instance, Import(p.Value, field.FieldType));
                    continue;
                }
                PropertyInfo prop = type.GetProperty(p.Name, BindingFlags.Public | BindingFlags.Instance);
                if (prop != null && prop.CanWrite)
                {
                    prop.SetValue(instance, Import(p.Value, prop.PropertyType));
                }
            }
            return instance;
        }
    }
}
