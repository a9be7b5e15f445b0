/*
 * Sends raw HTTP request bytes through the WiFi module and waits for the reply. One lazily created
 * instance subscribes to the module's data event. Request and Download each follow the same steps:
 * connect and store the endpoint, reset the event, clear the buffer, send, wait up to TIMEOUT for
 * the handler to signal, then close the endpoint. Both methods share one receive buffer and one
 * event, so the handler's signal only has meaning for the call that is currently waiting.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using VALDENOR.Wlan.WGM110;

namespace VALDENOR.RemoteUpdater
{
    public class HttpHelper
    {
        /// <summary>
        /// Lock object that guards only the first creation of the instance.
        /// </summary>
        private static object syncObj = new object();
        private static HttpHelper _entity = null;
        public static HttpHelper Entity
        {
            get
            {
                // Double-checked creation: the outer test avoids taking the lock once the instance
                // exists, and the inner test stops two threads that both passed the outer test
                // from creating two instances.
                if (_entity == null)
                {
                    lock (syncObj)
                    {
                        if (_entity == null)
                        {
                            _entity = new HttpHelper();
                        }
                    }
                }
                return _entity;
            }
        }

        /// <summary>
        /// Milliseconds each call waits on the response event before giving up.
        /// </summary>
        private const int TIMEOUT = 5000;
        public const int PACKSIZE = 1024;
        /// <summary>
        /// 0xFF means no open endpoint, so incoming data on that number matches neither branch of
        /// the handler.
        /// </summary>
        byte _httpRemoteInfoEndpoint = 0xFF;//通道号
        byte _httpDownloadingEndpoint = 0xFF;//通道号
        /// <summary>
        /// Manual reset: once set, the event stays signalled until Reset, which is why each call
        /// resets it before sending.
        /// </summary>
        ManualResetEvent _responseEvent = new ManualResetEvent(false);
        List<byte> _receiveBuffer = new List<byte>();

        /// <summary>
        /// Position in the receive buffer where the header-ending CRLFCRLF starts, as found by the
        /// handler.
        /// </summary>
        int _downloadIndex = 0;
        /// <summary>
        /// Number of body bytes Download expects, so the handler knows when the response is
        /// complete.
        /// </summary>
        long _packRealCount = 0;
        private HttpHelper()
        {
            // The subscription is made once, because the constructor runs only for the single
            // instance.
            WifiModule.Entity.OnWGM_WifiModuleDataReceived += Entity_OnWGM_WifiModuleDataReceived;
        }

        private void Entity_OnWGM_WifiModuleDataReceived(byte endpoint, byte[] data)
        {
            // Each chunk is added to the buffer and the whole buffer is decoded again. The reply
            // counts as complete only when it opens with a 200 status line and ends with the
            // zero-length final chunk of chunked encoding. Any other status never signals, and the
            // wait times out.
            if (endpoint == _httpRemoteInfoEndpoint)
            {
                _receiveBuffer.AddRange(data);
                var message = Encoding.UTF8.GetString(_receiveBuffer.ToArray(), 0, _receiveBuffer.Count);
                if (message.StartsWith("HTTP/1.1 200 OK") && message.EndsWith("0\r\n\r\n"))
                    _responseEvent.Set();
            }
            else if (endpoint == _httpDownloadingEndpoint)
            {
                _receiveBuffer.AddRange(data);
                if (_receiveBuffer.Count >= 4)
                {
                    for (int i = 0; i <= _receiveBuffer.Count - 4; i++)
                    {
                        // Searches for the blank line that ends the HTTP headers.
                        if (_receiveBuffer[i] == '\r' && _receiveBuffer[i + 1] == '\n' && _receiveBuffer[i + 2] == '\r' && _receiveBuffer[i + 3] == '\n')
                        {
                            // Signals only when the headers plus the full body are buffered.
                            // Example: terminator at i=200 with 1024 expected bytes needs Count >=
                            // 200+4+1024 = 1228.
                            if (_receiveBuffer.Count >= i + 4 + _packRealCount)
                            {
                                _downloadIndex = i;
                                _responseEvent.Set();
                            }
                            // Stops at the first terminator, so body bytes that happen to contain
                            // CRLFCRLF are never taken as the header end.
                            break;
                        }
                    }
                }
            }
        }


        /// <summary>
        /// 发送http请求
        /// </summary>
        /// <param name="host"></param>
        /// <param name="port"></param>
        /// <param name="telegram"></param>
        /// <param name="response"></param>
        /// <returns>是否发送成功</returns>
        internal bool Request(string host, int port, byte[] telegram, out string response)
        {
            bool ret = false;
            response = string.Empty;
            // The out argument writes the endpoint field directly, so the handler starts routing
            // data to this call as soon as the connect returns.
            if (WifiModule.Entity.ConnectToServer(host, port, out _httpRemoteInfoEndpoint))
            {
                VALDENOR.Communication.Comm.CommClients.RUpdateInfoEndpoint = _httpRemoteInfoEndpoint;
                // Reset and clear come before Send, so the reply builds up from an empty buffer
                // and a signal from an earlier call cannot end this wait.
                _responseEvent.Reset();
                _receiveBuffer.Clear();
                if (WifiModule.Entity.Send(_httpRemoteInfoEndpoint, telegram))
                {
                    // On timeout the response stays empty and the method returns false.
                    if (_responseEvent.WaitOne(TIMEOUT, false))
                    {
                        response = Encoding.UTF8.GetString(_receiveBuffer.ToArray(), 0, _receiveBuffer.Count);
                        ret = true;
                    }
                }
            }

            // Cleanup runs whether or not the exchange succeeded. Resetting to 0xFF stops later
            // data on that endpoint number from being appended.
            if (_httpRemoteInfoEndpoint != 0xFF)
            {
                WifiModule.Entity.CloseEndpoint(_httpRemoteInfoEndpoint);
                _httpRemoteInfoEndpoint = 0xFF;
            }
            return ret;
        }

        internal bool Download(string host, int port, byte[] telegram, long start, long end, out byte[] response)
        {
            bool ret = false;
            // A zeroed PACKSIZE array is what the caller receives if the download fails.
            response = new byte[PACKSIZE];
            if (WifiModule.Entity.ConnectToServer(host, port, out _httpDownloadingEndpoint))
            {
                VALDENOR.Communication.Comm.CommClients.RUpdateDownloadEndpoint = _httpDownloadingEndpoint;
                _downloadIndex = 0;
                // The range is inclusive: start 0, end 1023 gives 1024 bytes.
                _packRealCount = (end - start + 1);
                _responseEvent.Reset();
                _receiveBuffer.Clear();
                if (WifiModule.Entity.Send(_httpDownloadingEndpoint, telegram))
                {
                    // Success also requires the handler to have recorded a nonzero header-end
                    // position.
                    if (_responseEvent.WaitOne(TIMEOUT, false) && _downloadIndex > 0)
                    {
                        // The body starts 4 bytes after the terminator. Example: index 200 with
                        // 1024 bytes copies buffer positions 204 through 1227.
                        response = _receiveBuffer.GetRange(_downloadIndex + 4, (int)_packRealCount).ToArray();
                        ret = true;
                    }
                }
            }
            if (_httpDownloadingEndpoint != 0xFF)
            {
                WifiModule.Entity.CloseEndpoint(_httpDownloadingEndpoint);
                _httpDownloadingEndpoint = 0xFF;
            }
            return ret;
        }
    }
}
