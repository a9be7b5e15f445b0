/*
 * Shows a numeric entry for a sensor trim point and, on confirmation, writes the entered value to
 * the trim parameter through ReRangeForm.WriteParam.
 */
using System;
using VALDENOR.FieldBus.HARTDD.Parser.Common;
using VALDENOR.UI.Components;

namespace VALDENOR.UI.HART.Service
{
    /// <summary>
    /// 传感器校准：输入施加到变送器的值（高、低点以量程端点为初值）并写入校准点参数 trimTarget。
    /// trimInfo 为 {上限, 下限} 的显示文本。
    /// </summary>
    public class SensorTrimForm : NumericBox
    {
        public SensorTrimForm(string title, TrimType type, float controlPoint, string[] trimInfo, Param trimTarget, int sensorNo)
        {
            Title = title;
            Style = VALDENOR.Windows.Helper.TextStyle.Flowing;
            if (trimInfo != null && trimInfo.Length > 1)
                Message = string.Format("({0} ~ {1})", trimInfo[1], trimInfo[0]);
            // A zero trim always starts at 0, and so does a NaN control point; otherwise the float
            // is rounded to 7 decimals, e.g. 0.1f, which widens to 0.100000001490116, starts as
            // 0.1.
            Value = type == TrimType.Zero_Trim ? 0 : float.IsNaN(controlPoint) ? 0 : Math.Round((double)controlPoint, 7);
            ModalessFormResult = (entity, result) =>
            {
                if (result)
                    ReRangeForm.WriteParam(trimTarget, Value.ToString());
            };
        }
    }
}
