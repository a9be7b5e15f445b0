/*
 * Converts objects to protobuf bytes and back with protobuf-net, either as one plain message or as
 * a sequence of length-prefixed messages.
 */
using System;
using System.IO;
using ProtoBuf;

namespace VALDENOR.CloudClient.MqttR.Serialization
{
    public class ProtobufSerializer : ISerializer
    {
        public byte[] Serialize(params object[] elements)
        {
            using (var m = new MemoryStream())
            {
                for (int i = 0; i < elements.Length; i++)
                {
                    // Each element gets a Base128 length prefix and field number i + 1, e.g. the
                    // third element is written as field 3.
                    Serializer.NonGeneric.SerializeWithLengthPrefix(m, elements[i], PrefixStyle.Base128, i + 1);
                }
                // Copies the whole stream into an exact-size array for the caller.
                var bytes = new byte[m.Length];
                m.Position = 0;
                m.Read(bytes, 0, bytes.Length);
                return bytes;
            }
        }

        public byte[] Serialize<T>(T instance)
        {
            using (var m = new MemoryStream())
            {
                Serializer.Serialize(m, instance);
                var bytes = new byte[m.Length];
                m.Position = 0;
                m.Read(bytes, 0, bytes.Length);
                return bytes;
            }
        }

        public T Deserialize<T>(byte[] bytes)
        {
            using (var m = new MemoryStream(bytes))
            {
                // 这里会实现将流反序列化类型为T的对象。
                T deserialized = Serializer.Deserialize<T>(m);
                return deserialized;
            }
        }

        /// <summary>
        /// Counterpart of Serialize(params object[]): reads one message per entry in elementTypes,
        /// mapping field number n to elementTypes[n - 1]. The types must be in the same order the
        /// elements were written.
        /// </summary>
        public object[] Deserialize(byte[] bytes, Type[] elementTypes)
        {
            using (var m = new MemoryStream(bytes))
            {
                var length = elementTypes.Length;
                var result = new object[length];
                for (int i = 0; i < length; i++)
                {
                    Serializer.NonGeneric.TryDeserializeWithLengthPrefix(m, PrefixStyle.Base128, field => elementTypes[field - 1], out result[i]);
                }
                return result;
            }
        }
    }
}
