using System;
using VALDENOR.FieldBus.HARTDD.Parser.Common;

using VALDENOR.FieldBus.HART.Device;
using VALDENOR.FieldBus.HART.DataLink;
using VALDENOR.FieldBus.HART;
using VALDENOR.FieldBus.HART.Common;
using VALDENOR.FieldBus.HART.Common.Unit;

// log

namespace VALDENOR.FieldBus.HARTDD
{
    /// <summary>
    /// Event handler for delegate when changing Param.
    /// </summary>
    /// <param name="device">the device.</param>
    /// <param name="param">the value with this EventArgs.</param>
    public delegate void OnParamChangedEventHandler(HartDDDevice device, Param param);
}
