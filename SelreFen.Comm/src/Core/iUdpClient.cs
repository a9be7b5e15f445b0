/*
 * Holds an empty class that does not implement IComm.
 */
namespace SelreFen.Comm.Core
{
    public class iUdpClient
    {
        public iUdpClient()
        {
        }
    }
}
