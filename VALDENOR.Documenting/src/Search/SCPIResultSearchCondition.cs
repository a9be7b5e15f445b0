/*
 * Collects the criteria for a result search. These are the result type, the pass state, operator
 * names, execution start and end times with their own enable flags, and a latest-count value. The
 * class only holds these values and applies none of them itself.
 */
using VALDENOR.Documenting.Common;
using System;
using System.Collections.Generic;

namespace VALDENOR.Documenting.Search
{
    /// <summary>
    /// 结果搜索条件
    /// </summary>
    public class SCPIResultSearchCondition
    {
        #region 结果类型搜索
        /// <summary>
        /// 结果类型
        /// </summary>
        private int _ResultType = -1;
        /// <summary>
        /// 结果类型
        /// </summary>
        public int ResultType
        {
            // Kept as an int rather than the ResultType enum; it starts at -1 until set.
            get
            {
                return _ResultType;
            }
            set
            {
                _ResultType = value;
            }
        }
        #endregion

        #region 结果状态搜索
        /// <summary>
        /// 合格状态
        /// </summary>
        private int _IsPassed = -1;
        /// <summary>
        /// 合格状态
        /// </summary>
        public int IsPassed
        {
            // An int rather than a bool; it starts at -1 until set.
            get
            {
                return _IsPassed;
            }
            set
            {
                _IsPassed = value;
            }
        }
        #endregion

        #region 操作人

        /// <summary>
        /// Starts as an empty list rather than null, though the setter can replace it with any
        /// list, including null.
        /// </summary>
        private List<string> _Operators = new List<string>();

        /// <summary>
        /// 操作者
        /// </summary>
        public List<string> Operators
        {
            get { return _Operators; }
            set { _Operators = value; }
        }

        #endregion

        #region 执行开始时间

        /// <summary>
        /// The start and end filters each have their own switch, and both are off by default, so
        /// either bound can be used on its own.
        /// </summary>
        private bool _StartExecuteTimeEnable = false;
        /// <summary>
        /// 结果开始时间是否开启查询
        /// </summary>
        public bool StartExecuteTimeEnable
        {
            get { return _StartExecuteTimeEnable; }
            set { _StartExecuteTimeEnable = value; }
        }
        #endregion

        #region 执行结束时间

        private bool _EndExecuteTimeEnable = false;
        
        /// <summary>
        /// 结果结束时间是否开启查询
        /// </summary>
        public bool EndExecuteTimeEnable
        {
            get { return _EndExecuteTimeEnable; }
            set { _EndExecuteTimeEnable = value; }
        }

        #endregion

        #region 执行开始时间

        /// <summary>
        /// Defaults to the time of construction. The value is kept whether or not its enable flag
        /// is on.
        /// </summary>
        private DateTime _StartExecuteTime = DateTime.Now;
        /// <summary>
        /// 执行结果开始时间查询的值
        /// </summary>
        public DateTime StartExecuteTime
        {
            get { return _StartExecuteTime; }
            set { _StartExecuteTime = value; }
        }

        #endregion

        #region 执行结束时间
        
        private DateTime _EndExecuteTime = DateTime.Now;

        /// <summary>
        /// 执行结果结束时间查询的值
        /// </summary>
        public DateTime EndExecuteTime
        {
            get { return _EndExecuteTime; }
            set { _EndExecuteTime = value; }
        }

        #endregion

        #region 最近项目搜索

        /// <summary>
        /// Starts at -1 until set.
        /// </summary>
        private int _LatestCount = -1;

        /// <summary>
        /// 最近项目搜索
        /// </summary>
        public int LatestCount
        {
            get { return _LatestCount; }
            set { _LatestCount = value; }
        }

        #endregion
        
    }
}
