#region USING
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
#endregion

namespace SelreFen.Comm.Core
{
   /// <summary>
   /// 비동기 방식의 소켓 Connection 관련 
   /// </summary>
   internal class iTcpClientAsync
    {
       #region (Event) (Method) Connect
       /// <summary>
       /// ipEndPoint로 연결
       /// </summary>
       /// <param name="client">tcpClinet</param>
       /// <param name="ipEndPoint">IPEndPoint</param>
       /// <param name="timeoutMilliseconds">연결 대기 시간 </param>
       /// <returns>Connection 연결이 성공한 Socket </returns>
       public static Socket Connect(Socket client, IPEndPoint ipEndPoint, int timeoutMilliseconds)
       {
            // The event, flag and exception are static, so all callers share them; two Connect
            // calls running at once can see each other's results.
            _Event.Reset();
            _SocketException = null;
            string  host   =Convert.ToString( ipEndPoint.Address );
            int     port   =ipEndPoint.Port;
            client.BeginConnect(ipEndPoint,CallBackMethod,client);
            bool    isWaitOne;
            // Waits at most timeoutMilliseconds; a true result only means the callback finished,
            // not that the connection succeeded.
            isWaitOne=_Event.WaitOne( timeoutMilliseconds ,false);
            if(isWaitOne)
            {
                if(_IsConnected )
                {
                    return client;
                }
                // Reached only when the callback ran and EndConnect threw, so this rethrows the
                // exception it stored; the original stack trace is replaced by this throw site.
                throw _SocketException;
            }
            else
            {
                // On timeout the socket is closed here, so callers must not reuse the Socket they
                // passed in.
                client.Close();
                throw new TimeoutException("Timeout Exception");
            }
       }

       /// <summary>
       /// Callback 
       /// </summary>
       /// <param name="asyncresult"></param>
       private static void CallBackMethod(IAsyncResult asyncresult)
       {
            try
            {
                 _IsConnected   =false;
                Socket client = asyncresult.AsyncState as Socket;
                if(null!=client)
                {
                
                    client.EndConnect(asyncresult);
                    _IsConnected=true; 
                }
            }
            catch (Exception e)
            {
                 _IsConnected   =false;
                 _SocketException = e;
            }
            finally
            {
              // Set in finally so the waiting Connect is released on success and on failure alike.
              _Event.Set();
            }
       }
       #endregion
       #region (Property/Field) Member
       private static bool _IsConnected = false;
       private static ManualResetEvent _Event = new ManualResetEvent(false);
       private static System.Exception _SocketException;
       #endregion

    }

}
