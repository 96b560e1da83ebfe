// Stand-in for Bolt's packet format (Photon Bolt): one JSON message a line between two processes.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;
using UnityEngine;

namespace Bolt
{
    /// <summary>
    /// One message between peers. Kind: hello, scene, loaded, create, destroy, state, control, event, command,
    /// ping, pong. Name is a scene, a scene entity's path or an event's or command's type.
    /// </summary>
    internal class Message
    {
        public string Kind { get; set; }
        public int Id { get; set; }
        public int Prefab { get; set; }
        public string Name { get; set; }
        public double Time { get; set; }
        public Vector3 Position { get; set; }
        public Quaternion Rotation { get; set; }
        /// <summary>Property values: written as they are, read back as JsonElement (see Wire.FromJson).</summary>
        public Dictionary<string, object> Values { get; set; }
    }

    internal static class Wire
    {
        internal static readonly JsonSerializerOptions Options = new JsonSerializerOptions
        {
            DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingDefault,
            NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals,
            Converters = { new FloatsConverter<Vector2>(), new FloatsConverter<Vector3>(), new FloatsConverter<Quaternion>() }
        };

        internal static string Write(Message message)
        {
            return JsonSerializer.Serialize(message, Options);
        }

        internal static Message Read(string line)
        {
            return JsonSerializer.Deserialize<Message>(line, Options);
        }

        /// <summary>A received value as the type; a JSON null (a string never set) stays null.</summary>
        internal static object FromJson(object element, Type type)
        {
            return element is JsonElement json ? json.Deserialize(type, Options) : null;
        }

        /// <summary>The settable public properties of an event or a command's input (RaisedBy and Command excluded).</summary>
        static IEnumerable<PropertyInfo> Properties(object target)
        {
            return target.GetType().GetProperties()
                .Where(property => property.CanWrite && property.SetMethod.IsPublic);
        }

        internal static Dictionary<string, object> PropertyValues(object target)
        {
            return Properties(target).ToDictionary(property => property.Name, property => property.GetValue(target));
        }

        internal static void SetProperties(object target, Dictionary<string, object> values)
        {
            foreach (PropertyInfo property in Properties(target))
            {
                if (values != null && values.TryGetValue(property.Name, out object value))
                {
                    property.SetValue(target, FromJson(value, property.PropertyType));
                }
            }
        }
    }

    /// <summary>
    /// Writes a small math struct (Vector2, Vector3, Quaternion) as the array of its float fields.
    /// </summary>
    internal class FloatsConverter<T> : JsonConverter<T> where T : struct
    {
        static readonly FieldInfo[] fields = typeof(T).GetFields(BindingFlags.Public | BindingFlags.Instance);

        public override T Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            object value = default(T);
            reader.Read();
            foreach (FieldInfo field in fields)
            {
                field.SetValue(value, reader.GetSingle());
                reader.Read();
            }
            return (T)value;
        }

        public override void Write(Utf8JsonWriter writer, T value, JsonSerializerOptions options)
        {
            writer.WriteStartArray();
            foreach (FieldInfo field in fields)
            {
                float number = (float)field.GetValue(value);
                writer.WriteNumberValue(float.IsFinite(number) ? number : 0);
            }
            writer.WriteEndArray();
        }
    }
}
