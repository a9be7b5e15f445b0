/*
 * Protobuf reply envelopes. MQResponse<T> pairs a response code with a payload of any type, and
 * CommandResponse carries a device id with raw payload bytes.
 */
using ProtoBuf;

namespace VALDENOR.CloudClient
{
    [ProtoContract]
    public class MQResponse<T>
    {
        [ProtoMember(1)]
        public ResponseCode ResponseCode { get; set; }

        [ProtoMember(2)]
        public T ResponseData { get; set; }

        public MQResponse()
        {
            ResponseCode = ResponseCode._200;
        }

        /// <summary>
        /// This constructor does not chain to the parameterless one, so the code is exactly the
        /// argument. MQResponse(T) gets _200 through its chain.
        /// </summary>
        public MQResponse(ResponseCode responseCode)
        {
            this.ResponseCode = responseCode;
        }

        public MQResponse(T data) : this()
        {
            this.ResponseData = data;
        }

        public MQResponse(T data, ResponseCode responseCode) : this(responseCode)
        {
            this.ResponseData = data;
        }
    }


    [ProtoContract]
    public class CommandResponse
    {
        [ProtoMember(1)]
        public string ClientID { get; set; } //设备号

        [ProtoMember(2)]
        public byte[] Message { get; set; } //Payload
    }
}
