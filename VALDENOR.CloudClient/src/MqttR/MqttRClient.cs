/*
 * Runs MQTT over a WGM110 Wi-Fi module: Connect builds a channel whose connect, send and close go
 * through the module, feeds the module's received data into that channel, and subscribes to
 * "@@/{DeviceType}/{ClientId}/#". Recevier passes messages whose topic root is "@@" to
 * RPCReceviedEvent and all others to MqttRReceviedEvent. TryInvoke publishes a serialized request
 * to "@/"+target and waits on RPCReceviedEvent for the reply carrying its request id. Publish,
 * Subscribe, Unsubscribe and Disconnect use the client created by Connect, so Connect must run
 * first. When the connection closes, the client can reconnect by itself.
 */
using System;
using System.Net.Sockets;
using System.Threading;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using uPLibrary.Networking.M2Mqtt;
using uPLibrary.Networking.M2Mqtt.Messages;
using VALDENOR.CloudClient.MqttR.Serialization;
using VALDENOR.Communication;
using VALDENOR.Wlan.WGM110;
using uPLibrary.Networking.M2Mqtt.Net;

namespace VALDENOR.CloudClient.MqttR
{
    public class MqttRClient : IDisposable
    {
        /// <summary>
        /// Replaced by a new channel on every Connect. Entity_OnWGM_WifiModuleDataReceived passes
        /// module data to whichever channel is current.
        /// </summary>
        uPLibrary.Networking.M2Mqtt.Net.WGM110MqttChannel channel = null;
        uPLibrary.Networking.M2Mqtt.MqttClient mqttClient = null;

        public delegate void MqttRConnectionClosedHandler(object sender, EventArgs e);
        public event MqttRConnectionClosedHandler MqttRConnectionClosedEvent;

        public delegate void MqttRReConnectedHandler(object sender);
        public event MqttRReConnectedHandler MqttRReConnectedEvent;

        public delegate void OnRPCReceviedHandler(object sender, MqttMsgPublishEventArgs e);
        public event OnRPCReceviedHandler RPCReceviedEvent;

        public delegate void MqttRReceviedHandler(object sender, MqttMsgPublishEventArgs e);
        public event MqttRReceviedHandler MqttRReceviedEvent;

        /// <summary>
        /// TryInvoke uses this both to encode requests and to decode replies, so replacing it
        /// changes the wire format in both directions.
        /// </summary>
        ISerializer serializer = new ProtobufSerializer();

        string devicetype;
        public string DeviceType
        {
            get { return this.devicetype; }
            set { this.devicetype = value; }
        }

        /// <summary>
        /// Milliseconds TryInvoke waits for a matching reply before it gives up.
        /// </summary>
        int timeoutOnRequesting = 1000;
        public int TimeoutOnRequesting
        {
            get { return this.timeoutOnRequesting; }
            set { this.timeoutOnRequesting = value; }
        }

        string _clientId = string.Empty;
        public string ClientId { get { return _clientId; } private set { _clientId = value; } }

        public ISerializer Serializer { get { return serializer; } set { serializer = value; } }

        public uPLibrary.Networking.M2Mqtt.MqttClient MqttClient { get { return mqttClient; } private set { mqttClient = value; } }

        MqttBorkerOptions mqttBrokerOptions = new MqttBorkerOptions();

        /// <summary>
        /// Milliseconds to sleep between reconnect attempts in MqttClient_ConnectionClosed.
        /// </summary>
        int autoReconnectPeriod = 5000;
        public int AutoReconnectPeriod { get { return this.autoReconnectPeriod; } set { this.autoReconnectPeriod = value; } }

        bool autoReconnect = true;
        public bool AutoReconnect { get { return this.autoReconnect; } set { this.autoReconnect = value; } }

        /// <summary>
        /// False before the first Connect and after Dispose, because mqttClient is null then.
        /// </summary>
        public bool IsConnected
        {
            get
            {
                return mqttClient != null ? mqttClient.IsConnected : false;
            }
        }

        public MqttRClient(MqttBorkerOptions brokerOptions, string clientID) : this(brokerOptions, string.Empty, clientID) { }

        public MqttRClient(MqttBorkerOptions brokerOptions, string devType, string clientID)
        {
            this.mqttBrokerOptions = brokerOptions;
            this.DeviceType = devType;
            this.ClientId = clientID;
        }

