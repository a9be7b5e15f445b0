/*
 * Body formats; unnumbered members continue the count, so JSON is 1 and CTPI is 5.
 */
namespace SelreFen.Protocols.UWP
{
    public enum SerializeType
    {
        Custom=0,
        JSON,
        SCPI,
        Protobuf=3,
        Thriftbinary,
        CTPI,
        XML=6,
        Reserved=7
    }
}
