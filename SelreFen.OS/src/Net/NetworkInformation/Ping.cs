/*
 * Wraps the framework's ICMP ping behind the program's own PingOptions, PingReply and IPStatus
 * types. Send turns the caller's options into framework options and sends one echo through the
 * single framework Ping that each instance creates with itself. It then folds the framework's
 * status into the four statuses listed here. Dispose releases that framework Ping.
 */
using System;
using System.Net;

namespace SelreFen.OS.Net.NetworkInformation
{
    public enum IPStatus
    {
        Success = 0,
        DestinationNetworkUnreachable = 11002,
        DestinationHostUnreachable = 11003,
        TimedOut = 11010,
        /// <summary>
        /// Stands for every framework status that Send does not map one to one.
        /// </summary>
        Unknown = -1
    }

    public class PingOptions
    {
        public PingOptions()
        {
            // A new PingOptions sends with a TTL of 128 until the caller changes it. DontFragment
            // starts false.
            Ttl = 128;
        }

        public int Ttl { get; set; }

        public bool DontFragment { get; set; }
    }

    public class PingReply
    {
        /// <summary>
        /// Internal, so only this assembly builds replies, and Send fills each one from the
        /// framework's reply.
        /// </summary>
        internal PingReply(IPStatus status, IPAddress address, long roundtripTime)
        {
            Status = status;
            Address = address;
            RoundtripTime = roundtripTime;
        }

        public IPStatus Status { get; private set; }

        public IPAddress Address { get; private set; }

        public long RoundtripTime { get; private set; }
    }

    /// <summary>
    /// Sends an ICMP echo and waits for the reply (through the framework's ping).
    /// </summary>
    public class Ping : IDisposable
    {
        private readonly System.Net.NetworkInformation.Ping _Ping = new System.Net.NetworkInformation.Ping();

        public PingReply Send(IPAddress address, byte[] buffer, int timeout, PingOptions options)
        {
            System.Net.NetworkInformation.PingOptions o = null;
            // A null options stays null and is passed on as null, which leaves the framework's own
            // TTL and fragment settings in force.
            if (options != null) o = new System.Net.NetworkInformation.PingOptions(options.Ttl, options.DontFragment);
            // The framework overload takes the timeout, in milliseconds, before the buffer, so the
            // order differs from this method's parameters.
            System.Net.NetworkInformation.PingReply reply = _Ping.Send(address, timeout, buffer, o);
            IPStatus status;
            switch (reply.Status)
            {
                case System.Net.NetworkInformation.IPStatus.Success: status = IPStatus.Success; break;
                case System.Net.NetworkInformation.IPStatus.TimedOut: status = IPStatus.TimedOut; break;
                case System.Net.NetworkInformation.IPStatus.DestinationHostUnreachable: status = IPStatus.DestinationHostUnreachable; break;
                case System.Net.NetworkInformation.IPStatus.DestinationNetworkUnreachable: status = IPStatus.DestinationNetworkUnreachable; break;
                // Any other framework status, such as an expired TTL, reads as Unknown.
                default: status = IPStatus.Unknown; break;
            }
            return new PingReply(status, reply.Address, reply.RoundtripTime);
        }

        public void Dispose()
        {
            ((IDisposable)_Ping).Dispose();
        }
    }
}
