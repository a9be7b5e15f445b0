using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using uPLibrary.Networking.M2Mqtt;
using uPLibrary.Networking.M2Mqtt.Messages;
using uPLibrary.Networking.M2Mqtt.Net;
using VALDENOR.CloudClient;
using VALDENOR.CloudClient.MqttR;
using VALDENOR.CloudClient.MqttR.Serialization;
using VALDENOR.Core.Settings.Configs;
using VALDENOR.Stubs.WGM110;
using VALDENOR.Wlan.WGM110;
using Xunit;

namespace VALDENOR.Tests
{
    /// <summary>
    /// The cloud link through a mosquitto broker started on 127.0.0.1; the test plays the WLAN
    /// module's endpoint calls over a local TCP socket.
    /// </summary>
    public class CloudMqttTests : IDisposable
    {
        private readonly Process broker;
        private readonly int port;
        private TcpClient socket;

        public CloudMqttTests()
        {
            // Binding to port 0 lets the system pick a free port; the listener is stopped so that
            // mosquitto can take that port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            string mosquitto = File.Exists("/usr/sbin/mosquitto") ? "/usr/sbin/mosquitto" : "mosquitto";
            broker = Process.Start(new ProcessStartInfo(mosquitto, "-p " + port) { UseShellExecute = false, RedirectStandardError = true });
            // Tries up to 50 times, 100 ms apart (about 5 s), until the broker accepts a
            // connection; if it never does, the constructor still returns and the tests fail when
            // they connect.
            for (int i = 0; i < 50; i++)
            {
                try { new TcpClient("127.0.0.1", port).Close(); return; }
                catch (SocketException) { Thread.Sleep(100); }
            }
        }

        public void Dispose()
        {
            if (socket != null) socket.Close();
            // Waiting for the exit means the broker has ended before Dispose returns.
            broker.Kill();
            broker.WaitForExit();
        }

        /// <summary>
        /// Plays the module's connect call with a fixed endpoint of 1, the same number Pump passes
        /// on; a refused connection throws SocketException instead of returning false.
        /// </summary>
        private bool ConnectToServer(string ip, int serverPort, out byte endpoint)
        {
            endpoint = 1;
            socket = new TcpClient(ip, serverPort);
            return true;
        }

        private void Pump(WGM110MqttChannel channel)
        {
            var buffer = new byte[512];
            int n;
            try
            {
                // Read returns 0 once the broker closes the connection, and throws once the socket
                // is closed here; either way the loop ends quietly.
                while ((n = socket.GetStream().Read(buffer, 0, buffer.Length)) > 0)
                {
                    var data = new byte[n];
                    Array.Copy(buffer, data, n);
                    channel.OnWIFIDataReceived(1, data);
                }
            }
            catch (Exception) { }
        }

        [Fact]
        public void PublishedReadingComesBackOnTheSubscribedTopic()
        {
            var channel = new WGM110MqttChannel("127.0.0.1", port, ConnectToServer,
                (ep, data) => { socket.GetStream().Write(data, 0, data.Length); return true; },
                ep => { socket.Close(); return true; });
            var client = new MqttClient(channel);
            var received = new ManualResetEvent(false);
            MqttMsgPublishEventArgs message = null;
            client.MqttMsgPublishReceived += (s, e) => { message = e; received.Set(); };
            // Subscribed before the connection, as the cloud client does for its reply topic.
            client.Subscribe(new string[] { "SER/DEV/SN1/IO" }, new byte[] { 0 });
            channel.Connect();
            // Pump starts only after Connect, because socket is set by ConnectToServer during
            // Connect.
            new Thread(() => Pump(channel)) { IsBackground = true }.Start();

            Assert.Equal(MqttMsgConnack.CONN_ACCEPTED, client.WGM110Connect("SN1", "user", "pw", true, 2, true, "DEV/VALDENOR/LW/SN1", "SN1", true, 10));
            Thread.Sleep(200);
            client.Publish("SER/DEV/SN1/IO", Encoding.UTF8.GetBytes("12.345 kPa"), 1, false);

            Assert.True(received.WaitOne(5000));
            Assert.Equal("SER/DEV/SN1/IO", message.Topic);
            Assert.Equal("12.345 kPa", Encoding.UTF8.GetString(message.Message));
            bool closed = false;
            client.ConnectionClosed += (s, e) => closed = true;
            client.Disconnect();
            // This holds only if the ConnectionClosed handler has run by the time Disconnect
            // returns.
            Assert.True(closed);
            Assert.False(client.IsConnected);
        }

