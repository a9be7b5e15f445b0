/*
 * Carries one segment's error settings (error type, segment info and allowed tolerance) as a
 * protobuf contract. It converts implicitly to and from SegmentError in both directions, so code
 * can pass either type where the other is expected. A null input converts to null.
 */
using VALDENOR.Documenting.Error;
using ProtoBuf;

namespace VALDENOR.Documenting.DataInterface.Error
{
    [ProtoContract]
    public class DISegmentError
    {
        #region Data

        /// <summary>
        /// New instances, including those built by the parameterless constructor, start as
        /// RELATIVETOSPAN until ErrorType is set.
        /// </summary>
        private VALDENOR.Documenting.Common.ErrorType _errorType = VALDENOR.Documenting.Common.ErrorType.RELATIVETOSPAN;
        private DISegmentInfo _segmentInfo;
        /// <summary>
        /// Holds a DITolerance, so any subclass of it, such as DIFixReadingErrorTolerance, can be
        /// stored here.
        /// </summary>
        private DITolerance _tolerace;

        #endregion

        #region Properties

        /// <summary>
        /// 报错类型
        /// </summary>
        [ProtoMember(1)]
        public VALDENOR.Documenting.Common.ErrorType ErrorType
        {
            get { return _errorType; }
            set { _errorType = value; }
        }

        /// <summary>
        /// 量块组信息 
        /// </summary>
        [ProtoMember(2)]
        public DISegmentInfo SegmentInfo
        {
            get { return _segmentInfo; }
            set { _segmentInfo = value; }
        }

        /// <summary>
        /// 仪器允许误差
        /// </summary>
        [ProtoMember(3)]
        public DITolerance Tolerace
        {
            get { return _tolerace; }
            set { _tolerace = value; }
        } 
        #endregion

        #region Construct

        /// <summary>
        /// Gives protobuf-net an instance to create before it assigns members 1 to 3.
        /// </summary>
        public DISegmentError() { }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="errorType">报错类型</param>
        /// <param name="segmentInfo">量块组信息</param>
        /// <param name="tolerance">仪器允许误差</param>
        public DISegmentError(VALDENOR.Documenting.Common.ErrorType errorType, DISegmentInfo segmentInfo, DITolerance tolerance)
        {
            // Values are stored as given; nothing here checks segmentInfo or tolerance for null.
            this.ErrorType = errorType;
            this.SegmentInfo = segmentInfo;
            this.Tolerace = tolerance;
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="info"></param>
        public DISegmentError(SegmentError info)
            : this(info.ErrorType, info.SegmentInfo, info.Tolerace)
        {
        }

        #endregion

        /// <summary>
        /// DISegmentError -> SegmentError
        /// </summary>
        /// <param name="diInfo"></param>
        /// <returns></returns>
        public static implicit operator SegmentError(DISegmentError diInfo)
        {
            // A null source gives null instead of calling the SegmentError constructor with a null
            // argument.
            return diInfo == null ? null : new SegmentError(diInfo);
        }

        /// <summary>
        /// SegmentError -> DISegmentError
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public static implicit operator DISegmentError(SegmentError info)
        {
            // A null source gives null, so a missing SegmentError converts to a missing
            // DISegmentError.
            return info == null ? null : new DISegmentError(info);
        }
    }
}
