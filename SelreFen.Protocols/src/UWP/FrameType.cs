/*
 * Frame kinds, numbered 0 for Message and 1 for CPPI.
 */
namespace SelreFen.Protocols.UWP
{
    public enum FrameType
    {
        Message=0,
        CPPI=1
    }
}
