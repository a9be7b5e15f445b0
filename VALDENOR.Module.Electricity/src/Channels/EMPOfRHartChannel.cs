/*
 * Declares the callback signature for reporting a new switch category together with the range that
 * goes with it.
 */
using VALDENOR.Core;
using VALDENOR.Core.Platform.Electric;
using VALDENOR.Module.Base;
using VALDENOR.Module.ChannelSettings;
using VALDENOR.Module.Common;
using VALDENOR.Module.Functions;
using VALDENOR.Resources;
using SelreFen.Application.Core;
using SelreFen.Conversion;
using SelreFen.IO.Log;

namespace VALDENOR.Module.Electricity.Channels
{
    public delegate void OnSwitchTypeChangedEventHandler(SwitchCategory switchType, TRange switchRange);
}