        /// <summary>
        /// Raises the closed event first. If AutoReconnect is set, it retries Connect until the
        /// broker accepts, and only then raises the reconnected event. This blocks the thread that
        /// reported the close and has no retry limit. An exception from Connect leaves the loop and
        /// propagates.
        /// </summary>
        void MqttClient_ConnectionClosed(object sender, EventArgs e)
        {
            if (MqttRConnectionClosedEvent != null)
            {
                MqttRConnectionClosedEvent(sender, e);
            }
            if (AutoReconnect)
            {
                // Connect returns 1 when the channel cannot connect, and otherwise returns the
                // broker's CONNACK code, so both cases lead to another try.
                while (Connect() != MqttMsgConnack.CONN_ACCEPTED)
                {
                    Thread.Sleep(AutoReconnectPeriod);
                }
                if (MqttRReConnectedEvent != null)
                {
                    MqttRReConnectedEvent(sender);
                }
            }
        }

        /// <summary>
        /// Returns the CONNACK code, or 1 if the module channel fails to connect. Any other
        /// exception closes the channel, unhooks the module handler and is rethrown. CloudEndpoint
        /// receives the channel endpoint on success and 255 wherever the connection is abandoned.
        /// </summary>
        public byte Connect()
        {
            try
            {
                mqttClient = null;
                {
                    channel = new uPLibrary.Networking.M2Mqtt.Net.WGM110MqttChannel(mqttBrokerOptions.HostName, mqttBrokerOptions.Port, Wlan.WGM110.WifiModule.Entity.ConnectToServer, Wlan.WGM110.WifiModule.Entity.Send, Wlan.WGM110.WifiModule.Entity.CloseEndpoint);
                }
                // Removing before adding keeps a single copy of this handler on the module event
                // when Connect runs again, for example from the reconnect loop.
                Wlan.WGM110.WifiModule.Entity.OnWGM_WifiModuleDataReceived -= new OnWGM_WifiModuleDataReceivedEventHandler(Entity_OnWGM_WifiModuleDataReceived);
                Wlan.WGM110.WifiModule.Entity.OnWGM_WifiModuleDataReceived += new OnWGM_WifiModuleDataReceivedEventHandler(Entity_OnWGM_WifiModuleDataReceived);
                mqttClient = new uPLibrary.Networking.M2Mqtt.MqttClient(channel);
                mqttClient.ConnectionClosed += new uPLibrary.Networking.M2Mqtt.MqttClient.ConnectionClosedEventHandler(MqttClient_ConnectionClosed);
                mqttClient.MqttMsgPublishReceived += new uPLibrary.Networking.M2Mqtt.MqttClient.MqttMsgPublishEventHandler(Recevier);
                // For example, DeviceType "meter" and ClientId "42" give "@@/meter/42/#" at QoS 0.
                // The subscription is requested before the channel connects.
                string topic = string.Format("@@/{0}/{1}/#", DeviceType, ClientId);
                mqttClient.Subscribe(new string[] { topic }, new byte[] { 0 });
                try
                {
                    channel.Connect();
                    Communication.Comm.CommClients.CloudEndpoint = channel.Endpoint;
                }
                catch
                {
                    Communication.Comm.CommClients.CloudEndpoint = 255;
                    channel.Close();
                    return 1;
                }
                {
                    // After a 200 ms pause it polls the module every 500 ms for up to about 5 s.
                    // When the time runs out the loop simply ends, and the broker's CONNACK below
                    // decides the outcome. Subtracting TickCount values stays correct across int
                    // wrap-around.
                    int startTicks = Environment.TickCount;
                    Thread.Sleep(200);
                    while (!Wlan.WGM110.WifiModule.Entity.IsConnect(channel.Endpoint))
                    {
                        int elapsed = Environment.TickCount - startTicks;
                        if (elapsed > 5000) break;
                        if (Wlan.WGM110.WifiModule.LogEnable)
                            SelreFen.IO.Log.LogHelper.WriteInfo(typeof(MqttRClient), string.Format("IsConnect: {0}, {1}ms", channel.Endpoint, elapsed));
                        Thread.Sleep(500);
                    }
                }
                // Broker options supply the credentials, will message, clean-session flag and
                // keep-alive period.
                byte ret = mqttClient.WGM110Connect(ClientId, mqttBrokerOptions.Username, mqttBrokerOptions.Password, true, mqttBrokerOptions.Will.QosLevel, mqttBrokerOptions.Will.Flag, mqttBrokerOptions.Will.Topic, mqttBrokerOptions.Will.Message, mqttBrokerOptions.CleanSession, mqttBrokerOptions.KeepAlivePeriod);
                if (ret != MqttMsgConnack.CONN_ACCEPTED)
                {
                    Communication.Comm.CommClients.CloudEndpoint = 255;
                    channel.Close();
                }
                return ret;
            }
            catch (Exception ex)
            {
                // The handler is removed so that a failed attempt no longer forwards module data
                // to a closed channel.
                if (channel != null)
                {
                    Communication.Comm.CommClients.CloudEndpoint = 255;
                    channel.Close();
                }
                Wlan.WGM110.WifiModule.Entity.OnWGM_WifiModuleDataReceived -= new OnWGM_WifiModuleDataReceivedEventHandler(Entity_OnWGM_WifiModuleDataReceived);
                throw ex;
            }
        }

