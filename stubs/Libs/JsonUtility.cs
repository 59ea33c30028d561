// Stand-in for UnityEngine.JsonUtility (Unity engine): FromJson by Unity's serialization rules, parsing through Newtonsoft.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class JsonUtility
    {
        // Fills the serialized fields (public, or private with [SerializeField]; not static, readonly or [NonSerialized])
        // whose keys are present; nested [Serializable] classes, arrays and List<T>; enums as numbers. Missing keys keep defaults.
        public static T FromJson<T>(string json)
        {
            JToken token;
            // Null or empty json throws here while reading, whereas Unity's FromJson returns null
            // for it without parsing.
            using (var r = new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None })
            {
                token = JToken.ReadFrom(r);
            }
            if (token.Type != JTokenType.Object)
            {
                throw new ArgumentException("JSON must represent an object type.");
            }
            // Unlike Unity, which rejects types derived from UnityEngine.Object, such as
            // MonoBehaviour or ScriptableObject, with an ArgumentException, this stub has no such
            // check and creates the instance through its constructor.
            object instance = Activator.CreateInstance(typeof(T), true);
            Fill(instance, (JObject)token);
            return (T)instance;
        }

        static void Fill(object instance, JObject json)
        {
            for (Type t = instance.GetType(); t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly))
                {
                    bool serialized = (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false);
                    if (serialized && json.TryGetValue(f.Name, out JToken value) && value.Type != JTokenType.Null && Supported(f.FieldType))
                    {
                        f.SetValue(instance, Read(value, f.FieldType));
                    }
                }
            }
        }

        static bool Supported(Type type)
        {
            if (type.IsArray)
            {
                return type.GetArrayRank() == 1 && Element(type.GetElementType());
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                return Element(type.GetGenericArguments()[0]);
            }
            return Element(type);
        }

        static bool Element(Type type)
        {
            return type.IsPrimitive || type.IsEnum || type == typeof(string)
                || (type.IsDefined(typeof(SerializableAttribute), false) && !type.IsAbstract && !type.IsGenericType && !typeof(IEnumerable).IsAssignableFrom(type));
        }

        static object Read(JToken value, Type type)
        {
            if (type.IsArray || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)))
            {
                Type element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                var items = new List<object>();
                if (value is JArray array)
                {
                    foreach (JToken item in array)
                    {
                        items.Add(Read(item, element));
                    }
                }
                if (type.IsArray)
                {
                    Array result = Array.CreateInstance(element, items.Count);
                    for (int i = 0; i < items.Count; i++)
                    {
                        result.SetValue(items[i], i);
                    }
                    return result;
                }
                var list = (IList)Activator.CreateInstance(type);
                items.ForEach(item => list.Add(item));
                return list;
            }
            if (type.IsPrimitive || type.IsEnum || type == typeof(string))
            {
                return value.Type == JTokenType.Null ? (type == typeof(string) ? "" : Activator.CreateInstance(type)) : value.ToObject(type);
            }
            object instance = Activator.CreateInstance(type, true);
            if (value is JObject obj)
            {
                Fill(instance, obj);
            }
            return instance;
        }
    }
}
