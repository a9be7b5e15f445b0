using System;
using System.Timers;
using VALDENOR.Core;
using VALDENOR.Core.Platform.Electric;
using VALDENOR.Core.Settings;
using VALDENOR.FieldBus.HART.Device;
using VALDENOR.Module.Base;
using VALDENOR.Module.Common;
using VALDENOR.Module.Functions;
using VALDENOR.Resources;
using SelreFen.Application.Core;
using SelreFen.Conversion;
using SelreFen.IO.Log;

namespace VALDENOR.Module.Electricity.Hart
{
    /// <summary>
    /// The members are named for the HART transfer functions; nothing here uses their numeric
    /// values.
    /// </summary>
    public enum TransferFunctionType
    {
        Linear,
        /// <summary>
        /// Square Root
        /// </summary>
        Square_Root
    }

    #region Delegate

    /// <summary>
    /// Occurs when Hart Polling Address Changed.
    /// </summary>
    public delegate void OnHartPollingAddressChangedEventHandler(int pollingAddress);


    /// <summary>
    /// Occurs when HART ProcessItem Changed.
    /// </summary>
    public delegate void OnHartProcessItemChangedEventHandler(HartUniversalDevice sender, HartProcessItem item);


    /// <summary>
    /// Occurs when notify device offline.
    /// </summary>
    public delegate void OnNotifyDeviceOfflineEvetHandler(String deviceType);

    /// <summary>
    /// Occurs when device connected.
    /// </summary>
    public delegate void OnDeviceConnectedEventHandler(HartUniversalDevice sender, bool connected);
    #endregion

    /// <summary>
    /// HART工程 ProcessItem 选项
    /// </summary>
    public enum HartProcessItem
    {
        /// <summary>
        /// PV %
        /// </summary>
        [EnumDescription("HART_PV")]
        PV,

        /// <summary>
        /// PVAO mA
        /// </summary>
        [EnumDescription("HART_PVAO")]
        PVAO,

        /// <summary>
        /// Percent of Range
        /// </summary>
        [EnumDescription("HART_Percent_Of_Range")]
        PercentOfRange,


        /// <summary>
        /// SV
        /// </summary>
        [EnumDescription("HART_SV")]
        SV,

        /// <summary>
        /// TV
        /// </summary>
        [EnumDescription("HART_TV")]
        TV,

        /// <summary>
        /// FV
        /// </summary>
        [EnumDescription("HART_FV")]
        FV,

        /// <summary>
        /// Loop Current,practical current
        /// </summary>
        [EnumDescription("HART_Loop_Current")]
        LoopCurrent,

        /// <summary>
        /// The HART link handed to the SDC configuration screens (HART Communicator app)
        /// </summary>
        SDCEnable
    }
}
