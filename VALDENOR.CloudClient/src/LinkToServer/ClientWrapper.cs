/*
 * Keeps one MQTT link between this device and the server. Enable builds the client with a retained
 * will and starts two background threads, Connecting and TimingUpLoad. Connecting retries the
 * broker connection, calls the remote Register and Online methods, subscribes, loads the relation
 * list, then sets the shared upload event that frees TimingUpLoad to publish LiveData at the set
 * interval. ConnectBreak and an ES will message in Received both reset that event and start a
 * fresh Connecting thread. Received handles each message on its own thread and dispatches SCPI
 * commands, relation changes and QR bind requests. Disable stops the threads, publishes the
 * offline notice and discards the client.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Text;
using System.Threading;
using System.Linq;
using VALDENOR.CloudClient.MqttR;
using uPLibrary.Networking.M2Mqtt.Messages;
using VALDENOR.CloudClient.MqttR.Serialization;
using VALDENOR.Wlan.WGM110;
using VALDENOR.Communication.Comm;
using SelreFen.IO.Log;
using ZXing.QrCode.Internal;
using ZXing.QrCode;
using VALDENOR.Core;


namespace VALDENOR.CloudClient.LinkToServer
{
    public static class ClientWrapper
    {
        #region Events

        /// <summary>
        /// Raised by the Devstate setter with the new state, on whichever thread made the change.
        /// </summary>
        public static event OnClientStateChangedEventHandler OnClientStateChanged;

        /// <summary>
        /// Raised after the relation list changes: on a successful Refresh, on a relation message
        /// in Received, and in DeleRelation.
        /// </summary>
        public static event OnDevRelationRefleshhandle DevRelationReflesh;

        /// <summary>
        /// Raised on every assignment to QRcodeRequestInfo, including assignment to null.
        /// </summary>
        public static event OnQRcodeRequestInfoChangedEventHandler OnQRcodeRequestInfoChanged;

        #endregion

        public const string TARGET_ES = "ES";//目标角色为es

        /// <summary>
        /// Null until Enable and again after Disable; SetUploadInterval and ResponseQRRequest use
        /// it without a null check, so call them only between the two.
        /// </summary>
        public static MqttRClient Client;//Mqtt客户端
        /// <summary>
        /// Replaced wholesale by Refresh, set to null by DeleRelation, and rebuilt as an empty
        /// OnlineData by SortUserInfo; readers must allow null.
        /// </summary>
        public static OnlineData devRelation;//部门信息
        public static int CurrentIndex = 0;
        
        private static object lockObj_State = new object();

        private static DevState _Devstate;
        public static DevState Devstate { 

            get { return _Devstate; }
            set 
            {
                // The lock covers only the write; the event is raised afterwards with the field's
                // current value, on the thread that set the state.
                lock (lockObj_State)
                {
                    _Devstate = value;
                }
                if (OnClientStateChanged != null)
                    OnClientStateChanged(_Devstate);

            }
        }

        private static LinkClient _client;
        private static string clientId;//设备id
        private static string DevType;//类型
        /// <summary>
        /// Set by DisposeConnectThread; Connecting returns when it sees true, so it must be cleared
        /// before a new Connecting thread starts.
        /// </summary>
        private static bool isNeedDisConnect = false;//是否需要断开连接
        public const string MQ_HUB_NAME = "DeviceMqHub";//mq服务名称

        public const string MQ_METHOD_NAME_REGISTER = "DeviceRegister";//注册函数名称

        public const string MQ_METHOD_NAME_ONLINE = "Online";//上线函数名称

        public const string MQ_METHOD_NAME_REFRESH = "RefreshFollowInfo";//刷新关系函数名称

        public const string MQ_METHOD_NAME_RESET = "Reset";//忽略关联函数名称

        public const string MQ_METHOD_NAME_SETINTERVAL = "SetInterval";//设置上传间隔名称

        public const string MQ_METHOD_NAME_QRCODE = "QRCodeAddDeviceResponse";//应答扫码绑定函数名称

        

        private static MqttBorkerOptions options;
        private static LiveData ld = null;//实时数据模型

        private static bool isDisposeUpLoadThread = false;//是否释放上传线程

        /// <summary>
        /// Seconds between LiveData publishes; TimingUpLoad reads it during each wait and
        /// SetUploadInterval changes it.
        /// </summary>
        private static int uploadInterval = LinkProfile.UpdateInterval;//上传间隔

        private static Thread UploadThread;//上传线程
        private static Thread ConnectThread;//连接线程
        /// <summary>
        /// Starts unsignaled. Connecting sets it once online, and ConnectBreak or an ES will
        /// message resets it, so TimingUpLoad blocks in WaitOne while offline.
        /// </summary>
        private static ManualResetEvent _uploadManualResetEvent = new ManualResetEvent(false);

        private static int failCount = 0;//连接失败计算

        /// <summary>
        /// One-shot gate for QR bind requests: Received takes a QR message only while this is true
        /// and clears it before parsing.
        /// </summary>
        public static bool IsAcceptQRRequest = false;

        private static QRCodeAddDeviceModel _QRcodeRequestInfo = null;
        public static QRCodeAddDeviceModel QRcodeRequestInfo
        {
            get { return _QRcodeRequestInfo; }
            set
            {
                _QRcodeRequestInfo = value;
                if (OnQRcodeRequestInfoChanged != null)
                    OnQRcodeRequestInfoChanged();
            }
        }
        static ClientWrapper()
        {
            // The device serial number becomes the client id used in every topic and server call.
            clientId = Core.Settings.VALDENORHost.SerialNumber;
            devRelation = new OnlineData() { OrganizationName = LinkProfile.CompanyName == "" ? string.Empty : LinkProfile.CompanyName }; 
            Devstate = DevState.DisConnect;
            DevType = "VALDENOR";
        }



        /// <summary>
        /// 设备启用
        /// </summary>
        public static void Enable()
        {
            // Builds a fresh client and both worker threads; Disable undoes this, and Enable must
            // run again before reconnecting.
            WifiModule.LogEnable = LinkProfile.LogEnable;
            failCount = 0;
            Devstate = DevState.Connecting;
            //遗嘱信息
            LWT lwt = new LWT()
            {
                Flag = true,
                IsRetained = true,
                Topic = string.Format(DevTopics.PUBTopic_LW, DevType, clientId),
                Message = clientId,
                QosLevel = 2
            };
            // The will is handed to the broker on connect. If the link drops without a clean
            // disconnect, the broker publishes the serial number, retained, at QoS 2, on
            // DEV/VALDENOR/LW/<serial>.
            options = new MqttBorkerOptions()
            {
                HostName = LinkProfile.ServerIP,
                Port = LinkProfile.ServerPort,
                Username = LinkProfile.UserName,
                Password = LinkProfile.Password,
                Will = lwt,
                KeepAlivePeriod = (ushort)LinkProfile.KeepAlivePeriod,
                CleanSession = true
            };
            Client = new MqttRClient(options, DevType, clientId);
            // LinkProfile holds the timeout in seconds and the client takes milliseconds, so 10
            // becomes 10000.
            Client.TimeoutOnRequesting = LinkProfile.TimeoutOnRequesting * 1000;
            // ConnectBreak handles reconnection by starting a new Connecting thread; the client
            // does not reconnect on its own.
            Client.AutoReconnect = false;
            Client.MqttRReceviedEvent += new MqttRClient.MqttRReceviedHandler(Received);
            //开启线程上传
            isDisposeUpLoadThread = false;
            // Starts now but blocks on _uploadManualResetEvent until Connecting reports the device
            // online.
            UploadThread = new Thread(TimingUpLoad);
            UploadThread.IsBackground = true;
            UploadThread.Start();
            //开启线程连接
            isNeedDisConnect = false;
            //进行连接
            ConnectThread = new Thread(Connecting);
            ConnectThread.IsBackground = true;
            ConnectThread.Start();
        }


        /// <summary>
        /// 连接服务器，并上线
        /// </summary>
        private static void Connecting()
        {
            // Runs in two phases: it retries the broker connection until it is accepted, then
            // registers and goes online. The thread ends after going online, when the link drops,
            // or when isNeedDisConnect is set.
            if (Client == null) return;
            //循环，直到连接上服务器
            while (!Client.IsConnected)
            {
                //若不需要联网
                if (isNeedDisConnect)
                {
                    return;
                }

                try
                {
                    byte returnValue = Client.Connect();
                    if (returnValue == MqttMsgConnack.CONN_ACCEPTED)//连接被接受
                    {
                        failCount = 0;
                        _client = new LinkClient(Client);
                        // Hooked on every accepted connection; ConnectBreak unhooks itself, so one
                        // handler stays attached per connection.
                        Client.MqttRConnectionClosedEvent += new MqttRClient.MqttRConnectionClosedHandler(ConnectBreak);
                        Devstate = DevState.ConnectedNotOnline;//标记为已连接未上线
                        // Under MQTT retained-message rules, an empty retained message removes any
                        // offline notice the will left on this topic after an earlier drop.
                        Client.Publish(string.Format(DevTopics.PUBTopic_LW, DevType, clientId), new byte[] { }, 2, true);//清除遗嘱保留消息，格式:DEV/VALDENOR/LW/设备ID
                        break;
                    }
                    else
                    {
                        if (LinkProfile.LogEnable)
                            LogHelper.WriteInfo(typeof(ClientWrapper), string.Format("Connection  Failed!!!!Connection ReturnValue is {0}!!! ServerName :{1}  ServerPort:{2}", returnValue, LinkProfile.ServerIP, LinkProfile.ServerPort));
                    }

                }
                catch (Exception e)
                {
                    if (LinkProfile.LogEnable)
                        LogHelper.WriteInfo(typeof(ClientWrapper), string.Format("Connection Failed With Exception!!!!!!!! {0}", e.ToString()));
                }
                // A failure counts whether it comes from a refused return code or an exception.
                // Attempts 1 to 19 are 3 seconds apart; from the 20th failure on, each retry waits
                // 5 minutes plus 3 seconds, until a success resets the count.
                failCount++;
                if (failCount >= 20)//连接失败达到20次时连接，除非手动
                {
                    Thread.Sleep(5 * 60 * 1000);
                }
                Thread.Sleep(3000);
            }
            // If the link drops during this phase the loop ends and the thread returns;
            // ConnectBreak then starts a new one.
            while (Client.IsConnected)
            {
                
                try
                {
                    //若不需要联网
                    if (isNeedDisConnect)
                    {
                        return;
                    }
                    // Registration runs once per outer pass; after it succeeds, Online is retried
                    // every 2 seconds until the server answers 200.
                    bool isRegisted = Registe();
                    while (isRegisted)
                    {
                        if (Online())
                        {
                            // Subscribes at QoS 0 to "Update", this device's IO topic and the ES
                            // will topic; Received acts on the last two.
                            Client.Subscribe(new string[] { "Update" }, new byte[] { 0 });
                            Client.Subscribe(new string[] { string.Format(DevTopics.SUBTopic_IO, clientId), DevTopics.SUBTopic_ESLW }, new byte[] { 0, 0 });
                            // The state must be ConnectedAndOnline before Refresh, which returns
                            // false in any other state.
                            Devstate = DevState.ConnectedAndOnline;//标记为已连接已上线
                            Refresh();
                            // Frees TimingUpLoad; the event stays set until a disconnect resets
                            // it.
                            _uploadManualResetEvent.Set();
                            return;
                        }
                        Thread.Sleep(2000);
                    }
                    Thread.Sleep(2000);
                }
                catch (Exception e)
                {

                    if (LinkProfile.LogEnable)
                        LogHelper.WriteInfo(typeof(ClientWrapper), string.Format("Online Error In Connecting !!!!!!!! {0}", e.ToString()));
                    Thread.Sleep(2000);
                }
            }
        }


        /// <summary>
        /// 设备注册
        /// </summary>
        /// <returns></returns>
        private static bool Registe()
        {
            // Sends the device description with LinkProfile.IsResetRelation, which an offline
            // DeleRelation sets to true; a 200 answer clears the flag.
            bool regeisteOrReset = LinkProfile.IsResetRelation;
            MQResponse<bool> ret;
            DeviceInfo device = new DeviceInfo();
            device.InitialData();//初始化赋值
            bool isOn = Client.TryInvoke<MQResponse<bool>>(TARGET_ES, MQ_HUB_NAME, MQ_METHOD_NAME_REGISTER, new object[] { device, regeisteOrReset }, out ret);
            if (isOn && ret != null && ret.ResponseCode == ResponseCode._200)
            {
                LinkProfile.IsResetRelation = false;//注册成功后，解绑标记恢复为false，避免下次登录重复注册

                return true;
            }
            else
            {
                if (LinkProfile.LogEnable)
                {
                    LogHelper.WriteInfo(typeof(ClientWrapper), string.Format("{0}:DeviceRegiste  Failed!!!!isOn={1}  ", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), isOn.ToString()));
                    if (ret != null)
                        LogHelper.WriteInfo(typeof(ClientWrapper), string.Format("ResponseCode= {0} ", ret.ResponseCode));
                }
            }

            return false;
        }

        /// <summary>
        /// 设备上线
        /// </summary>
        /// <returns></returns>
        private static bool Online()
        {

            MQResponse<bool> ret = new MQResponse<bool>();
            // Success needs all three: the call completed, a response came back, and its code is
            // 200.
            bool isOn=Client.TryInvoke<MQResponse<bool>>(TARGET_ES, MQ_HUB_NAME, MQ_METHOD_NAME_ONLINE, new object[] { clientId }, out ret) && ret != null && ret.ResponseCode == ResponseCode._200;
            if (isOn)
            {
                if (LinkProfile.LogEnable)
                    LogHelper.WriteInfo(typeof(ClientWrapper), string.Format("DeviceOnline Completed!!!!"));
                return true;
            }
            else
            {
                if (LinkProfile.LogEnable)
                    LogHelper.WriteInfo(typeof(ClientWrapper), string.Format("{0}:DeviceOnline  Failed!!!!", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")));
            }
            return false;
        }

         /// <summary>
        /// 定时上传实时数据
        /// </summary>
        private static void TimingUpLoad()
        {
            while (true)
            {
                // Blocks while the event is reset; once set, the event stays signaled, so each
                // pass continues without waiting here.
                _uploadManualResetEvent.WaitOne();

                if (Devstate == DevState.ConnectedAndOnline)//已连接并已上线
                {
                    try
                    {
                        // A new LiveData is built for every publish and sent as protobuf bytes.
                        ld = new LiveData();
                        ProtobufSerializer ps = new ProtobufSerializer();
                        byte[] obj = ps.Serialize<LiveData>(ld);
                        Client.Publish(string.Format(DevTopics.PUBTopic_LD, DevType, "V1_0") , obj);//publish LD数据到  DEV/VALDENOR/LD/V1_0
                    }
                    catch (Exception e)
                    {
                        LogHelper.WriteInfo(typeof(ClientWrapper), string.Format("   Livedata  Failed!!!!   {0}!!! ", e.Message));
                    }
                    // Sleeps one second per step and rereads uploadInterval on every step, so a
                    // shorter interval from SetUploadInterval ends a wait early; with 10, the next
                    // publish comes about 10 seconds later.
                    for (int i = 0; i < uploadInterval; i++)
                    {
                        Thread.Sleep(1000);
                    }                
                }
                else
                {
                    // Checked only while not online; DisposeUploadThread also aborts the thread.
                    if (isDisposeUpLoadThread)
                    {
                        return;
                    }
                    else
                    {
                        Thread.Sleep(1000);
                    }
                }
                
            }         
        }

        /// <summary>
        /// 设备断开与es的连接
        /// </summary>
        private static void ConnectBreak(object sender, EventArgs e)
        {
            // Runs from the client's closed event. It marks the device disconnected, stops the old
            // connect thread and pauses uploads, then starts a Connecting thread that begins with
            // the retry loop.
            if (LinkProfile.LogEnable)
                LogHelper.WriteInfo(typeof(ClientWrapper), string.Format("Mqtt Connection  Broken!!!!     Stop  Upload！！！"));
            Devstate = DevState.DisConnect;
            Client.MqttRConnectionClosedEvent -= new MqttRClient.MqttRConnectionClosedHandler(ConnectBreak);
            DisposeConnectThread();
            _uploadManualResetEvent.Reset();
            Thread.Sleep(10);
            // Must be cleared after DisposeConnectThread set it, or the new Connecting thread
            // would return at once.
            isNeedDisConnect = false;
            ConnectThread = new Thread(Connecting);
            ConnectThread.IsBackground = true;
            ConnectThread.Start(); //启用线程连接
        }

        /// <summary>
        /// 接收到订阅消息
        /// </summary>
        private static void Received(object sender, MqttMsgPublishEventArgs e)
        {
            // Each message runs on its own background thread, so SCPI handling and server calls
            // such as Refresh do not hold up the receive path.
            new Thread(() =>
            {
                Thread.CurrentThread.IsBackground = true;
                try
                {
                    // The IO topic carries a protobuf MessageModel whose Content is read according
                    // to MessageType.
                    if (e.Topic == string.Format(DevTopics.SUBTopic_IO, clientId))
                    {
                        MessageModel model = new ProtobufSerializer().Deserialize<MessageModel>(e.Message);
                        if (model.MessageType == MessageType.SCPI)
                        {
                            LinkClient replyClient = new LinkClient(Client);
                            // PUBTopic_IO has two placeholders, so the reply topic is
                            // DEV/VALDENOR/IO/ followed by the message Source.
                            replyClient.topic = string.Format(DevTopics.PUBTopic_IO, DevType, model.Source, clientId);
                            SelreFen.Protocols.SCPI.ScpiListener.Entity.WriteToCommandBuffer(model.Content, replyClient);
                        }
                        else if (model.MessageType == MessageType.Relation)
                        {
                            try
                            {
                                RelationChangeModel newRelation = new ProtobufSerializer().Deserialize<RelationChangeModel>(model.Content);

                                // With Refresh set, the full list is reloaded from the server;
                                // otherwise only the named user's Follow flag is set from Add.
                                if (newRelation.Refresh)
                                {
                                    Refresh();
                                }
                                else
                                {
                                    // A missing user or an unreadable payload throws here and
                                    // lands in the catch below, which reloads the whole list.
                                    var follow = devRelation.FollowInfo.FirstOrDefault(x => x.UserID == newRelation.UserID);
                                    //若服务器发布的消息体中的id和已有的知会列表中的id一致，布尔值逻辑改变知会状态
                                    follow.Follow = newRelation.Add;
                                }
                                // Keeps followed users first after a single-entry change.
                                SortUserInfo();
                            }
                            catch//如果解析失败，则重新刷新关系列表
                            {
                                Refresh();
                            }
                            if (DevRelationReflesh != null)
                            {
                                DevRelationReflesh();
                            }
                        }
                        else if (model.MessageType == MessageType.QRCode)
                        {
                            // Returning ends only this message's worker thread.
                            if (!IsAcceptQRRequest) return;
                            IsAcceptQRRequest = false;
                            try
                            {
                                // The setter raises OnQRcodeRequestInfoChanged, so listeners see
                                // either the parsed request or, after a parse failure, null.
                                QRcodeRequestInfo = new ProtobufSerializer().Deserialize<QRCodeAddDeviceModel>(model.Content);
                            }
                            catch
                            {
                                QRcodeRequestInfo = null;
                            }
                        }
                    }
                    else if ((e.Topic == DevTopics.SUBTopic_ESLW) && (Encoding.UTF8.GetString(e.Message, 0, e.Message.Count()) == "Exchanger") && (Devstate == DevState.ConnectedAndOnline))
                    {
                            // The payload "Exchanger" on the ES topic while online demotes the
                            // device. The restarted Connecting thread finds the link still up,
                            // skips the retry loop, and registers, goes online and subscribes
                            // again.
                            Devstate = DevState.ConnectedNotOnline;//收到服务端的遗嘱消息，标记为未上线并重新上线
                            Client.Unsubscribe(new string[] { DevTopics.SUBTopic_ESLW, string.Format(DevTopics.SUBTopic_IO, clientId) });
                            DisposeConnectThread();
                            _uploadManualResetEvent.Reset();                            
                            isNeedDisConnect = false;
                            ConnectThread = new Thread(Connecting);
                            ConnectThread.IsBackground = true;
                            ConnectThread.Start(); //启用线程连接
                    }
                }
                catch (Exception ex)
                {
                    if (LinkProfile.LogEnable)
                        LogHelper.WriteInfo(typeof(ClientWrapper), string.Format("Recevied  Error  {0}！！！    DevRelationReflesh  Event  Count  {1}", ex.Message, DevRelationReflesh == null ? 0 : DevRelationReflesh.GetInvocationList().Count()));
                }

            }).Start();
        }

        /// <summary>
        /// 对USerId进行排序
        /// </summary>
        private static void SortUserInfo()
        {
            // Copies the organisation name into LinkProfile.CompanyName and puts users with Follow
            // true first, because descending order on bool places true before false. A null
            // relation or null organisation name resets both to empty.
            if (devRelation != null&&devRelation.OrganizationName !=null)
            {
                LinkProfile.CompanyName = devRelation.OrganizationName;
                if (devRelation.FollowInfo !=null)
                {
                    devRelation.FollowInfo = devRelation.FollowInfo.OrderByDescending(x => x.Follow).ToList();
                }
            }
            else
            {
                if (devRelation == null) devRelation = new OnlineData();
                devRelation.OrganizationName = string.Empty;
                LinkProfile.CompanyName = "";
            }
        }

        /// <summary>
        /// 设置上传间隔
        /// </summary>
        /// <param name="intervale"></param>
        /// <returns></returns>
        public static bool SetUploadInterval(int intervale)
        {
            // The new value takes effect locally and in LinkProfile before the server call, and
            // the method returns true whatever that call yields.
            uploadInterval = intervale;
            LinkProfile.UpdateInterval = uploadInterval;
            MQResponse<bool> ret = new MQResponse<bool>();
            Client.TryInvoke<MQResponse<bool>>(TARGET_ES, MQ_HUB_NAME, MQ_METHOD_NAME_SETINTERVAL, new object[] { clientId, uploadInterval }, out ret);
            return true;
        }

        /// <summary>
        /// 刷新关系
        /// </summary>
        public static bool Refresh()
        {
            // Works only when online. A 200 answer replaces devRelation wholesale, then it is
            // sorted, the reset flag is cleared and DevRelationReflesh is raised.
            if (Client != null && Devstate == DevState.ConnectedAndOnline)
            {
                MQResponse<OnlineData> ret;
                if (Client.TryInvoke<MQResponse<OnlineData>>(TARGET_ES, MQ_HUB_NAME, MQ_METHOD_NAME_REFRESH, new object[] { clientId }, out ret) && ret.ResponseCode == ResponseCode._200)
                {
                    devRelation = ret.ResponseData;
                    SortUserInfo();
                    LinkProfile.IsResetRelation = false;//忽略关联成功，此标记置回false
                    if (DevRelationReflesh != null)
                    {
                        DevRelationReflesh();
                    }
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }
        

        /// <summary>
        /// 解除关联
        /// </summary>
        public static bool DeleRelation()
        {
            // Online, the relation is dropped only after the server's Reset call answers 200.
            // Offline, it is dropped locally at once and IsResetRelation is set, so the next
            // Registe carries the reset to the server.
            if (Client != null && Devstate == DevState.ConnectedAndOnline)
            {
                MQResponse<bool> ret = new MQResponse<bool>();
                if (Client.TryInvoke<MQResponse<bool>>(TARGET_ES, MQ_HUB_NAME, MQ_METHOD_NAME_RESET, new object[] { clientId }, out ret) && ret.ResponseCode == ResponseCode._200)
                {
                    devRelation = null;
                    LinkProfile.CompanyName = "";
                    LinkProfile.IsResetRelation = false;//忽略关联成功，此标记置回false

                    if (DevRelationReflesh != null)
                    {
                        DevRelationReflesh();
                    }
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                devRelation = null;
                LinkProfile.CompanyName = "";
                LinkProfile.IsResetRelation = true;
                if (DevRelationReflesh != null)
                {
                    DevRelationReflesh();
                }
                return true;
            }
        }

        /// <summary>
        /// 回应绑定请求
        /// </summary>
        /// <param name="isAllow">true为同意绑定，false为拒绝绑定</param>
        /// <returns></returns>
        public static bool ResponseQRRequest(bool isAllow)
        {
            MQResponse<bool> ret = new MQResponse<bool>();       

            // QRcodeRequestInfo must hold a request here; its fields are copied before it is
            // cleared.
            QRCodeAddDeviceResponseModel response = new QRCodeAddDeviceResponseModel()
            {
                UserAccount = QRcodeRequestInfo.UserAccount,
                RequestID = QRcodeRequestInfo.RequestID,
                SourceID = QRcodeRequestInfo.SourceID,
                IsAllowed = isAllow
            };

            // Cleared before the server call, so OnQRcodeRequestInfoChanged fires even when the
            // reply fails.
            QRcodeRequestInfo = null;

            if (Client.TryInvoke<MQResponse<bool>>(TARGET_ES, MQ_HUB_NAME, MQ_METHOD_NAME_QRCODE, new object[] { response }, out ret) && ret != null && ret.ResponseCode == ResponseCode._200)
            {
                return true;
            }
            else
            {
                if (LinkProfile.LogEnable)
                    LogHelper.WriteInfo(typeof(ClientWrapper), string.Format("{0}:ResponseQRRequest  Failed!!!!", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")));
            }
            return false;
        }

        //生成二维码
        public static Bitmap GenerateQRcode(string Contents, Color backColor, Color foreColor, bool isShowLogo,Bitmap logo)
        {
            QRCodeWriter writer = new QRCodeWriter();
            ZXing.BarcodeWriter bw = new ZXing.BarcodeWriter();
            bw.Format = ZXing.BarcodeFormat.QR_CODE;

            // Level H is the highest QR error-correction level; the centred logo covers at most a
            // sixteenth of the image.
            QrCodeEncodingOptions options = new QrCodeEncodingOptions
            {
                DisableECI = true,
                CharacterSet = "UTF-8",  //设置内容编码
                Width = 400,
                Height = 400,
                ErrorCorrection = ErrorCorrectionLevel.H,//设置二维码的容错性
                Margin = 1                
            };
            bw.Renderer = new ZXing.Rendering.BitmapRenderer
            {
                Background = backColor,//设置的背景色
                Foreground = foreColor, //二维码的色
            };
            bw.Options = options;
            Bitmap img = bw.Write(Contents);//Contents为要生成二维码的文字、标识或者数字
            // logo must be non-null when isShowLogo is true.
            if (isShowLogo)
            {
                // The logo box is capped at a quarter of each side and centred. A 400x400 code
                // with a 200x150 logo gives w = h = 100 and x = y = 150, and the logo is stretched
                // to fill that box.
                int w = Math.Min(img.Width / 4, logo.Width);
                int h = Math.Min(img.Height / 4, logo.Height);
                int x = (img.Width - w) / 2;
                int y = (img.Height - h) / 2;

                Bitmap bits = new Bitmap(img.Width, img.Height, PixelFormat.Format32bppRgb);

                using (Graphics g = Graphics.FromImage(bits))
                {
                    g.DrawImage(img, 0, 0);
                }
                Graphics g2 = Graphics.FromImage(bits);
                // A background-coloured rectangle one pixel larger on each side blanks the modules
                // behind the logo.
                g2.FillRectangle(new SolidBrush(backColor), x - 1, y - 1, w + 2, h + 2); //background
                g2.DrawImage(logo, new Rectangle(x, y, w, h), new Rectangle(0, 0, logo.Width, logo.Height), GraphicsUnit.Pixel);
                return bits;

            }
            else
                return img;
        }



        /// <summary>
        /// 释放线程
        /// </summary>
        private static void DisposeConnectThread()
        {
            try
            {
                if (ConnectThread == null){
                    
                    return;
                }
                 // Set before the abort so that a Connecting loop still running exits at its next
                 // check; any exception from Abort is swallowed.
                 isNeedDisConnect = true;
                ConnectThread.Abort();

            }
            catch
            {
            }          
        }

        /// <summary>
        /// 释放线程
        /// </summary>
        private static void DisposeUploadThread()
        {
            try
            {
                if (UploadThread == null)
                {
                    return;
                }
                // Lets the upload loop return at its offline check; any exception from Abort is
                // swallowed.
                isDisposeUpLoadThread = true;
                UploadThread.Abort();         
                
            }
            catch
            {
            }

            
        }
        /// <summary>
        /// 设备禁用
        /// </summary>
        public static void Disable()
        {
            try
            {
                //释放线程
                DisposeUploadThread();
                DisposeConnectThread();
                // Unhooked before Disconnect, so the deliberate disconnect does not start a new
                // Connecting thread.
                Client.MqttRConnectionClosedEvent -= new MqttRClient.MqttRConnectionClosedHandler(ConnectBreak);
            }
            catch (Exception e)
            {
                if (LinkProfile.LogEnable)
                    LogHelper.WriteInfo(typeof(ClientWrapper), string.Format("Disposed Thread  Error ！！！{0} ", e.ToString()));
            }

            try
            {
                if (Devstate == DevState.ConnectedAndOnline && Client.IsConnected)
                {
                    // Publishes the same retained payload the will carries, replacing the empty
                    // message Connecting left on that topic.
                    Client.Publish(string.Format(DevTopics.PUBTopic_LW, DevType, clientId), Encoding.UTF8.GetBytes(clientId), 2, true);//发送离线的消息格式:DEV/VALDENOR/LW/设备ID//保留消息//设备ID
                }
                Thread.Sleep(100);
                Client.Disconnect();
                CommClients.CloudEndpoint = 0;
                Devstate = DevState.DisConnect;
                Thread.Sleep(20);
                try
                {
                    Client.Dispose();
                }
                catch
                {
                }
                // Connecting returns at once while Client is null, so Enable must run again to
                // reconnect.
                Client = null;
            }
            catch (Exception e)
            {
                if (LinkProfile.LogEnable)
                    LogHelper.WriteInfo(typeof(ClientWrapper), string.Format("Disposed  Error ！！！{0} ", e.ToString()));
            }           
        }
    }
}
