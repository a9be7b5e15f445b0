/*
 * Adds a typed body to UWPMessagePackage. One constructor chain serializes a T into body bytes and
 * passes them, with the serializer's SerializeType, to the base. The other lets the base decode a
 * received byte array and then deserializes its body. The defaults are UTF-8, CRC enabled and a
 * reserve mark of 0.
 */
using System.Text;
using SelreFen.CRC;
namespace SelreFen.Protocols.UWP
{
    public class UWPMessagePackage<T> : UWPMessagePackage
    {

        private static Encoding defaultEncoding = Encoding.UTF8;
        public T PackageObject { get; protected set; }
        /// <summary>
        /// 定義封包結構 實際解析封包結構請參考UWPMessagePackage;
        /// </summary>
        /// <param name="version"></param>
        /// <param name="messageType"></param>
        /// <param name="messageId"></param>
        /// <param name="body"></param>
        public UWPMessagePackage(byte version, MessageType messageType, ushort messageId, T body, ISerializable<T> serializer):this(version,messageType,messageId,body,serializer,true) 
        {
        }

        public UWPMessagePackage(byte version, MessageType messageType, ushort messageId, T body, ISerializable<T> serializer,bool enableCRC):this(version,messageType,messageId,body,serializer,enableCRC,0)
        {

        }
        public UWPMessagePackage(byte version, MessageType messageType, ushort messageId, T body, ISerializable<T> serializer, bool enableCRC,ushort reserveMark) : this(version, messageType, messageId, body, serializer, enableCRC, reserveMark, defaultEncoding)
        {

        }
        public UWPMessagePackage(byte version, MessageType messageType, ushort messageId, T body, ISerializable<T> serializer, bool enableCRC,ushort reserveMark, Encoding encoder) : base(version, serializer.SerializeType, messageType, messageId, serializer.Serialize(body,encoder), enableCRC,reserveMark)
        {
            PackageObject = body;
        }

        /// <summary>
        /// 解析用建構式
        /// </summary>
        /// <param name="source"></param>
        public UWPMessagePackage(byte[] source,ISerializable<T> serializer) : this(source, serializer, defaultEncoding)
        {

        }
        public UWPMessagePackage(byte[] source, ISerializable<T> serializer, Encoding encoder) : base(source)
        {
            // A package that passed the base checks but carries another serialize type becomes
            // ErrorSerializeType. IsValid is read again on the next line, so the deserializer runs
            // only if the package still counts as valid; otherwise PackageObject is default(T).
            if (IsValid) PackageState = (serializer.SerializeType == SerializeType) ? PackageState : PackageState.ErrorSerializeType;
            var package = (IsValid) ? serializer.Deserialize(Body, encoder) : default(T);
            PackageObject = package;
        }
    }
}
