// Stand-in for Unity's JsonUtility.FromJson: fills the string fields Unity serializes (public or
// [SerializeField], not static, readonly or [NonSerialized]) of a plain class from a JSON object,
// the one shape the game reads (the store receipt). Keys without a string field are skipped;
// fields without a key keep their value.
using System;
using System.Reflection;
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
            JsonDocument doc;
            try { doc = JsonDocument.Parse(json); }
            catch (JsonException e) { throw new ArgumentException("JSON parse error: " + e.Message); }
            using (doc)
            {
                if (doc.RootElement.ValueKind != JsonValueKind.Object)
                    throw new ArgumentException("JSON must represent an object type.");
                return ReadObject(doc.RootElement, type);
            }
        }

        static object ReadObject(JsonElement e, Type type)
        {
            object target = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null).Invoke(null);
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    JsonElement v;
                    if (!e.TryGetProperty(f.Name, out v)) continue;
                    if (f.FieldType == typeof(string) && v.ValueKind == JsonValueKind.String) f.SetValue(target, v.GetString());
                }
            }
            return target;
        }
    }
}
