/*
 * Numeric dialog for a HART device's loop test and D/A zero or gain trim, taking a current from 0
 * to 24 mA. Zero or gain mode is entered on the online device as the dialog is built. On close,
 * the callback either fixes the loop current or writes the measured value, then asks the device to
 * leave fixed-current mode. Device errors are reported in a warning popup and do not stop later
 * steps.
 */
using System;
using System.Windows.Forms;
using VALDENOR.Core;
using VALDENOR.FieldBus.HART;
using VALDENOR.Resources;
using VALDENOR.UI.Components;
using VALDENOR.UI.Components.PopupForms;
using HartService = VALDENOR.Module.Electricity.Hart.HartService;

namespace VALDENOR.UI.HART.Service
{
    /// <summary>
    /// 回路测试与 D/A 校准。回路测试：输入的电流（mA）固定到回路，确认后退出固定电流。
    /// D/A 零点/增益：回路固定在 4/20 mA，输入测得的电流写入设备，然后退出固定电流。
    /// </summary>
    public class DATrimForm : NumericBox
    {
        public DATrimForm(string title, DAType type)
        {
            Title = title;
            Style = VALDENOR.Windows.Helper.TextStyle.Flowing;
            LowLimit = 0;
            HighLimit = 24;
            var device = HartService.Entity.HART.OnlineHartDDDevice;
            if (type == DAType.DA_Zero)
                Run(() => device.EntryDAZero = true);
            else if (type == DAType.DA_Gain)
                Run(() => device.EntryDAGain = true);
            // Gain trim expects a reading near 20 mA, while zero trim and loop test start at 4 mA.
            Value = type == DAType.DA_Gain ? 20 : 4;
            ModalessFormResult = (entity, result) =>
            {
                if (result)
                {
                    float current = (float)Value;
                    if (type == DAType.Loop_Test)
                    {
                        // The confirmation popup appears only if setting the fixed current raised
                        // no HartException.
                        if (Run(() => device.FixedCurrent = current))
                            GlobalPopupManager.ShowMessagePopup(string.Format("{0} mA", current), title, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                    else if (type == DAType.DA_Zero)
                        Run(() => Check(device.WriteLoopCurrentZero(current)));
                    else
                        Run(() => Check(device.WriteLoopCurrentGain(current)));
                }
                // Runs on confirm and cancel alike, even after a failed step, so the loop is
                // always released from fixed current.
                Run(() => device.ExitFixedCurrent = true);
            };
        }

        /// <summary>
        /// A null or no-error result counts as success. Any other error becomes a HartException for
        /// Run to report.
        /// </summary>
        private static void Check(HartError error)
        {
            if (!HartError.IsNullOrNoError(error))
                throw new HartException(error);
        }

        /// <summary>
        /// 执行一步设备操作；设备回应错误时显示其说明。
        /// </summary>
        private static bool Run(Action action)
        {
            // Only HartException is caught here; any other exception propagates to the caller.
            try
            {
                action();
                return true;
            }
            catch (HartException ex)
            {
                Sound.Error();
                GlobalPopupManager.ShowMessagePopup(ex.Error.Message, StringsManager.GetString("HART"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
        }
    }
}
