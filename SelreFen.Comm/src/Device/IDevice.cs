/*
 * Abstract base for devices that pairs an IComm connection with an IDispatcher. The constructors
 * choose the transport: TCP from an address and port, or serial from port settings. The
 * parameterless constructor leaves Client null, and no constructor sets Dispatcher.
 */
using System.Net;
using System.Net.Sockets;
using System.IO.Ports;
using SelreFen.Comm.Core;
using SelreFen.Comm.Dispatcher;

namespace SelreFen.Comm.Device
{
    public   abstract class iDevice
    {       
       public IComm Client{get;set;}
       public IDispatcher Dispatcher { get; set; }
       public iDevice()
       {
       }
       public iDevice(IPAddress ip,int port)
       {
           Client = new iTcpClient(new IPEndPoint(ip,port));
       }
       public iDevice(IPAddress ip, int port,int connectionTimeout)
       {
           Client = new iTcpClient(new IPEndPoint(ip, port),connectionTimeout);
       }
       public iDevice(string portName, int baudrate, Parity parity, int databits, StopBits stopBits)
       {
           Client = new SerialClient(portName, baudrate, parity, databits, stopBits);
       }
       
     }
}
