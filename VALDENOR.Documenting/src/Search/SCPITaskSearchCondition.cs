/*
 * Holds the conditions for a task search: instrument category codes, optional lower and upper
 * bounds on creation and update time, and a cap on how many of the latest records to take. Each of
 * the four time bounds is paired with its own enable flag. A new condition starts with no
 * categories, every flag false, every bound time set to the moment of construction and no count
 * limit.
 */
namespace VALDENOR.Documenting.Search
{
    using VALDENOR.Documenting.Common;
    using System;
    using System.Collections.Generic;

    public class SCPITaskSearchCondition
    {
        #region Property
        /// <summary>
        /// Starts as an empty list rather than null; the setter accepts any list, including null.
        /// </summary>
        private List<Int32> _categorys = new List<Int32>();
        /// <summary>
        /// 仪表类型检索条件
        /// </summary>
        public List<Int32> Categorys
        {
            get{ return _categorys; }
            set{ _categorys = value; }
        }
      
        /// <summary>
        /// All four enable flags start false, so a new condition has every time bound switched off
        /// until a flag is set.
        /// </summary>
        private Boolean _StartCreateTimeEnable = false;
        /// <summary>
        /// 开始创建时间的使能状态
        /// </summary>
        public Boolean StartCreateTimeEnable
        {
            get{ return _StartCreateTimeEnable; }
            set{ _StartCreateTimeEnable = value; }
        }
        
        private Boolean _EndCreateTimeEnable = false;
        /// <summary>
        /// 结束创建时间的使能状态
        /// </summary>
        public Boolean EndCreateTimeEnable
        {
            get{ return _EndCreateTimeEnable; }
            set{ _EndCreateTimeEnable = value; }
        }
        
        /// <summary>
        /// Each of the four bound times is set from its own DateTime.Now reading at construction,
        /// so their values can differ slightly.
        /// </summary>
        private DateTime _StartCreateTime = DateTime.Now;
        /// <summary>
        /// 开始创建时间
        /// </summary>
        public DateTime StartCreateTime
        {
            get{ return _StartCreateTime; }
            set{ _StartCreateTime = value; }
        }
        
        /// <summary>
        /// The end bound also starts at construction time, so enabling both creation-time bounds
        /// without setting their times gives a window of almost zero width.
        /// </summary>
        private DateTime _EndCreateTime = DateTime.Now;
        /// <summary>
        /// 结束创建时间
        /// </summary>
        public DateTime EndCreateTime
        {
            get{ return _EndCreateTime; }
            set{ _EndCreateTime = value; }
        }
        
        private Boolean _StartUpdateTimeEnable = false;
        /// <summary>
        /// 开始修改时间的使能状态
        /// </summary>
        public Boolean StartUpdateTimeEnable
        {
            get{ return _StartUpdateTimeEnable; }
            set{ _StartUpdateTimeEnable = value; }
        }
        
        private Boolean _EndUpdateTimeEnable = false;
        /// <summary>
        /// 结束修改时间的使能状态
        /// </summary>
        public Boolean EndUpdateTimeEnable
        {
            get{ return _EndUpdateTimeEnable; }
            set{ _EndUpdateTimeEnable = value; }
        }
        
        private DateTime _StartUpdateTime = DateTime.Now;
        /// <summary>
        /// 开始修改时间
        /// </summary>
        public DateTime StartUpdateTime
        {
            get{ return _StartUpdateTime; }
            set{ _StartUpdateTime = value; }
        }

        private DateTime _EndUpdateTime = DateTime.Now;
        /// <summary>
        /// 结束修改时间
        /// </summary>
        public DateTime EndUpdateTime
        {
            get{ return _EndUpdateTime; }
            set{ _EndUpdateTime = value; }
        }

        /// <summary>
        /// Starts at -1, the no-limit value, so a new condition does not cap the number of records.
        /// </summary>
        private Int32 _LatestCount = -1;
        /// <summary>
        /// 最后的记录数，搜索的第一步，-1表示没有限制数量
        /// </summary>
        public Int32 LatestCount
        {
            get { return _LatestCount; }
            set { _LatestCount = value; }
        }
        #endregion
    }
}
