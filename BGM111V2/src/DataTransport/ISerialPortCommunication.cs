/*
 * Abstracts a byte transport offering write, read and peek operations.
 */
namespace BGM111V2.DataTransport
{
    public interface ISerialPortCommunication
    {
        void Write(uint length, byte[] dataArray);

        int Read(uint length, ref byte[] dataArray);

        int Peek();
    }
}
