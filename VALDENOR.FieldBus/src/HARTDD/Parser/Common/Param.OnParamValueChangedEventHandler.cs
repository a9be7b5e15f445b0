using VALDENOR.FieldBus.HART.Common.Unit;
using VALDENOR.FieldBus.HARTDD.Parser.Common;

namespace VALDENOR.FieldBus.HARTDD.Parser.Common
{
    /// <summary>
    /// Event handler for delegate when changing param.
    /// </summary>
    /// <param name="param"></param>
    public delegate void OnParamValueChangedEventHandler(Param param);
}
