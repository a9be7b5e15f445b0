using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using SelreFen.Application.Core;
using SelreFen.Protocols.Ascii;
using VALDENOR.Documenting;
using VALDENOR.Documenting.Base;
using VALDENOR.Documenting.Common;
using VALDENOR.Documenting.DataAccess;
using VALDENOR.Documenting.DataInterface;
using VALDENOR.Documenting.DataInterface.Base;
using VALDENOR.Documenting.Error;
using VALDENOR.Documenting.Instruments;
using VALDENOR.Documenting.Search;
using VALDENOR.Module.Base;
using VALDENOR.Module.Channels;
using VALDENOR.Module.Common;
using VALDENOR.Module.Electricity;
using VALDENOR.Module.Electricity.Channels;
using VALDENOR.Module.Electricity.Hart;
using VALDENOR.Module.Functions;
using VALDENOR.Module.Pressure;
using VALDENOR.Stubs.HART;
using VALDENOR.Stubs.Module;
using VALDENOR.UI.Components.PopupForms;
using VALDENOR.UI.Documenting.Creation;
using VALDENOR.UI.Documenting.Results;
using VALDENOR.UI.Documenting.RunInfo;
using VALDENOR.UI.HART;
using VALDENOR.UI.Documenting.Search;
using VALDENOR.UI.Documenting.Test;
using VALDENOR.Windows.Controls;
using VALDENOR.Windows.Helper;
using Xunit;

namespace VALDENOR.Tests
{
    /// <summary>
    /// The documenting screens (055) under Xvfb: a calibration task run point by point, saved and
    /// found again, a switch test stopped, and a creation the form refuses. The electric module,
    /// which the switch test reads, opens the HART modem (COM2) as it starts; the HART loop puts
    /// the field-device stand-in on its other end.
    /// </summary>
    [Collection("IPM")]
    public class UIDocumentingTests : IClassFixture<HartLoop>
    {
        private readonly HartFieldDeviceStandIn hart;

        public UIDocumentingTests(HartLoop loop)
        {
            hart = loop.Device;
        }

        static T Field<T>(object owner, string name)
        {
            for (Type t = owner.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                if (f != null) return (T)f.GetValue(owner);
            }
            throw new MissingFieldException(name);
        }

