/*
 * Data shapes exchanged with the update server. ResponseModel wraps a CloudClient ResponseCode and
 * treats any numeric code in the 2xx range as success; the generic form adds a typed payload.
 * Error and OK build a new instance on every access, so a caller that changes the returned object
 * does not affect what other callers receive.
 */
using System;

namespace VALDENOR.RemoteUpdater
{
    /// <summary>
    /// 消息上传模型
    /// </summary>
    public class ProgramUploadModel
    {
        public string VersionCode { get; set; }
        public string ProductCode { get; set; }
        public string Description { get; set; }
        public bool IsEnable { get; set; }
    }

    public class UpdateFileInfo
    {
        public string FileID { get; set; }
        public string ProgramID { get; set; }
        public string FilePath { get; set; }
        public string HashCode { get; set; }
        public long Size { get; set; }
        public DateTime? CreateTime { get; set; }
        public DateTime? ModifyTime { get; set; }
        //导航属性
        public virtual ProgramInfo Program { get; set; }
    }

    public class ResponseModel
    {
        public VALDENOR.CloudClient.ResponseCode ResponseCode { get; set; }
        public bool IsSucceed
        {
            get
            {
                // Tests the numeric value of the enum: 200 through 299 succeed, while 300 and
                // above or below 200 fail.
                return ((int)ResponseCode) >= 200 && ((int)ResponseCode) < 300;
            }
        }
        public ResponseModel()
        {
            // A response built without a code counts as success.
            this.ResponseCode = CloudClient.ResponseCode.OK;
        }
        public ResponseModel(VALDENOR.CloudClient.ResponseCode code)
        {
            this.ResponseCode = code;
        }
        /// <summary>
        /// 返回错误响应
        /// </summary>
        public static ResponseModel Error
        {
            get => new ResponseModel(VALDENOR.CloudClient.ResponseCode.Error);
        }

        /// <summary>
        /// 返回正确响应
        /// </summary>
        public static ResponseModel OK
        {
            get => new ResponseModel(VALDENOR.CloudClient.ResponseCode.OK);
        }
    }

    public class ResponseModel<T> : ResponseModel
    {
        public T ResponseResult { get; set; }
        /// <summary>
        /// The base parameterless constructor runs implicitly, so this also starts with code OK.
        /// </summary>
        public ResponseModel()
        {

        }
        /// <summary>
        /// Also starts with code OK, since the base parameterless constructor runs first.
        /// </summary>
        public ResponseModel(T data)
        {
            this.ResponseResult = data;
        }
        public ResponseModel(VALDENOR.CloudClient.ResponseCode code) : base(code)
        {

        }

        /// <summary>
        /// Returns the typed model, so a generic caller gets an Error whose ResponseResult is
        /// default(T).
        /// </summary>
        public static ResponseModel<T> Error
        {
            get => new ResponseModel<T>(VALDENOR.CloudClient.ResponseCode.Error);
        }
    }
}
