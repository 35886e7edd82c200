using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

/// <summary>
/// Turns data objects into bytes and back: JSON through Newtonsoft.Json that keeps the runtime type
/// of every value held in an <c>object</c> slot (level parameters are read back with hard casts),
/// and XML through System.Xml.Serialization.
/// </summary>
public static class Serializer
{
    private static readonly JsonSerializerSettings settings = new JsonSerializerSettings
    {
        TypeNameHandling = TypeNameHandling.Auto,
        ContractResolver = new ObjectSlotResolver()
    };

    public static byte[] Serialize<T>(T toSerialize)
    {
        return Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(toSerialize, typeof(T), settings));
    }

    public static T Deserialize<T>(byte[] serializedData)
    {
        return JsonConvert.DeserializeObject<T>(Encoding.UTF8.GetString(serializedData), settings);
    }

    public static byte[] SerializeXML<T>(T toSerialize)
    {
        using (var stream = new MemoryStream())
        {
            new XmlSerializer(typeof(T)).Serialize(stream, toSerialize);
            return stream.ToArray();
        }
    }

    /// <summary>
    /// No data (a missing file) gives default(T).
    /// </summary>
    public static T DeserializeXML<T>(byte[] serializedData)
    {
        if (serializedData == null)
        {
            return default(T);
        }
        using (var stream = new MemoryStream(serializedData))
        {
            return (T)new XmlSerializer(typeof(T)).Deserialize(stream);
        }
    }

    /// <summary>
    /// Puts <see cref="TypedValueConverter"/> on every member, dictionary value and list item declared
    /// as <c>object</c>, and writes structs (Vector3, Quaternion ...) by their fields only.
    /// </summary>
    private class ObjectSlotResolver : DefaultContractResolver
    {
        private static readonly JsonConverter typedValue = new TypedValueConverter();

        protected override JsonContract CreateContract(Type objectType)
        {
            JsonContract contract = base.CreateContract(objectType);
            if (contract is JsonContainerContract container && ItemType(contract) == typeof(object))
            {
                container.ItemConverter = typedValue;
            }
            return contract;
        }

        protected override IList<JsonProperty> CreateProperties(Type type, MemberSerialization memberSerialization)
        {
            IList<JsonProperty> properties = base.CreateProperties(type, memberSerialization);
            if (type.IsValueType)
            {
                properties = properties.Where(p => type.GetField(p.UnderlyingName) != null).ToList();
            }
            foreach (JsonProperty property in properties.Where(p => p.PropertyType == typeof(object)))
            {
                property.Converter = typedValue;
            }
            return properties;
        }

        private static Type ItemType(JsonContract contract)
        {
            switch (contract)
            {
                case JsonDictionaryContract dictionary:
                    return dictionary.DictionaryValueType;
                case JsonArrayContract array:
                    return array.CollectionItemType;
                default:
                    return null;
            }
        }
    }

    /// <summary>
    /// Writes a primitive or enum as <c>{"$type": ..., "$value": ...}</c> and reads it back as that type;
    /// other values go through the serializer with their own type names.
    /// </summary>
    private class TypedValueConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(object);
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            if (value == null || !(value.GetType().IsPrimitive || value.GetType().IsEnum || value is decimal))
            {
                serializer.Serialize(writer, value, typeof(object));
                return;
            }
            writer.WriteStartObject();
            writer.WritePropertyName("$type");
            writer.WriteValue(value.GetType().FullName + ", " + value.GetType().Assembly.GetName().Name);
            writer.WritePropertyName("$value");
            writer.WriteValue(value.GetType().IsEnum ? Convert.ChangeType(value, Enum.GetUnderlyingType(value.GetType())) : value);
            writer.WriteEndObject();
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            JToken token = JToken.Load(reader);
            if (token is JObject wrapped && wrapped.Count == 2 && wrapped["$value"] is JValue value && wrapped["$type"] != null)
            {
                string[] parts = ((string)wrapped["$type"]).Split(new[] { ", " }, 2, StringSplitOptions.None);
                Type type = serializer.SerializationBinder.BindToType(parts[1], parts[0]);
                return type.IsEnum ? Enum.ToObject(type, value.Value) : value.ToObject(type);
            }
            return token.ToObject<object>(serializer);
        }
    }
}
