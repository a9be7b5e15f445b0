using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace SelreFen.JSON
{
    /// <summary>
    /// Reads JSON into objects through their fields: with the field prefix "_", the key
    /// "MatchFirmware" fills the field _MatchFirmware, so classes that keep their state in
    /// prefixed fields load whatever their properties allow. A type with no prefixed field loads
    /// through its public members.
    /// </summary>
    public static class Converter
    {
        /// <summary>
        /// The stream is read from its position and left open for the caller to close.
        /// </summary>
        public static T Deserialize<T>(Stream stream, string fieldPrefix)
        {
            JsonSerializer serializer = JsonSerializer.Create(new JsonSerializerSettings
            {
                ContractResolver = new PrefixedFieldResolver(fieldPrefix)
            });
            return (T)serializer.Deserialize(new StreamReader(stream), typeof(T));
        }

        private class PrefixedFieldResolver : DefaultContractResolver
        {
            private readonly string _prefix;

            public PrefixedFieldResolver(string prefix)
            {
                _prefix = prefix ?? string.Empty;
            }

            protected override IList<JsonProperty> CreateProperties(Type type, MemberSerialization memberSerialization)
            {
                List<JsonProperty> properties = new List<JsonProperty>();
                if (_prefix.Length > 0)
                {
                    foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    {
                        if (field.Name.Length > _prefix.Length && field.Name.StartsWith(_prefix, StringComparison.Ordinal))
                        {
                            JsonProperty property = CreateProperty(field, memberSerialization);
                            property.PropertyName = field.Name.Substring(_prefix.Length);
                            property.Readable = true;
                            property.Writable = true;
                            properties.Add(property);
                        }
                    }
                }
                return properties.Count > 0 ? properties : base.CreateProperties(type, memberSerialization);
            }
        }
    }
}
