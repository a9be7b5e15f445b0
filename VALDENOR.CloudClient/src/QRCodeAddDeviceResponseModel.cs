/*
 * Protobuf reply to a QR bind request. ResponseQRRequest copies UserAccount, RequestID and
 * SourceID from the received QRCodeAddDeviceModel, sets IsAllowed from the user's choice, and
 * sends the reply to the server's QRCodeAddDeviceResponse method. The ProtoMember numbers fix the
 * wire layout, so renumbering breaks decoding on the receiving side.
 */
using ProtoBuf;

namespace VALDENOR.CloudClient
{
    /// <summary>
    /// 应答绑定请求提交的数据集
    /// </summary>
    [ProtoContract]
    public class QRCodeAddDeviceResponseModel
    {

        private string userAccount;
        [ProtoMember(1)]
        public string UserAccount
        {
            get { return userAccount; }
            set { userAccount = value; }
        }//用户帐号

        private bool isAllowed;
        [ProtoMember(2)]
        public bool IsAllowed
        {
            get { return isAllowed; }
            set { isAllowed = value; }
        }//是否允许用户添加设备

        private string sourceID;
        [ProtoMember(3)]
        public string SourceID
        {
            get
            {
                return sourceID;
            }
            set
            {
                sourceID = value;
            }
        }

        private string requestID;
        [ProtoMember(4)]
        public string RequestID
        {
            get
            {
                return requestID;
            }
            set
            {
                requestID = value;
            }
        }
    }
}
