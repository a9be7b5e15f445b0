using System;
using System.Windows.Forms;
using VALDENOR.FieldBus.HART;
using VALDENOR.FieldBus.HARTDD.Parser.Common;
using VALDENOR.Module.Electricity.HartHelper;
using VALDENOR.Resources;
using VALDENOR.UI.Components;
using VALDENOR.UI.Components.PopupForms;
using HartService = VALDENOR.Module.Electricity.Hart.HartService;

namespace VALDENOR.UI.HART.Service
{
    /// <summary>
    /// 重设量程：输入 LRV 或 URV（target）的新值并写入在线设备。trimInfo 为 {上限, 下限} 的显示文本。
    /// </summary>
    public class ReRangeForm : NumericBox
    {
        private Param _target;

        public ReRangeForm(string title, string[] trimInfo, Param target)
        {
            _target = target;
            Title = title;
            Style = VALDENOR.Windows.Helper.TextStyle.Flowing;
            Message = string.Format("({0} ~ {1})", trimInfo[1], trimInfo[0]);
            Value = Math.Round(double.Parse(target.ToString()), 7);
            ModalessFormResult = (entity, result) =>
            {
                // A copy carries the new value, as HartService.SetHartLRV does: a cyclic read of the range
                // can't change what is sent, and the cached parameter keeps the device's value until the
                // reply brings the new one (a refused range leaves it).
                if (result)
                    WriteParam(_target.Clone(), Value.ToString());
            };
        }

        /// <summary>
        /// 把值写入设备参数；失败时显示设备的回应。
        /// </summary>
        internal static bool WriteParam(Param param, object value)
        {
            if (param == null || param.WriteCommand == null || param.SetValue(value) == 0)
                return false;
            HartError error = HartService.Entity.HART.OnlineHartDDDevice.SendCommand(param.WriteCommand, param.WriteCommand.GetRequestData());
            if (error.IsNoError)
                return true;
            ResponseCode rc = HartService.Entity.HART.OnlineHartDDDevice.GetResponseCode(error, param.WriteCommand);
            string errMsg = HartUtils.GetErrorMessage(HartService.Entity.HART.OnlineHartDDDevice, error, param.WriteCommand);
            GlobalPopupManager.ShowMessagePopup(string.IsNullOrEmpty(errMsg) ? rc.Description : errMsg, StringsManager.GetString("HART"),
                MessageBoxButtons.OK, rc.CodeType == ResponseCodeClass.Warning ? MessageBoxIcon.Information : MessageBoxIcon.Warning);
            return false;
        }
    }
}
