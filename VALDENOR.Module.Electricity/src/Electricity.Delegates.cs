using System.Timers;
using VALDENOR.Core.Platform.Electric;
using VALDENOR.Module.Base;
using VALDENOR.Module.Common;
using VALDENOR.Module.Electricity.Channels;
using VALDENOR.Module.Electricity.Hart;
using VALDENOR.Resources;
using SelreFen.Application.Core;
using VALDENOR.Module.Functions;
using SelreFen.IO.Log;
using SelreFen.Conversion;
using VALDENOR.FieldBus.HART.Device;

namespace VALDENOR.Module.Electricity
{
    /// <summary>
    /// Occurs when Channel Function Changed.
    /// </summary>
    public delegate void OnChannelFunctionItemChangedEventHandler(ChFuncItem funcItem, bool isRunning);

    /// <summary>
    /// Occurs when measure channel changed.
    /// </summary>
    public delegate void OnMeasureChannelChangedEventHandler(Electricity electricity);

    /// <summary>
    /// Occurs when channel process value changed.
    /// </summary>
    public delegate void OnChannelProcessValueChangedEventHandler(Electricity electricity);

    /// <summary>
    /// Occurs when HART channel process value changed.
    /// </summary>
    public delegate void OnHartChannelProcessValueChangedEventHandler(Electricity electricity);

    /// <summary>
    /// Occurs when Measure Channel Resolution Changed.
    /// </summary>
    public delegate void OnMeasureChannelResolutionChangedEventHandler(Electricity electricity, int digits, int decimals);

    /// <summary>
    /// Occurs when Channel OverRange Changed.
    /// </summary>
    public delegate void OnChannelOverrangeChangedEventHandler(Electricity electricity, bool isOverrange);

    /// <summary>
    /// Occurs when Channel OverRangeAlarm Changed.
    /// </summary>
    public delegate void OnChannelOverrangeAlarmChangedEventHandler(Electricity electricity, bool isOverrangeAlarm);

    /// <summary>
    /// Occurs when IsStabled Changed.
    /// </summary>
    public delegate void OnMeasureChannelStableStatusChangedEventHandler(Electricity electricity, bool isStabled);
}