        /// <summary>
        /// Throws if Connect has never run, since mqttClient is still null.
        /// </summary>
        public void Disconnect()
        {
            mqttClient.Disconnect();
        }

        /// <summary>
        /// Publishes [DeviceType, ClientId, requestUID, hubName, functionName, args...] at QoS 0,
        /// not retained, to "@/"+target. Returns true only if a reply with the same id and Status
        /// OK arrives within TimeoutOnRequesting. A timeout, a non-OK status, a decode failure or a
        /// publish error all return false, with value left at default(T).
        /// </summary>
        public bool TryInvoke<T>(string target, string hubName, string functionName, object[] arguments, out T value)
        {
            value = default(T);
            if (!IsConnected) return false;
            var requestUID = vGuid.New();
            var topicAsTarget = "@/" + target;
            bool exceptionOnMessageHandling = false;
            TopicParser topic = null;
            OnRPCReceviedHandler rpcToken = null;
            T ret = default(T);
            using (var semaphore = new AutoResetEvent(false))
            {
                try
                {
                    // The handler runs on the MQTT receive thread. It hands its result back
                    // through the captured ret and exceptionOnMessageHandling, which are read only
                    // after the wait returns.
                    if (rpcToken == null) rpcToken = (s, e) =>
                    {
                        var supportedResultTypes = new Type[] { typeof(string), typeof(T) };
                        try
                        {
                            // Only the first element is decoded, as the request id string. A
                            // message that cannot be parsed sets the flag and signals, which ends
                            // this call at once with false.
                            var values = Serializer.Deserialize(e.Message, new Type[] { typeof(string) });
                            topic = new TopicParser(e.Topic);
                            // Every caller shares RPCReceviedEvent, so replies meant for other
                            // requests, whose results may be of other types, are ignored here
                            // before the result is read.
                            if (values[0].ToString() == requestUID)
                            {
                                try
                                {
                                    // The reply layout is [request id, result], so the second
                                    // element is cast to T.
                                    values = Serializer.Deserialize(e.Message, supportedResultTypes);
                                    // NoContent neither sets the flag nor signals. Any other
                                    // non-OK status sets the flag without signalling. In both
                                    // cases the call runs to the timeout and returns false.
                                    if (topic.Status == StatusCode.OK)
                                    {
                                        ret = (T)values[1];
                                        semaphore.Set();
                                    }
                                    else if (topic.Status == StatusCode.NoContent)
                                    {
                                    }
                                    else
                                    {
                                        exceptionOnMessageHandling = true;
                                    }
                                }
                                catch
                                {
                                    exceptionOnMessageHandling = true;
                                    semaphore.Set();
                                }
                            }
                        }
                        catch
                        {
                            exceptionOnMessageHandling = true;
                            semaphore.Set();
                        }
                    };
                    // The handler is attached before publishing so that a fast reply is not
                    // missed. The finally block detaches it on every exit path.
                    RPCReceviedEvent += rpcToken;
                    // With null arguments the frame holds only the five header fields.
                    if (arguments == null) arguments = new object[] { };
                    var valuesToInvoke = new List<object> { DeviceType, ClientId, requestUID, hubName, functionName };
                    valuesToInvoke.AddRange(arguments);
                    byte[] bytes = Serializer.Serialize(valuesToInvoke.ToArray());
                    MqttClient.Publish(topicAsTarget, bytes, 0, false);
                    if (semaphore.WaitOne(TimeoutOnRequesting, false))
                    {
                        if (!exceptionOnMessageHandling)
                        {
                            value = ret;
                            return true;
                        }
                        // This exception and the timeout exception below are both caught by the
                        // catch further down and become a false return, so callers never see them.
                        throw new Exception("Throw Exception when handling message(Deserialized or Server-exception).");
                    }
                    else
                    {
                        throw new Exception(string.Format("Requesting timeout: {0} Milliseconds.", TimeoutOnRequesting));
                    }
                }
                catch (Exception)
                {
                    return false;
                }
                finally
                {
                    RPCReceviedEvent -= rpcToken;
                }
            }
        }

