/*
 * States of iCppiV2Telegram.Parse: find the header, read control, then read length.
 */
namespace SelreFen.Protocols.Cppi
{
    public enum iCppiV2ReceiveState
    {
        RCV_Header = 0,
        RCV_Control = 1,
        RCV_DataLength = 2,
    }
}
