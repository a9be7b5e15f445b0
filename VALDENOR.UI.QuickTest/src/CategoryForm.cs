/*
 * Lets the user pick one of five pressure instrument categories, gather its details in an info
 * form, and then start a quick test against the IPM reference. Each list-item handler follows the
 * same sequence: show the info form and, on OK, take its task. It then checks through IsIPMFit
 * whether the IPM range covers the instrument range, asking the user whether to continue when it
 * does not. Next it loads the electrical measurement channel that matches the category, and for
 * HART it also runs ConfigHART. Finally it passes reference and UUT channels in a TRunningInfo to
 * a modal test form. IsIPMFit and the HART helpers change the shared IPM.Entity and
 * HartService.Entity state that later tests see.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Threading;

using VALDENOR.Module.Base;
using VALDENOR.Module.Channels;
using VALDENOR.Module.Common;
using VALDENOR.Module.Electricity;
using VALDENOR.Module.Electricity.Channels;
using VALDENOR.Module.Pressure;
using VALDENOR.Windows.Controls;
using VALDENOR.Windows.Helper;
using VALDENOR.Windows.Forms;
using VALDENOR.Core;
using VALDENOR.Core.Settings;
using VALDENOR.Resources;
using VALDENOR.Documenting;
using VALDENOR.Documenting.Base;
using VALDENOR.Documenting.Common;
using VALDENOR.Documenting.Instruments;
using VALDENOR.Module.Electricity.Hart;
using VALDENOR.UI.Components;
using VALDENOR.UI.Components.PopupForms;
using VALDENOR.UI.Components.FullForm;
using VALDENOR.UI.QuickTest.Creation;
using VALDENOR.UI.QuickTest.Running;
using VALDENOR.UI.QuickTest.Results;
using VALDENOR.UI.HART;
using SelreFen.Application.Core;
using SelreFen.Conversion;

namespace VALDENOR.UI.QuickTest
{
    public partial class CategoryForm : ucForm
    {
        /// <summary>
        /// Background image drawn over the whole client area on every paint.
        /// </summary>
        private Image _background = ImagesManager.MainScreen.BackGround;
        /// <summary>
        /// Starts unsignaled and is set by Entity_OnHartDeviceConnected; being auto-reset, each Set
        /// releases one WaitOne in ConfigHART and then resets itself, so a stale signal is consumed
        /// by the next wait.
        /// </summary>
        private System.Threading.AutoResetEvent _hartConnectedEvent = new System.Threading.AutoResetEvent(false);
        
        public CategoryForm()
        {
            InitializeComponent();
 
            // Layout is suspended while images, texts and handlers are assigned below, and resumed
            // once at the end of the constructor.
            SuspendLayout();

            titleBar.Title = StringsManager.GetString("Task_Title");
            // The Back style together with the Tapped handler routes title bar taps to the control
            // center callback.
            titleBar.Style = TitleBarStyle.Back;
            titleBar.Tapped += new EventHandler(titleBar_Tapped);

            btnBack.Image = ImagesManager.General.Back;
            btnBack.BackgroundImage = ImagesManager.General.LeftButtonBackGround;
            btnBack.BackgroundImageActive = ImagesManager.General.LeftButtonBackGroundActive;
            btnBack.IsUseLocationDrawBackbmp = false;
            // ImageRec places the icon inside the 395x136 button; the back icon sits near the
            // right edge and the menu icon near the left, so both sit toward the middle of the
            // bottom bar.
            btnBack.ImageRec = new Rectangle(290, 35, 40, 40);

            btnMenu.Image = ImagesManager.General.TaskResult;
            btnMenu.BackgroundImage = ImagesManager.General.RightButtonBackGround;
            btnMenu.BackgroundImageActive = ImagesManager.General.RightButtonBackGroundActive;
            btnMenu.IsUseLocationDrawBackbmp = false;
            btnMenu.ImageRec = new Rectangle(65, 35, 40, 40);

            liItem1.HeadImage = ImagesManager.Instruments.DialGauge;
            liItem1.HeadText = StringsManager.GetString("PressureGauge");
            liItem1.Tapped += new EventHandler(liItem1_Tapped);

            liItem2.HeadImage = ImagesManager.Instruments.Transmitter;
            // The three transmitter entries share one localized name and differ only by the -mA,
            // -V or -HART suffix and the TransmitterCategory passed in their handlers.
            liItem2.HeadText = string.Format("{0}-mA", StringsManager.GetString("PressureTransmitter"));
            liItem2.Tapped += new EventHandler(liItem2_Tapped);

            liItem3.HeadImage = ImagesManager.Instruments.Transmitter;
            liItem3.HeadText = string.Format("{0}-V", StringsManager.GetString("PressureTransmitter"));
            liItem3.Tapped += new EventHandler(liItem3_Tapped);

            liItem4.HeadImage = ImagesManager.Instruments.Transmitter;
            liItem4.HeadText = string.Format("{0}-HART", StringsManager.GetString("PressureTransmitter"));
            liItem4.Tapped += new EventHandler(liItem4_Tapped);

            liItem5.HeadImage = ImagesManager.Instruments.PressureSwitch;
            liItem5.HeadText = StringsManager.GetString("PressureSwitch");
            liItem5.Tapped += new EventHandler(liItem5_Tapped);
            // The mA, V, HART and switch entries need the electrical module, so they appear only
            // when VALDENORHost.ElectricEnable is set. The gauge entry is always shown.
            liItem5.Visible = liItem4.Visible = liItem3.Visible = liItem2.Visible = VALDENORHost.ElectricEnable;

            ResumeLayout(false);
        }

        private void liItem1_Tapped(object sender, EventArgs e)
        {
            // Gauge entry: the UUT channel is built from the instrument's name and input range
            // instead of an electrical measurement channel, so no electrical channel is loaded
            // here.
            GaugeInfoForm form = new GaugeInfoForm(StringsManager.GetString("PressureGauge"));
            DialogResult result;
            result = form.ShowDialog();
            if (result == DialogResult.OK)
            {
                TTask task = form.RefTask;
                // The cast assumes the task from the info form holds a PressureInstrument.
                PressureType uutType = (task.Instrument as PressureInstrument).PType;
                PressureUnit uutUnit = task.Instrument.InputRange.Unit as PressureUnit;
                TValue tempLRV = (TValue)0.0;
                TValue tempURV = (TValue)0.0;
                tempLRV = (TValue)task.Instrument.InputRange.LRV;
                tempURV = (TValue)task.Instrument.InputRange.URV;
                bool generateReport = true;
                // When the IPM range covers the instrument range, IsIPMFit already switches
                // IPM.Entity to the UUT's pressure type and unit.
                if (!IsIPMFit(tempLRV.Value, tempURV.Value, task.Instrument.InputRange.Decimals, uutType, uutUnit))
                {
                    if (GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("NoSuitableRef_AskMsg"), StringsManager.GetString("Task_Title"), MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) == DialogResult.Cancel)
                    {
                        generateReport = false;
                    }
                    else
                    {
                        // The user chose to go on with an IPM range that does not cover the UUT,
                        // so the IPM is still switched to the UUT's type and unit to make readings
                        // comparable.
                        IPM.Entity.PType = uutType;
                        IPM.Entity.PUnit = uutUnit;
                    }
                }

                if (generateReport)
                {
                    IChannel standard = IPM.Entity;
                    IChannel uut = new IndicationChannel(task.Instrument.Name, task.Instrument.InputRange);

                    // The first and third arguments are null here; only the switch handler
                    // supplies a running point list.
                    TRunningInfo runInfo = new TRunningInfo(null, task, null, standard, uut);

                    TestForm testForm = new QuickTestTypicalForm(runInfo);
                    testForm.ShowDialog();
                    testForm.Dispose();
                }
            }
            // The info form is disposed on every path, including when the user cancels it.
            form.Dispose();
        }

        private void liItem2_Tapped(object sender, EventArgs e)
        {
            // mA transmitter: same flow as the gauge handler, except the UUT is the
            // current-reading electrical channel.
            TransmitterInfoForm form = new TransmitterInfoForm(StringsManager.GetString("PressureTransmitter"), TransmitterCategory.Analog_mA);
            DialogResult result;
            result = form.ShowDialog();
            if (result == DialogResult.OK)
            {
                TTask task = form.RefTask;
                PressureType uutType = (task.Instrument as PressureInstrument).PType;
                PressureUnit uutUnit = task.Instrument.InputRange.Unit as PressureUnit;
                TValue tempLRV = (TValue)0.0;
                TValue tempURV = (TValue)0.0;
                tempLRV = (TValue)task.Instrument.InputRange.LRV;
                tempURV = (TValue)task.Instrument.InputRange.URV;
                bool generateReport = true;
                if (!IsIPMFit(tempLRV.Value, tempURV.Value, task.Instrument.InputRange.Decimals, uutType, uutUnit))
                {
                    if (GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("NoSuitableRef_AskMsg"), StringsManager.GetString("Task_Title"), MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) == DialogResult.Cancel)
                    {
                        generateReport = false;
                    }
                    else
                    {
                        IPM.Entity.PType = uutType;
                        IPM.Entity.PUnit = uutUnit;
                    }
                }

                if (generateReport)
                {
                    IChannel standard = IPM.Entity;
                    // The test starts only if LoadChannel returns true; otherwise the handler ends
                    // without a message and only disposes the info form.
                    if (Electricity.Entity.LoadChannel(Electricity.MeasurementChannelDic[ChannelFunctionType.ReadI]))
                    {
                        IChannel uut = Electricity.MeasurementChannelDic[ChannelFunctionType.ReadI];

                        TRunningInfo runInfo = new TRunningInfo(null, task, null, standard, uut);
                        TestForm testForm = new QuickTestTypicalForm(runInfo);
                        testForm.ShowDialog();
                        testForm.Dispose();
                    }
                }
            }
            form.Dispose();
        }

        private void liItem3_Tapped(object sender, EventArgs e)
        {
            // Voltage transmitter: identical to the mA handler but loads and reads the ReadV
            // channel.
            TransmitterInfoForm form = new TransmitterInfoForm(StringsManager.GetString("PressureTransmitter"), TransmitterCategory.Analog_V);
            DialogResult result;
            result = form.ShowDialog();
            if (result == DialogResult.OK)
            {
                TTask task = form.RefTask;
                PressureType uutType = ((PressureInstrument)task.Instrument).PType;
                PressureUnit uutUnit = task.Instrument.InputRange.Unit as PressureUnit;
                TValue tempLRV = (TValue)0.0;
                TValue tempURV = (TValue)0.0;
                tempLRV = (TValue)task.Instrument.InputRange.LRV;
                tempURV = (TValue)task.Instrument.InputRange.URV;
                bool generateReport = true;
                if (!IsIPMFit(tempLRV.Value, tempURV.Value, task.Instrument.InputRange.Decimals, uutType, uutUnit))
                {
                    if (GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("NoSuitableRef_AskMsg"), StringsManager.GetString("Task_Title"), MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) == DialogResult.Cancel)
                    {
                        generateReport = false;
                    }
                    else
                    {
                        IPM.Entity.PType = uutType;
                        IPM.Entity.PUnit = uutUnit;
                    }
                }

                if (generateReport)
                {
                    IChannel standard = IPM.Entity;
                    if (Electricity.Entity.LoadChannel(Electricity.MeasurementChannelDic[ChannelFunctionType.ReadV]))
                    {
                        IChannel uut = Electricity.MeasurementChannelDic[ChannelFunctionType.ReadV];

                        TRunningInfo runInfo = new TRunningInfo(null, task, null, standard, uut);
                        TestForm testForm = new QuickTestTypicalForm(runInfo);
                        testForm.ShowDialog();
                        testForm.Dispose();
                    }
                }
            }
            form.Dispose();
        }

        private void liItem4_Tapped(object sender, EventArgs e)
        {
            // HART transmitter: after the ReadHart channel loads, ConfigHART must succeed before
            // the test form opens, so the device is connected and matches the instrument range,
            // unit and transfer function.
            TransmitterInfoForm form = new TransmitterInfoForm(StringsManager.GetString("PressureTransmitter"), TransmitterCategory.HART);
            DialogResult result;
            result = form.ShowDialog();
            if (result == DialogResult.OK)
            {
                TTask task = form.RefTask;
                PressureType uutType = ((PressureInstrument)task.Instrument).PType;
                PressureUnit uutUnit = task.Instrument.InputRange.Unit as PressureUnit;
                TValue tempLRV = (TValue)0.0;
                TValue tempURV = (TValue)0.0;
                tempLRV = (TValue)task.Instrument.InputRange.LRV;
                tempURV = (TValue)task.Instrument.InputRange.URV;
                bool generateReport = true;
                if (!IsIPMFit(tempLRV.Value, tempURV.Value, task.Instrument.InputRange.Decimals, uutType, uutUnit))
                {
                    if (GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("NoSuitableRef_AskMsg"), StringsManager.GetString("Task_Title"), MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) == DialogResult.Cancel)
                    {
                        generateReport = false;
                    }
                    else
                    {
                        IPM.Entity.PType = uutType;
                        IPM.Entity.PUnit = uutUnit;
                    }
                }

                if (generateReport)
                {
                    IChannel standard = IPM.Entity;
                    if (Electricity.Entity.LoadChannel(Electricity.MeasurementChannelDic[ChannelFunctionType.ReadHart]))
                    {
                        // The process type stored on the transmitter chooses which secondary
                        // process item ConfigHART sets on the device.
                        if (ConfigHART(task.Instrument, ((PressureTransmitter)task.Instrument).HartProcessType))
                        {
                            IChannel uut = Electricity.MeasurementChannelDic[ChannelFunctionType.ReadHart];

                            TRunningInfo runInfo = new TRunningInfo(null, task, null, standard, uut);
                            TestForm testForm = new QuickTestTypicalForm(runInfo);
                            testForm.ShowDialog();
                            testForm.Dispose();
                        }
                    }
                }
            }
            form.Dispose();
        }

        private void liItem5_Tapped(object sender, EventArgs e)
        {
            // Pressure switch: instead of a continuous signal the UUT is the electrical switch
            // channel, and a single set point is tested with QuickTestSwitchForm.
            SwitchInfoForm form = new SwitchInfoForm(StringsManager.GetString("PressureSwitch"));

            DialogResult result;
            result = form.ShowDialog();
            if (result == DialogResult.OK)
            {
                TTask task = form.RefTask;
                PressureType uutType = ((PressureInstrument)task.Instrument).PType;
                PressureUnit uutUnit = task.Instrument.InputRange.Unit as PressureUnit;
                TValue tempLRV = (TValue)0.0;
                TValue tempURV = (TValue)0.0;
                tempLRV = (TValue)task.Instrument.InputRange.LRV;
                tempURV = (TValue)task.Instrument.InputRange.URV;
                bool generateReport = true;
                if (!IsIPMFit(tempLRV.Value, tempURV.Value, task.Instrument.InputRange.Decimals, uutType, uutUnit))
                {
                    if (GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("NoSuitableRef_AskMsg"), StringsManager.GetString("Task_Title"), MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) == DialogResult.Cancel)
                    {
                        generateReport = false;
                    }
                    else
                    {
                        IPM.Entity.PType = uutType;
                        IPM.Entity.PUnit = uutUnit;
                    }
                }

                if (generateReport)
                {
                    IChannel standard = IPM.Entity;
                    EMSwitchChannel emSwitch = Electricity.MeasurementChannelDic[ChannelFunctionType.EMSwitch] as EMSwitchChannel;
                    // The view range follows the switch category: NPN and PNP single switches get
                    // their own ranges, and every other category keeps SwitchNormal.
                    TRange viewRange = emSwitch.SwitchNormal;
                    if (((VALDENOR.Documenting.Instruments.PressureSwitch)task.Instrument).SwitchCategory == SwitchCategory.SingleSwitchNPN)
                        viewRange = emSwitch.SwitchNPN;
                    else if (((VALDENOR.Documenting.Instruments.PressureSwitch)task.Instrument).SwitchCategory == SwitchCategory.SingleSwitchPNP)
                        viewRange = emSwitch.SwitchPNP;
                    // This overload loads the switch channel together with the chosen view range;
                    // if it fails the test is skipped.
                    if (Electricity.Entity.LoadChannel(emSwitch, viewRange))
                    {
                        IChannel uut = emSwitch;

                        // One contact running point is built from the switch's set point and input
                        // range with an increasing process direction, and it is wrapped as a
                        // one-element running point list.
                        TContactRunningPoint runPt = new TContactRunningPoint(((VALDENOR.Documenting.Instruments.PressureSwitch)task.Instrument).SetPoint,
                            0, ProcessDirection.Increase, 0, false, task.Instrument.InputRange.LRV, task.Instrument.InputRange.URV, 5.0);
                        TRunningPointList runPtList = new TRunningPointList(runPt);
                        TRunningInfo runInfo = new TRunningInfo(null, task, runPtList, standard, uut);
                        TestForm testForm = new QuickTestSwitchForm(runInfo);
                        testForm.ShowDialog();
                        testForm.Dispose();
                    }
                }
            }
            form.Dispose();
        }

        /// <summary>
        /// Returns true when the IPM range, converted into the UUT's pressure type and unit,
        /// contains the UUT range [lrv, urv]. Example: an IPM range of 0..700 in the same type and
        /// unit holds a UUT range of 0..600 and returns true, while a UUT range of -100..600 fails
        /// because 0 is greater than -100. On success it also moves IPM.Entity to pType and pUnit.
        /// </summary>
        private bool IsIPMFit(double lrv, double urv, int decimals, PressureType pType, PressureUnit pUnit)
        {
            int digits = 0;
            // Each IPM end is first converted between pressure types (for example gauge to
            // absolute) in the IPM unit, then converted from the IPM unit into pUnit.
            TValue tempLRV = new SelreFen.Application.Core.TValue(Unit.Convert(Helper.PTypeConvert(IPM.Entity.PRange.LRV, IPM.Entity.PUnit, IPM.Entity.PType, pType), IPM.Entity.PUnit, pUnit), decimals);
            TValue tempURV = new SelreFen.Application.Core.TValue(Unit.Convert(Helper.PTypeConvert(IPM.Entity.PRange.URV, IPM.Entity.PUnit, IPM.Entity.PType, pType), IPM.Entity.PUnit, pUnit), decimals);
            // The integer digit count of the larger magnitude end is taken from the IPM's total
            // Digits, and the remainder is the number of decimals the IPM can show at that size.
            int integerBits = TextConverter.Integerbits((long)Math.Max(Math.Abs((float)tempLRV), Math.Abs((float)tempURV)));
            digits = IPM.Entity.Digits - integerBits;
            // Conversion can reverse the order of the ends, so they are swapped to keep tempLRV as
            // the lower bound before the containment test.
            if ((float)tempLRV > (float)tempURV)
            {
                double temp = tempLRV.Value;
                tempLRV.Value = tempURV.Value;
                tempURV.Value = temp;
            }

            // A range too wide for the IPM's digit count would give negative decimals, so the
            // value is clamped to zero.
            if (digits < 0) digits = 0;
            tempLRV.Decimals = digits;
            tempURV.Decimals = digits;
            // Containment is inclusive, so a UUT range that exactly matches the IPM range counts
            // as a fit.
            if ((tempLRV.Value <= lrv) && (tempURV.Value >= urv))
            {
                IPM.Entity.PType = pType;
                IPM.Entity.PUnit = pUnit;

                return true;
            }
            else return false;
        }

        /// <summary>
        /// Shows a radio list of HART process types and returns true with the chosen type on OK; on
        /// cancel it returns false and leaves processType as NoProcessType.
        /// </summary>
        private bool GetHARTProcess(out HARTProcessType processType)
        {
            processType = HARTProcessType.NoProcessType;

            RadioListItem[] items = new RadioListItem[4] { new RadioListItem(StringsManager.GetString(HARTProcessType.NoProcessType.GetEnumDescription()), 0),
             new RadioListItem(StringsManager.GetString(HARTProcessType.PVAndOutput.GetEnumDescription()), 20),
             new RadioListItem(StringsManager.GetString(HARTProcessType.PVAndSV.GetEnumDescription()), 10),
             new RadioListItem(StringsManager.GetString(HARTProcessType.PVAndTV.GetEnumDescription()), 30)};

            ModalRadioListForm selectForm = new ModalRadioListForm(StringsManager.GetString("DataLogger"), items);
            try
            {
                if (selectForm.ShowDialog() == DialogResult.OK)
                {
                    // The selected position in the list is cast straight to HARTProcessType.
                    processType = (HARTProcessType)selectForm.SelectedIndex;
                    return true;
                }
                else
                    return false;
            }
            finally
            {
                // The finally block disposes the selection form whether the method returns true,
                // returns false or throws.
                if (selectForm != null) selectForm.Dispose();
            }
        }

        /// <summary>
        /// Makes sure a HART device is connected, then brings its PV unit, range and, when a
        /// process type is chosen, its transfer function into line with the instrument. Returns
        /// false if the user declines connecting or changing the device, if polling is cancelled,
        /// or if any write fails.
        /// </summary>
        private bool ConfigHART(Instrument uut, HARTProcessType processType)
        {
            if (!HartService.Entity.IsHartConnected)
            {
                if (GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("AskToConnectHART"), "HART", MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
                {
                    // The handler is subscribed before polling starts, so a connect notification
                    // raised during polling or reading still sets the wait event.
                    HartService.Entity.OnHartDeviceConnected += new OnDeviceConnectedEventHandler(Entity_OnHartDeviceConnected);
                    PollingForm form = new PollingForm();
                    DialogResult result = form.ShowDialog();
                    form.Dispose();
                    // The polling form has to close with OK; any other result ends the setup
                    // without unsubscribing the handler.
                    if (result != DialogResult.OK) return false;
                }
                else return false;

                // After connecting, the HART read channel is loaded again and reading starts,
                // which should lead to the connected notification.
                Electricity.Entity.LoadChannel(Electricity.MeasurementChannelDic[ChannelFunctionType.ReadHart]);
                HartService.Entity.StartToReadHart(false);

                Guid popGuid = GlobalPopupManager.ShowSplashingPopup(StringsManager.GetString("HARTConnectting"), "HART");
                // Blocks the UI thread for up to 10000 ms while the splash popup shows, until
                // Entity_OnHartDeviceConnected signals the event.
                _hartConnectedEvent.WaitOne(10000, false);
                GlobalPopupManager.CloseSplashingPopup(popGuid);

                // Removing a new delegate instance works because delegates compare equal when they
                // have the same target and method.
                HartService.Entity.OnHartDeviceConnected -= new OnDeviceConnectedEventHandler(Entity_OnHartDeviceConnected);
            }

            float lrv, urv;
            Unit pVUnit;
            HartService.Entity.GetHartRange(out lrv, out urv, out pVUnit);
            // The rounding matches device floats to the instrument's decimals: with 2 decimals, a
            // device URV of 1.6000001 rounds to 1.6 and equals an instrument URV of 1.6, so no
            // change is asked for. The transfer function is compared only when a process type
            // other than NoProcessType is chosen.
            if (uut.InputRange.Unit != pVUnit ||
                    uut.InputRange.LRV != Math.Round(lrv, uut.InputRange.Decimals) ||
                    uut.InputRange.URV != Math.Round(urv, uut.InputRange.Decimals) ||
                    (processType != HARTProcessType.NoProcessType && (int)uut.XferFunction.FunType != (int)HartService.Entity.TransferFunction))
            {
                if (DialogResult.OK == GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("AskToChangeHART"), "HART", MessageBoxButtons.OKCancel, MessageBoxIcon.Question))
                {
                    string msg = string.Empty;
                    Guid popGuid = GlobalPopupManager.ShowSplashingPopup(StringsManager.GetString("HARTInfoChanging"), "HART");
                    bool changeUnit = false;
                    // The unit is written and the parameters refreshed before the range, so the
                    // range written next is read by the device in the new unit.
                    if (uut.InputRange.Unit != pVUnit)
                    {
                        if (!HartService.Entity.SetPVUnit(uut.InputRange.Unit))
                            msg = StringsManager.GetString("ChangeHARTUnitFailed");
                        changeUnit = true;
                        if (!HartService.Entity.RefreshParam(uut.InputRange.Unit))
                            msg = StringsManager.GetString("ChangeHARTUnitFailed");
                    }
                    // The pause of 200 ms after a unit change gives the device time before the
                    // range write.
                    if (changeUnit)
                        System.Threading.Thread.Sleep(200);
                    if (uut.InputRange.LRV != Math.Round(lrv, uut.InputRange.Decimals) ||
                        uut.InputRange.URV != Math.Round(urv, uut.InputRange.Decimals))
                    {
                        // The range is written with the instrument's unit as well as its LRV and
                        // URV.
                        if (!HartService.Entity.SetHartRange((float)uut.InputRange.LRV, (float)uut.InputRange.URV, uut.InputRange.Unit))
                            msg = StringsManager.GetString("ChangeHARTRangeFailed");
                    }
                    if (processType != HARTProcessType.NoProcessType && (int)uut.XferFunction.FunType != (int)HartService.Entity.TransferFunction)
                    {
                        if (!HartService.Entity.SetTransferFunction((TransferFunctionType)uut.XferFunction.FunType))
                            msg = StringsManager.GetString("ChangeHARTXFuncFailed");
                    }

                    GlobalPopupManager.CloseSplashingPopup(popGuid);

                    // msg holds only the last failure text, so when several writes fail only the
                    // latest message is shown; any failure makes the method return false.
                    if (!string.IsNullOrEmpty(msg))
                    {
                        GlobalPopupManager.ShowMessagePopup(msg, "HART", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return false;
                    }
                }
                else return false;
            }

            // Selects which process item the device reads alongside PV. NoProcessType maps to
            // PV. The call's result is not checked, and true is returned regardless.
            switch (processType)
            {
                case HARTProcessType.NoProcessType:
                    HartService.Entity.SetProccessItem(HartProcessItem.PV, false);
                    break;
                case HARTProcessType.PVAndSV:
                    HartService.Entity.SetProccessItem(HartProcessItem.SV, false);
                    break;
                case HARTProcessType.PVAndOutput:
                    HartService.Entity.SetProccessItem(HartProcessItem.PVAO, false);
                    break;
                case HARTProcessType.PVAndTV:
                    HartService.Entity.SetProccessItem(HartProcessItem.TV, false);
                    break;
            }

            return true;
        }

        /// <summary>
        /// Runs when HartService reports a device connection change; only a connect, not a
        /// disconnect, releases the wait in ConfigHART.
        /// </summary>
        private void Entity_OnHartDeviceConnected(VALDENOR.FieldBus.HART.Device.HartUniversalDevice sender, bool connected)
        {
            if (connected)
                _hartConnectedEvent.Set();
        }

        private void btnBack_Tapped(object sender, EventArgs e)
        {
            // Setting DialogResult on a form shown with ShowDialog closes it and returns Cancel to
            // the caller.
            this.DialogResult = DialogResult.Cancel;
        }

        private void btnMenu_Tapped(object sender, EventArgs e)
        {
            // The results manager is opened modally, and the using block disposes it once it
            // closes.
            using (ResultsMgrForm resultsForm = new ResultsMgrForm())
            {
                resultsForm.ShowDialog();
            }
        }

        private void titleBar_Tapped(object sender, EventArgs e)
        {
            // The control center callback is static and optional; when none is registered, title
            // bar taps do nothing.
            if (ucTitleBar.OnCallControlCenter != null)
                ucTitleBar.OnCallControlCenter(this);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // The background image fills the client rectangle, with Black given as the color key
            // for the draw helper.
            GraphicsHelper.DrawImageWithDefaultColorKey(e.Graphics, _background, base.ClientRectangle, base.ClientRectangle, Color.Black);
            ArcForm.Entity.DrawAllBmp();
        }
    }
}