        /// <summary>
        /// A "@@" message reaches RPC handlers only while some TryInvoke is waiting. Otherwise it
        /// falls through to MqttRReceviedEvent. Exceptions from topic parsing or from handlers are
        /// swallowed, so they never propagate into the MQTT client's receive path.
        /// </summary>
        void Recevier(object sender, MqttMsgPublishEventArgs e)
        {
            try
            {
                TopicParser topic = new TopicParser(e.Topic);
                if (topic.Root == "@@" && RPCReceviedEvent != null)
                {
                    RPCReceviedEvent(sender, e);
                }
                else
                {
                    if (MqttRReceviedEvent != null)
                        MqttRReceviedEvent(sender, e);
                }
            }
            catch { }
        }

        /// <summary>
        /// Uses the library's default QoS and retain.
        /// </summary>
        public void Publish(string topic, byte[] message)
        {
            mqttClient.Publish(topic, message);
        }

        public void Publish(string topic, byte[] message, byte qosLevel, bool retain)
        {
            mqttClient.Publish(topic, message, qosLevel, retain);
        }

        public void Subscribe(string[] topic, byte[] qosLevel)
        {
            mqttClient.Subscribe(topic, qosLevel);
        }

        public void Unsubscribe(string[] topic)
        {
            mqttClient.Unsubscribe(topic);
        }

        /// <summary>
        /// Any failure yields default(T), which cannot be told apart from a genuine default result.
        /// </summary>
        public T Invoke<T>(string target, string hubName, string functionName, params object[] arguments)
        {
            T value = default(T);
            TryInvoke(target, hubName, functionName, arguments, out value);
            return value;
        }

        /// <summary>
        /// The result is discarded; only success or failure is reported.
        /// </summary>
        public bool TryInvoke(string target, string hubName, string functionName, params object[] arguments)
        {
            object value = null;
            return TryInvoke(target, hubName, functionName, arguments, out value);
        }

        /// <summary>
        /// Attached to the module event in Connect. It forwards every endpoint and data pair to the
        /// current channel.
        /// </summary>
        void Entity_OnWGM_WifiModuleDataReceived(byte endpoint, byte[] data)
        {
            channel.OnWIFIDataReceived(endpoint, data);
        }

        #region IDisposable
        /// <summary>
        /// It detaches from mqttClient before disconnecting, so a closing notification can no
        /// longer reach MqttClient_ConnectionClosed and start the reconnect loop. RPCReceviedEvent
        /// is not cleared here.
        /// </summary>
        public void Dispose()
        {
            MqttRConnectionClosedEvent = null;
            MqttRReceviedEvent = null;
            MqttRReConnectedEvent = null;
            mqttClient.ConnectionClosed -= new uPLibrary.Networking.M2Mqtt.MqttClient.ConnectionClosedEventHandler(MqttClient_ConnectionClosed);
            mqttClient.MqttMsgPublishReceived -= new uPLibrary.Networking.M2Mqtt.MqttClient.MqttMsgPublishEventHandler(Recevier);
            if (mqttClient.IsConnected)
            {
                mqttClient.Disconnect();
            }
            mqttClient = null;
        }
        #endregion
    }
}
