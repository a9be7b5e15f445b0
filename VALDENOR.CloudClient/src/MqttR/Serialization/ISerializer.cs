/*
 * Contract for turning element sequences or single instances into bytes and back. The typed
 * Deserialize returns elements in the order of the given types.
 */
using System;

namespace VALDENOR.CloudClient.MqttR.Serialization
{
    public interface ISerializer
    {
        byte[] Serialize(params object[] elements);
        byte[] Serialize<T>(T instance);
        T Deserialize<T>(byte[] bytes);
        object[] Deserialize(byte[] bytes, Type[] elementTypes);
    }
}
