/*
 * Numeric dialog that sets how many decimal places HART readings show. It accepts whole numbers
 * from 0 up to one less than the HART channel's digit count, and starts from the current PV
 * decimals.
 */
using VALDENOR.Module.ChannelSettings;
using VALDENOR.Module.Electricity;
using VALDENOR.Resources;
using VALDENOR.UI.Components;

namespace VALDENOR.UI.HART
{
    /// <summary>
    /// HART 显示分辨率：设置 HART 读数的小数位数（与电信号通道共用的 EleDecimals）。
    /// </summary>
    public class HartResolutionForm : NumericBox
    {
        public HartResolutionForm()
        {
            Title = StringsManager.GetString("HART_Display");
            Style = VALDENOR.Windows.Helper.TextStyle.Int;
            LowLimit = 0;
            HighLimit = Electricity.Entity.HARTChannel.Digits - 1;
            Value = Electricity.Entity.HARTChannel.PvDecimals;
            ModalessFormResult = (entity, result) =>
            {
                // Only a confirmed result writes. The same value goes to both the HART channel and
                // the shared electrical decimals, so cancelling leaves both unchanged.
                if (result)
                    ChannelGeneralSettings.Entity.EleDecimals = Electricity.Entity.HARTChannel.PvDecimals = (int)Value;
            };
        }
    }
}