        [Fact]
        public void TwoRequestsOfDifferentResultTypesEachTakeTheirOwnReply()
        {
            using (WifiModuleOnCom1 wifi = new WifiModuleOnCom1(new Wgm110StandIn.Network { Ssid = "Lab-AP" }))
            {
                Assert.True(WifiModule.Entity.Open(WLANSettings.DefaultStaticIP, WLANSettings.DefaultStaticNetmask,
                    WLANSettings.DefaultStaticGateway, true, "Lab-AP", "secret1"));
                for (int i = 0; i < 50 && !WifiModule.Entity.Connected; i++) Thread.Sleep(100);
                // The service answers once both requests are in: the refresh first, the interval after it.
                var serializer = new ProtobufSerializer();
                var channel = new WGM110MqttChannel("127.0.0.1", port, ConnectToServer,
                    (ep, data) => { socket.GetStream().Write(data, 0, data.Length); return true; },
                    ep => { socket.Close(); return true; });
                var service = new MqttClient(channel);
                var requests = new List<object[]>();
                service.MqttMsgPublishReceived += (s, e) =>
                {
                    // Each request is read as five strings: the fifth names the method, and the
                    // third is handed back with the reply.
                    requests.Add(serializer.Deserialize(e.Message, new Type[] { typeof(string), typeof(string), typeof(string), typeof(string), typeof(string) }));
                    if (requests.Count < 2) return;
                    // The replies go out in the same order whichever request arrives first, with
                    // 200 ms between them, so each requester must match its reply rather than take
                    // the next one.
                    foreach (object[] request in requests.FindAll(r => (string)r[4] == "Refresh").Concat(requests.FindAll(r => (string)r[4] == "Interval")))
                    {
                        object result = (string)request[4] == "Refresh" ? (object)new MQResponse<OnlineData>(new OnlineData { OrganizationName = "Lab" }) : new MQResponse<bool>(true);
                        service.Publish("@@/DT/SN1/200", serializer.Serialize(request[2], result), 0, false);
                        Thread.Sleep(200);
                    }
                };
                service.Subscribe(new string[] { "@/ES" }, new byte[] { 0 });
                channel.Connect();
                new Thread(() => Pump(channel)) { IsBackground = true }.Start();
                Assert.Equal(MqttMsgConnack.CONN_ACCEPTED, service.WGM110Connect("ES", "user", "pw", true, 0, false, "", "", true, 10));

                // TimeoutOnRequesting bounds each TryInvoke to 5 s. The service replies only once
                // both requests are in, so the two calls must be pending together, which is why
                // Refresh runs on its own thread.
                var client = new MqttRClient(new MqttBorkerOptions("127.0.0.1", port, "user", "pw") { Will = new LWT { Topic = "DEV/DT/LW/SN1", Message = "SN1" } }, "DT", "SN1") { TimeoutOnRequesting = 5000 };
                Assert.Equal(MqttMsgConnack.CONN_ACCEPTED, client.Connect());
                Thread.Sleep(200);
                MQResponse<OnlineData> relation = null;
                var refresh = new Thread(() => client.TryInvoke("ES", "Hub", "Refresh", new object[0], out relation));
                refresh.Start();
                MQResponse<bool> interval;
                bool answered = client.TryInvoke("ES", "Hub", "Interval", new object[0], out interval);
                refresh.Join();
                client.Dispose();
                service.Disconnect();

                Assert.True(answered);
                Assert.True(interval.ResponseData);
                // relation is written on the refresh thread; the Join above ensures that write is
                // done before it is read.
                Assert.Equal("Lab", relation.ResponseData.OrganizationName);
            }
        }
    }
}
