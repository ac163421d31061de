// Stand-in for Unity's JsonUtility.FromJson: fills the fields Unity serializes (public or
// [SerializeField], not static, readonly or [NonSerialized]) of a plain class or struct from a JSON
// object: strings, numbers, booleans, enums (by number), nested [Serializable] classes and structs,
// arrays and List<T> of them. Keys without a field are skipped; fields without a key keep their
// value.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json;

namespace UnityEngine
{
    public static class JsonUtility
    {
        public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }

        public static object FromJson(string json, Type type)
        {
            if (type == null) throw new ArgumentNullException("type");
            if (string.IsNullOrWhiteSpace(json)) return null;
            if (type.IsPrimitive || type == typeof(string) || type.IsArray || typeof(Object).IsAssignableFrom(type))
                throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
            JsonDocument doc;
            try { doc = JsonDocument.Parse(json); }
            catch (JsonException e) { throw new ArgumentException("JSON parse error: " + e.Message); }
            using (doc)
            {
                if (doc.RootElement.ValueKind != JsonValueKind.Object)
                    throw new ArgumentException("JSON must represent an object type.");
                return ReadObject(doc.RootElement, type, null);
            }
        }

        static object NewInstance(Type type)
        {
            if (type.IsValueType) return Activator.CreateInstance(type);
            ConstructorInfo ctor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            return ctor != null ? ctor.Invoke(null) : RuntimeHelpers.GetUninitializedObject(type);
        }

        static object ReadObject(JsonElement e, Type type, object existing)
        {
            object target = existing ?? NewInstance(type);
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    JsonElement v;
                    if (!e.TryGetProperty(f.Name, out v)) continue;
                    object value;
                    if (TryRead(v, f.FieldType, f.GetValue(target), out value)) f.SetValue(target, value);
                }
            }
            return target;
        }

        static bool TryRead(JsonElement v, Type type, object existing, out object value)
        {
            value = null;
            switch (v.ValueKind)
            {
                case JsonValueKind.String:
                    if (type == typeof(string)) { value = v.GetString(); return true; }
                    if (type == typeof(char) && v.GetString().Length == 1) { value = v.GetString()[0]; return true; }
                    return false;
                case JsonValueKind.True:
                case JsonValueKind.False:
                    if (type != typeof(bool)) return false;
                    value = v.GetBoolean();
                    return true;
                case JsonValueKind.Number:
                    if (type.IsEnum)
                    {
                        long l;
                        if (!v.TryGetInt64(out l)) return false;
                        value = Enum.ToObject(type, l);
                        return true;
                    }
                    if (!type.IsPrimitive || type == typeof(bool) || type == typeof(char)) return false;
                    double d = v.GetDouble();
                    if (type != typeof(float) && type != typeof(double)) d = Math.Truncate(d);
                    try { value = Convert.ChangeType(d, type, CultureInfo.InvariantCulture); }
                    catch (OverflowException) { return false; }
                    return true;
                case JsonValueKind.Array:
                    return TryReadList(v, type, out value);
                case JsonValueKind.Object:
                    if (type.IsPrimitive || type == typeof(string) || typeof(Object).IsAssignableFrom(type)) return false;
                    if (!type.IsValueType && !type.IsDefined(typeof(SerializableAttribute), false)) return false;
                    value = ReadObject(v, type, existing);
                    return true;
                default:
                    return false;
            }
        }

        static bool TryReadList(JsonElement v, Type type, out object value)
        {
            value = null;
            Type element;
            if (type.IsArray && type.GetArrayRank() == 1) element = type.GetElementType();
            else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) element = type.GetGenericArguments()[0];
            else return false;
            List<object> items = new List<object>();
            foreach (JsonElement item in v.EnumerateArray())
            {
                object read;
                items.Add(TryRead(item, element, null, out read) ? read : (element.IsValueType ? Activator.CreateInstance(element) : null));
            }
            if (type.IsArray)
            {
                Array arr = Array.CreateInstance(element, items.Count);
                for (int i = 0; i < items.Count; i++) arr.SetValue(items[i], i);
                value = arr;
            }
            else
            {
                IList list = (IList)Activator.CreateInstance(type);
                foreach (object o in items) list.Add(o);
                value = list;
            }
            return true;
        }
    }
}
