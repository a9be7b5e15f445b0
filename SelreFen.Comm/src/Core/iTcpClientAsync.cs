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
            // The event, flag and exception are held per call, so Connect calls running at once
            // do not see each other's results.
            ConnectState state = new ConnectState();
            state.Client = client;
            string  host   =Convert.ToString( ipEndPoint.Address );
            int     port   =ipEndPoint.Port;
            client.BeginConnect(ipEndPoint,CallBackMethod,state);
            bool    isWaitOne;
            // Waits at most timeoutMilliseconds; a true result only means the callback finished,
            // not that the connection succeeded.
            isWaitOne=state.Event.WaitOne( timeoutMilliseconds ,false);
            if(isWaitOne)
            {
                if(state.IsConnected )
                {
                    return client;
                }
                // Reached only when the callback ran and EndConnect threw, so this rethrows the
                // exception it stored; the original stack trace is replaced by this throw site.
                throw state.SocketException;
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
            ConnectState state = asyncresult.AsyncState as ConnectState;
            try
            {
                 state.IsConnected   =false;
                Socket client = state.Client;
                if(null!=client)
                {
                
                    client.EndConnect(asyncresult);
                    state.IsConnected=true; 
                }
            }
            catch (Exception e)
            {
                 state.IsConnected   =false;
                 state.SocketException = e;
            }
            finally
            {
              // Set in finally so the waiting Connect is released on success and on failure alike.
              state.Event.Set();
            }
       }
       #endregion
       #region (Property/Field) Member
       private class ConnectState
       {
           public Socket Client;
           public ManualResetEvent Event = new ManualResetEvent(false);
           public volatile bool IsConnected;
           public System.Exception SocketException;
       }
       #endregion

    }

}
