// Stand-in for Unity's JsonUtility: the serialized fields of [Serializable] classes, arrays and
// lists to JSON and back, as JsonHelper uses it; System.Text.Json reads and writes the text.
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public static class JsonUtility
    {
        public static string ToJson(object obj) { return ToJson(obj, false); }

        public static string ToJson(object obj, bool prettyPrint)
        {
            using (var stream = new MemoryStream())
            {
                using (var writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = prettyPrint }))
                {
                    WriteObject(writer, obj);
                }
                return Encoding.UTF8.GetString(stream.ToArray());
            }
        }

        public static T FromJson<T>(string json)
        {
            using (var doc = JsonDocument.Parse(json))
            {
                return (T)ReadObject(doc.RootElement, typeof(T));
            }
        }

        static void WriteObject(Utf8JsonWriter writer, object obj)
        {
            writer.WriteStartObject();
            foreach (var f in Cloner.SerializedFields(obj.GetType()))
            {
                if (typeof(Object).IsAssignableFrom(f.FieldType)) continue;
                writer.WritePropertyName(f.Name);
                WriteValue(writer, f.GetValue(obj), f.FieldType);
            }
            writer.WriteEndObject();
        }

        static void WriteValue(Utf8JsonWriter writer, object value, Type type)
        {
            if (type == typeof(string)) writer.WriteStringValue((string)value ?? "");
            else if (type == typeof(bool)) writer.WriteBooleanValue((bool)value);
            else if (type.IsEnum) writer.WriteNumberValue(Convert.ToInt64(value));
            else if (type == typeof(float)) writer.WriteNumberValue((float)value);
            else if (type == typeof(double)) writer.WriteNumberValue((double)value);
            else if (type.IsPrimitive) writer.WriteNumberValue(Convert.ToDecimal(value));
            else if (type.IsArray || value is IList)
            {
                var element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                writer.WriteStartArray();
                if (value != null)
                {
                    foreach (var item in (IList)value) WriteValue(writer, item, element);
                }
                writer.WriteEndArray();
            }
            else if (value == null) WriteObject(writer, Activator.CreateInstance(type, true));
            else WriteObject(writer, value);
        }

        static object ReadObject(JsonElement element, Type type)
        {
            var obj = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(type, true)
                : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
            foreach (var f in Cloner.SerializedFields(type))
            {
                if (element.TryGetProperty(f.Name, out var property) && !typeof(Object).IsAssignableFrom(f.FieldType))
                    f.SetValue(obj, ReadValue(property, f.FieldType));
            }
            return obj;
        }

        static object ReadValue(JsonElement element, Type type)
        {
            if (type == typeof(string)) return element.GetString();
            if (type == typeof(bool)) return element.GetBoolean();
            if (type.IsEnum) return Enum.ToObject(type, element.GetInt64());
            if (type.IsPrimitive) return Convert.ChangeType(element.GetDouble(), type);
            if (type.IsArray)
            {
                var array = Array.CreateInstance(type.GetElementType(), element.GetArrayLength());
                int i = 0;
                foreach (var item in element.EnumerateArray()) array.SetValue(ReadValue(item, type.GetElementType()), i++);
                return array;
            }
            if (typeof(IList).IsAssignableFrom(type))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (var item in element.EnumerateArray()) list.Add(ReadValue(item, type.GetGenericArguments()[0]));
                return list;
            }
            return ReadObject(element, type);
        }
    }
}