        /// <summary>A touch on the button, as the touch panel reports it.</summary>
        static void Tap(ucBaseControl button)
        {
            typeof(ucBaseControl).GetMethod("OnTap", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(button, new object[] { new GestureEventArgs(20, 20) });
        }

        static IMessagePopup OpenPopup()
        {
            for (int i = 0; i < 250; i++)
            {
                foreach (Form form in Application.OpenForms)
                    if (form is IMessagePopup) return (IMessagePopup)form;
                Thread.Sleep(20);
            }
            return null;
        }

        /// <summary>
        /// IPM reaches its module over its own serial port; here the module stand-in is its line to
        /// the module (only the transport is replaced), and IPM initializes from it as at start-up.
        /// </summary>
        static PressureModuleCommand ConnectIPM(PressureModuleStandIn device)
        {
            PressureModuleCommand own = IPM.Entity.PMCommand;
            typeof(PressureModule).GetProperty("PMCommand").SetValue(IPM.Entity, new PressureModuleCommand(1, new AsciiDispatcher(device), false), null);
            Assert.True(IPM.Entity.Initialize());
            // The barometric module, whose reading IPM takes as the atmosphere, is not there.
            IPM.Entity.GetAtmosphere = () => 101.325f;
            IPM.Entity.PUnit = PressureUnit.kPa;
            IPM.Entity.PType = PressureType.Gauge;
            return own;
        }

        /// <summary>As IPM's reading loop: the module's reading goes to IPM in kPa.</summary>
        static void Apply(PressureModuleStandIn device, double kPa)
        {
            device.Pressure_kPa = kPa;
            float[] pv;
            string unit;
            Assert.True(IPM.Entity.PMCommand.ReadPV(out pv, out unit));
            double value = PressureUnit.ConverttoKPa(pv[0], Units.GetUnitByName(unit));
            IPM.Entity.SetProcessValues(PressureType.Gauge, value, value, 100);
        }

        [Fact]
        public void PressureTaskWithThreePointsRunsIsSavedAndFoundBySearch()
        {
            string sn = "DOC-" + Guid.NewGuid().ToString("N").Substring(0, 8);
            TRange range = new TRange(1, 0, 600, PressureUnit.kPa);
            TError error = new TError(ErrorDivideType.Percent, ErrorCalType.Output, new List<SegmentError> {
                new SegmentError(ErrorType.RELATIVETOSPAN, new SegmentInfo((TValue)0d, (TValue)100d, new TextualUnit("%")), new SpanErrorTolerance(new TValue(0.1, 3)))
            });
            PressureDigitalGauge gauge = new PressureDigitalGauge("Gauge " + sn, sn, "", "", "", "", CreationFlag.Local, range, error, null,
                Guid.Empty, 0, new TaskFuzzySearchKey("Gauge " + sn, sn, "", "", ""), PressureType.Gauge);
            gauge.Settings = new InstrumentSettings();
            InstrumentTableManager.Add(gauge);
            TTask task = new TTask(gauge);

            // As RunInfoForm starts a digital gauge: three points, one way up, one repeat.
            List<TPoint> points = new List<TPoint> { new TPoint(0, 1), new TPoint(300, 1), new TPoint(600, 1) };
            gauge.TestInfo = new TTestInfo(new TProcessTestSettings(1, Stroke.NUp, 1, 1, 1, points));
            TRunningPointList list = new TRunningPointList(points, Stroke.NUp, 1, 1, 1, 1, double.MinValue, double.MaxValue);
            TRunningInfo info = new TRunningInfo(null, task, list, IPM.Entity, new IndicationChannel(task.Name, gauge.InputRange));

            PressureModuleStandIn device = new PressureModuleStandIn();
            PressureModuleCommand own = ConnectIPM(device);
            try
            {
                using (TypicalTestForm form = new TypicalTestForm(info))
                {
                    form.Show();
                    Assert.Equal(RunningState.Running, info.RunningState);
                    // The gauge reads its nominal value; the standard sees 0.3 kPa more at 300 kPa.
                    double[] applied = { 0, 300.3, 600 };
                    foreach (double kPa in applied)
                    {
                        Apply(device, kPa);
                        Tap(Field<ucIconButton>(form, "btnNextPoint"));
                    }
                    Assert.Equal(RunningState.Finished, info.RunningState);
                    Assert.True(Field<bool>(form, "_isPassed"));

                    TResultProcessPointList results = info.ProcessRunningResultPointList.ConvertToResultPointList();
                    Assert.Equal(3, results[0].Count);
                    Assert.Equal(300.3, results[0][1].InputValue.ToDouble(), 3);

                    using (SaveInfoForm save = new SaveInfoForm(info, true))
                    {
                        save.Show();
                        Tap(Field<ucButton>(save, "btnOK"));
                        Assert.Equal(DialogResult.OK, save.DialogResult);
                    }
                }
            }
            finally
            {
                typeof(PressureModule).GetProperty("PMCommand").SetValue(IPM.Entity, own, null);
            }

            List<DITRsultInfoHeader> saved = ResultTableManager.LoadResultsByTaskID(task.ID);
            Assert.Single(saved);
            TResultInfo result = ResultTableManager.Load(saved[0].ID);
            Assert.True(result.IsPassed);
            Assert.Equal(3, result.ResultData.ProcessPointList[0].Count);
            // The result screen opens on its readings; the graphs, in the same place, stay hidden.
            using (ResultInfoForm view = new ResultInfoForm(gauge, result))
            {
                view.Show();
                Assert.True(Field<Control>(view, "_dataPnl").Visible);
                Assert.False(Field<Control>(view, "_graphPnl").Visible);
            }

            // The search screen finds the task by its serial number with the saved search settings.
            TaskSearchSettings.SearchSettings.SearchKey = sn;
            TaskSearchSettings.SearchSettings.IsCategoryEnable = false;
            TaskSearchSettings.SearchSettings.IsExtcuteEnable = false;
            TaskSearchSettings.SearchSettings.CreationDateTime = DateTimeInternal.allTime;
            TaskSearchSettings.SearchSettings.UpdateTime = DateTimeInternal.allTime;
            using (SearchResultForm found = new SearchResultForm())
            {
                Assert.Equal(1, Field<int>(found, "_count"));
                List<DITTaskHeader> tasks = InstrumentTableManager.Search(Field<SearchCondition>(found, "_condition"), 0, 10);
                Assert.Equal(task.ID, tasks[0].ID);
                Assert.Equal(1, tasks[0].ResultCount);
            }
        }

        [Fact]
        public void StoppedSwitchTestShowsActionAndResetPointsAsTheLiveTable()
        {
            // A 0..600 kPa switch at 300 kPa whose action type is neither of the two edges.
            TRange range = new TRange(1, 0, 600, PressureUnit.kPa);
            TError error = new TError(ErrorDivideType.Percent, ErrorCalType.Output, new List<SegmentError> {
                new SegmentError(ErrorType.RELATIVETOSPAN, new SegmentInfo((TValue)0d, (TValue)100d, new TextualUnit("%")), new SpanErrorTolerance(new TValue(0.5, 3)))
            });
            PressureSwitch sw = new PressureSwitch("Switch", "SW-1", "", "", "", "", CreationFlag.Local, range, error,
                new TTestInfo(new TProcessTestSettings(1, Stroke.Oneway, 1, 1, 1, null)), Guid.Empty, 0,
                new TaskFuzzySearchKey("Switch", "SW-1", "", "", ""), PressureType.Gauge, new TValue(300, 1),
                SwitchSetActionType.Unknown, SwitchCategory.Normal, 0, 60);
            sw.Settings = new InstrumentSettings();
            TTask task = new TTask(sw);
            // As RunInfoForm starts a switch: one contact point at the set point.
            TRunningPointList list = new TRunningPointList(new TContactRunningPoint(sw.SetPoint, 0, ProcessDirection.UP, 0, false, range.LRV, range.URV, 5));
            EMSwitchChannel channel = Electricity.MeasurementChannelDic[ChannelFunctionType.SWT] as EMSwitchChannel;
            Assert.True(Electricity.Entity.LoadChannel(channel, channel.SwitchNormal));
            TRunningInfo info = new TRunningInfo(null, task, list, IPM.Entity, channel);

            using (SwitchTestForm form = new SwitchTestForm(info))
            {
                form.Show();
                SwitchAction engage = new SwitchAction(SwitchStatus.Engage, 310.2, 1, PressureUnit.kPa);
                SwitchAction disengage = new SwitchAction(SwitchStatus.Disengage, 290.4, 1, PressureUnit.kPa);
                channel.TriggerSwitchStatusChanged(ref engage);
                channel.TriggerSwitchStatusChanged(ref disengage);
                Application.DoEvents();
                ucTable live = Field<ucTable>(form, "_dataTable");
                string liveAction = live.Rows[2][1].Text, liveReset = live.Rows[2][2].Text;
                Assert.Equal("290.4", liveAction);
                Assert.Equal("310.2", liveReset);

                // Stop: the results take the place of the live table.
                Tap(Field<ucIconButton>(form, "btnMenu"));
                Assert.Equal(RunningState.Finished, info.RunningState);
                ucTable results = null;
                foreach (Control c in Field<Control>(form, "pnlResultData").Controls)
                    if (c is ucTable) results = (ucTable)c;
                Assert.Equal(liveAction, results.Rows[2][1].Text);
                Assert.Equal(liveReset, results.Rows[2][2].Text);
            }
        }

        /// <summary>
        /// As OK on the run screen of a HART transmitter (0..500 kPa, as the stand-in is ranged)
        /// goes while no device is connected: the HART channel is loaded, the user agrees to search,
        /// picks the device found and connects it without a description. silent: the device stops
        /// answering once picked. Returns what the HART setup gave, or null while it still runs
        /// after waitMs.
        /// </summary>
        bool? ConfigHartAfterPicking(bool silent, int waitMs)
        {
            VALDENOR.Resources.StringsManager.SetCurrentLanguage("en-US");
            GlobalPopupManager.Start();
            Assert.True(GlobalPopupManager.InitializedEvent.WaitOne(5000, false));
            hart.PollingAddress = 0;
            hart.Silent = false;
            TRange range = new TRange(1, 0, 500, PressureUnit.kPa);
            PressureTransmitter pt = new PressureTransmitter("PT " + silent, "HT-1", "", "", "", "", CreationFlag.Local, range, range,
                new TStandardXferFunction(XferFunType.Linear, range, range),
                new TError(ErrorDivideType.Value, ErrorCalType.Output, new List<SegmentError> {
                    new SegmentError(ErrorType.RELATIVETOSPAN, new SegmentInfo((TValue)0d, (TValue)500d, range.Unit), new SpanErrorTolerance(new TValue(0.5, 3))) }),
                null, Guid.Empty, 0, new TaskFuzzySearchKey("PT", "HT-1", "", "", ""), PressureType.Gauge, TransmitterType.HART, HARTProcessType.None);
            pt.Settings = new InstrumentSettings();
            Assert.True(Electricity.Entity.LoadChannel(Electricity.MeasurementChannelDic[ChannelFunctionType.Voltage]));
            Assert.True(Electricity.Entity.LoadChannel(Electricity.MeasurementChannelDic[ChannelFunctionType.HartPv]));
            Assert.False(HartService.Entity.IsHartConnected);

            RunInfoForm form = new RunInfoForm(new TTask(pt));
            bool? configured = null;
            Thread run = new Thread(() => configured = (bool)typeof(RunInfoForm).GetMethod("ConfigHART", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, null));
            run.IsBackground = true;
            run.Start();

            IMessagePopup ask = OpenPopup();
            Assert.Equal(VALDENOR.Resources.StringsManager.GetString("AskToConnectHART"), Field<string>(ask, "_message"));
            ask.Invoke((MethodInvoker)delegate { Tap(Field<ucIconButton>(ask, "btnOK")); });

            PollingForm polling = null;
            for (int i = 0; i < 250 && polling == null; i++)
            {
                foreach (Form open in new ArrayList(Application.OpenForms))
                    if (open is PollingForm && open.Visible) polling = (PollingForm)open;
                Thread.Sleep(20);
            }
            Assert.NotNull(polling);
            polling.Invoke((MethodInvoker)delegate
            {
                polling.GetType().GetMethod("btnHARTType_Tapped", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(polling, new object[] { Field<ucButton>(polling, "btnIPIR"), EventArgs.Empty });
            });
            IList found = Field<IList>(polling, "_items");
            for (int i = 0; i < 250 && found.Count == 0; i++) Thread.Sleep(20);
            Assert.Equal(1, found.Count);
            object row = typeof(LBItem).GetConstructors(BindingFlags.Instance | BindingFlags.NonPublic)[0]
                .Invoke(new object[] { null, 0, Rectangle.Empty, found[0], null, null, null });
            polling.BeginInvoke((MethodInvoker)delegate
            {
                polling.GetType().GetMethod("OnItemClicked", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(polling, new object[] { row });
            });
            // No description covers the stand-in: connect with the standard one.
            IMessagePopup noDD = OpenPopup();
            Assert.Equal(VALDENOR.Resources.StringsManager.GetString("HART_DDNotFound").Replace("*", "\r\n"), Field<string>(noDD, "_message"));
            hart.Silent = silent;
            noDD.Invoke((MethodInvoker)delegate { Tap(Field<ucIconButton>(noDD, "btnOK")); });

            bool ended = run.Join(waitMs);
            hart.Silent = false;
            return ended ? configured : null;
        }

        [Fact]
        public void HartTransmitterRunGoesOnOnceThePickedDeviceAnswers()
        {
            Assert.True(ConfigHartAfterPicking(false, 20000));
            Assert.True(HartService.Entity.IsHartConnected);
        }

        [Fact]
        public void HartTransmitterRunIsRefusedWhenThePickedDeviceNeverAnswers()
        {
            // The screen waits for the device as long as the quick test does (10 s), then gives up.
            Assert.False(ConfigHartAfterPicking(true, 20000));
            Assert.False(HartService.Entity.IsHartConnected);
        }

        [Fact]
        public void CreationWithAnEmptyNameIsRefused()
        {
            GlobalPopupManager.Start();
            Assert.True(GlobalPopupManager.InitializedEvent.WaitOne(5000, false));
            int before = InstrumentTableManager.GetInstrumentCount();

            using (TransmitterForm form = new TransmitterForm("PressureTransmitter", CreationMode.NEW, null, Guid.Empty))
            {
                form.Show();
                ucListItem liName = Field<ucListItem>(form, "liName");
                liName.TailText = string.Empty;
                // The OK button (btnMenu in NEW mode) waits on the message popup, so it is tapped off this thread.
                Thread ok = new Thread(() => Tap(Field<ucIconButton>(form, "btnMenu")));
                ok.IsBackground = true;
                ok.Start();

                IMessagePopup popup = OpenPopup();
                Assert.NotNull(popup);
                Assert.Equal(VALDENOR.Resources.StringsManager.GetString("Msg_NameCannotBeEmpty"), Field<string>(popup, "_message"));
                popup.Invoke((MethodInvoker)delegate { Tap(Field<ucIconButton>(popup, "btnOK")); });
                Assert.True(ok.Join(5000));

                Assert.NotEqual(DialogResult.OK, form.DialogResult);
                Assert.Null(form.RefTask);
            }
            Assert.Equal(before, InstrumentTableManager.GetInstrumentCount());
        }
    }
}
