/*
 * Converts a T to bytes and back with a given text encoding, and reports which SerializeType it
 * uses.
 */
using System.Text;

namespace SelreFen.Protocols.UWP
{
    public interface ISerializable<T>
    {
        SerializeType SerializeType { set; get; }
        byte[] Serialize(T source,Encoding encoder);
        T Deserialize(byte[] source,Encoding encoder);
    }
}
