using ProtoBuf;
using System.Security.Cryptography;
namespace VALDENOR.CloudClient
{
    /// <summary>
    /// 扫描二维码，绑定设备消息体【UserAccount各行业各自处理】
    /// </summary>
    [ProtoContract]
    public class QRCodeAddDeviceModel
    {
        /// <summary>
        /// 32位系列号
        /// </summary>
        [ProtoMember(1)]
        public string SourceID { get; set; }

        /// <summary>
        /// 用户账号
        /// </summary>
        [ProtoMember(2)]
        public string UserAccount { get; set; }

        /// <summary>
        /// 设备SN
        /// </summary>
        [ProtoMember(3)]
        public string DeviceID { get; set; }

        /// <summary>
        /// 用户上传过来的公司名称
        /// </summary>
        [ProtoMember(4)]
        public string OrganizationName { get; set; }

        /// <summary>
        /// 请求id
        /// </summary>
        [ProtoMember(5)]
        public string RequestID { get; set; }

        /// <summary>
        /// 上传时限
        /// </summary>
        [ProtoMember(6)]
        public int TimeLimit { get; set; }
    }
}
