/*
 * Ties an error type to the segment it covers and the tolerance for that segment. The values are
 * either set directly or taken from a stored DISegmentError through the three-argument
 * constructor.
 */
using VALDENOR.Documenting.Common;
using SelreFen.Application.Core;

namespace VALDENOR.Documenting.Error
{
    /// <summary>
    ///  分段误差
    /// </summary>
    public class SegmentError
    {
        private  SegmentInfo _segmentInfo = null;
        private  Tolerance _tolerace = null;

        /// <summary>
        /// 误差类型
        /// </summary>
        VALDENOR.Documenting.Common.ErrorType _errorType = VALDENOR.Documenting.Common.ErrorType.RELATIVETOSPAN;

        /// <summary>
        /// 误差类型
        /// </summary>
        public VALDENOR.Documenting.Common.ErrorType ErrorType
        {
            get { return this._errorType; }
            set { this._errorType = value; }
        }

        public SegmentInfo SegmentInfo
        {
            get { return this._segmentInfo; }
            set { this._segmentInfo = value; }
        }

        /// <summary>
        /// ErrorResult.ToleranceText reads this tolerance, so it must be set before that text is
        /// requested.
        /// </summary>
        public Tolerance Tolerace
        {
            get { return this._tolerace; }
            set { this._tolerace = value; }
        }

        /// <summary>
        /// Leaves SegmentInfo and Tolerace null and ErrorType at RELATIVETOSPAN until they are set.
        /// </summary>
        public SegmentError()
        { }


        public SegmentError(ErrorType errorType,SegmentInfo segmentInfo,Tolerance tolerance)
        {
            this.ErrorType = errorType;
            this.SegmentInfo = segmentInfo;
            this.Tolerace = tolerance;
        }

        /// <summary>
        /// 其他层数据对象转换为文档资料库对象
        /// </summary>
        /// <param name="diInfo"></param>
        public SegmentError(VALDENOR.Documenting.DataInterface.Error.DISegmentError diInfo)
            :this(diInfo.ErrorType,diInfo.SegmentInfo,diInfo.Tolerace)
        { 
        }

    }
}
