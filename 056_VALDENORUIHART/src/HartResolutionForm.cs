using VALDENOR.Module.Electricity;
using VALDENOR.Resources;
using VALDENOR.UI.Components;

namespace VALDENOR.UI.HART
{
    /// <summary>
    /// HART 显示分辨率：设置 HART 通道的显示位数。
    /// </summary>
    public class HartResolutionForm : NumericBox
    {
        public HartResolutionForm()
        {
            Title = StringsManager.GetString("HART_Display");
            Style = VALDENOR.Windows.Helper.TextStyle.Int;
            LowLimit = 1;
            HighLimit = 7;
            Value = Electricity.Entity.HARTChannel.Digits;
            ModalessFormResult = (entity, result) =>
            {
                if (result)
                    Electricity.Entity.HARTChannel.Digits = (int)Value;
            };
        }
    }
}
