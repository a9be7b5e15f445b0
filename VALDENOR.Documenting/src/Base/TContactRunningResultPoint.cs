/*
 * Wraps a contact check point's runtime result: the constructor builds a TResultContactPoint from
 * the running point, the switch status and the action value, and the ResultPoint override hands
 * that same object to code that works through the base TRunningResultPoint.
 */
using VALDENOR.Module.Common;
using SelreFen.Application.Core;

namespace VALDENOR.Documenting.Base
{
    /// <summary>
    /// 表示触点校验点的运行时校验结果点。
    /// </summary>
    public class TContactRunningResultPoint : TRunningResultPoint
    {
        /// <summary>
        /// 获取或设置触点校验点的触点校验结果对象。
        /// </summary>
        public TResultContactPoint ContactResultPoint { get; set; }

        /// <summary>
        /// 获取校验运行点的运行时结果点对象。
        /// </summary>
        public override TResultPoint ResultPoint
        {
            get
            {
                // Returns the contact result typed as the base result, so it is null only if
                // ContactResultPoint was set to null after construction.
                return ContactResultPoint;
            }
        }

        /// <summary>
        /// 初始化TContactRunningResultPoint类的新实例。
        /// </summary>
        /// <param name="runningPoint">触点校验点的校验运行点对象。</param>
        /// <param name="status">触点开关状态。</param>
        /// <param name="actionValue">触点触发值。</param>
        public TContactRunningResultPoint(TContactRunningPoint runningPoint, SwitchStatus status, TValue actionValue)
            : base(runningPoint)
        {
            this.ContactResultPoint = new TResultContactPoint(runningPoint,status,actionValue);
        }
    }
}
