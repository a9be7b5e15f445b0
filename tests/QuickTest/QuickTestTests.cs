/*
 * Tests drive the quick-test screens end to end through reflection. ConnectIPM gives IPM.Entity a
 * PressureModuleCommand that talks ASCII to a PressureModuleStandIn. Apply pushes one pressure
 * through ReadPV into IPM, and Tap raises ucBaseControl's non-public OnTap.
 * SaveTransmitterQuickTest makes, runs, stops and saves a mA transmitter test under a fresh name.
 * The facts then check its pass/fail colours, reopen it from the result table, or fetch its CSV
 * over SCPI. Each path that replaces PMCommand puts the previous command back in a finally block,
 * because IPM.Entity is shared across the "IPM" collection.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using SelreFen.Application.Core;
using SelreFen.Protocols.Ascii;
using VALDENOR.Documenting;
using VALDENOR.Documenting.Base;
using VALDENOR.Documenting.Common;
using VALDENOR.Documenting.DataAccess;
using VALDENOR.Documenting.DataInterface.QuickTest;
using VALDENOR.Documenting.QuickTest;
using VALDENOR.Module.Base;
using VALDENOR.Module.Channels;
using VALDENOR.Module.Electricity.Channels;
using VALDENOR.Module.Pressure;
using VALDENOR.Resources;
using VALDENOR.Stubs.Module;
using VALDENOR.UI.QuickTest.Creation;
using VALDENOR.UI.QuickTest.Results;
using VALDENOR.UI.QuickTest.Running;
using VALDENOR.UI.QuickTest.Running.Channels;
using VALDENOR.UI.QuickTest.Running.Components;
using VALDENOR.Windows.Controls;
using VALDENOR.Windows.Helper;
using Xunit;

namespace VALDENOR.Tests
{
    /// <summary>
    /// The quick test (057) under Xvfb: a pressure transmitter made on its creation form, tested
    /// against the pressure module stand-in (input) and a current channel (output), saved, reopened and read over SCPI.
    /// IPM is one module for the whole program, so tests that drive it share the "IPM" collection.
    /// </summary>
    [Collection("IPM")]
    public class QuickTestTests : IClassFixture<HartModemPort>
    {
        static FieldInfo FieldOf(object owner, string name)
        {
            // The loop walks up the base types because GetField on a derived type does not return
            // private fields declared in its base classes.
            for (Type t = owner.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                if (f != null) return f;
            }
            // If no type in the chain declares the field, the test fails here by name instead of
            // going on with null.
            throw new MissingFieldException(name);
        }

        /// <summary>
        /// The cast is exact, so a bool or Color field must be read with exactly that type
        /// argument, or unboxing throws.
        /// </summary>
        static T Field<T>(object owner, string name) { return (T)FieldOf(owner, name).GetValue(owner); }

        static void Tap(ucBaseControl button)
        {
            // Every tap lands at point (20, 20) of the control.
            typeof(ucBaseControl).GetMethod("OnTap", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(button, new object[] { new GestureEventArgs(20, 20) });
        }

        /// <summary>The module stand-in is IPM's line to its module (only the transport is replaced).</summary>
        static PressureModuleCommand ConnectIPM(PressureModuleStandIn device)
        {
            // The caller keeps this command and must restore it in a finally block once the test
            // is done.
            PressureModuleCommand own = IPM.Entity.PMCommand;
            // The dispatcher carries the command's ASCII exchanges to device. The arguments 1 and
            // false are passed as they stand.
            typeof(PressureModule).GetProperty("PMCommand").SetValue(IPM.Entity, new PressureModuleCommand(1, new AsciiDispatcher(device), false), null);
            // Initialize now queries device through the new command, so a failed exchange stops
            // the test here.
            Assert.True(IPM.Entity.Initialize());
            // A fixed 101.325 kPa atmosphere keeps gauge readings independent of any barometric
            // reading.
            IPM.Entity.GetAtmosphere = () => 101.325f;
            IPM.Entity.PUnit = PressureUnit.kPa;
            IPM.Entity.PType = PressureType.Gauge;
            return own;
        }

        /// <summary>As IPM's reading loop: the module is read over COM3 and the value handed to IPM.</summary>
        static void Apply(PressureModuleStandIn device, double kPa)
        {
            device.Pressure_kPa = kPa;
            float[] pv;
            string unit;
            // ReadPV goes through the replaced command, so pv[0] and unit come back as device
            // reports them.
            Assert.True(IPM.Entity.PMCommand.ReadPV(out pv, out unit));
            // A reading already in kPa passes through unchanged, for example 350 stays 350.
            double value = PressureUnit.ConverttoKPa(pv[0], Units.GetUnitByName(unit));
            IPM.Entity.SetProcessValues(PressureType.Gauge, value, value, 100);
        }

        /// <summary>
        /// A mA transmitter quick test, made, run, stopped and saved through its forms under a new name, which
        /// it returns; stopped sees the test form and its running info once the test is stopped, before the save.
        /// </summary>
        static string SaveTransmitterQuickTest(Action<QuickTestTypicalForm, TRunningInfo> stopped)
        {
            PressureModuleStandIn device = new PressureModuleStandIn();
            PressureModuleCommand own = ConnectIPM(device);
            // The first 8 hex digits of a new Guid make the name unique, so a later Find by name
            // picks this run's result and not one saved earlier.
            string name = "QT-" + Guid.NewGuid().ToString("N").Substring(0, 8);
            try
            {
                // The mA transmitter form with its defaults: 0~700 kPa (the module's range) to 4~20 mA, 0.1 %.
                TTask task;
                using (TransmitterInfoForm create = new TransmitterInfoForm("PressureTransmitter", TransmitterCategory.Analog_mA))
                {
                    create.Show();
                    // On this form btnMenu confirms. DialogResult.OK means RefTask holds the new
                    // task.
                    Tap(Field<ucIconButton>(create, "btnMenu"));
                    Assert.Equal(DialogResult.OK, create.DialogResult);
                    task = create.RefTask;
                }

                EMCurrentChannel output = new EMCurrentChannel();
                // No point list is passed: the quick test records whatever IPM and the current
                // channel read at each tap.
                TRunningInfo info = new TRunningInfo(null, task, null, IPM.Entity, output);
                using (QuickTestTypicalForm test = new QuickTestTypicalForm(info))
                {
                    test.Show();
                    // 0 and 350 kPa give the nominal 4 and 12 mA; at 700 kPa the output is 0.1 mA off (tolerance 0.016 mA).
                    double[,] readings = { { 0, 4 }, { 350, 12 }, { 700, 20.1 } };
                    for (int i = 0; i < 3; i++)
                    {
                        Apply(device, readings[i, 0]);
                        // All four process values of the channel get the same mA reading.
                        output.SetProcessValues(readings[i, 1], readings[i, 1], readings[i, 1], readings[i, 1]);
                        // Each tap records one point, so three taps give three table rows.
                        Tap(Field<ucIconButton>(test, "btnRecord"));
                    }
                    // The test is stopped before the callback, so the callback sees the Finished
                    // state.
                    test.Stop();
                    stopped(test, info);

                    using (SaveInfoForm save = new SaveInfoForm(info, false))
                    {
                        save.Show();
                        // Both the row's text and the form's name field are given the name before
                        // OK is tapped.
                        Field<ucListItem>(save, "liName").TailText = name;
                        FieldOf(save, "name").SetValue(save, name);
                        Tap(Field<ucButton>(save, "btnOK"));
                        Assert.Equal(DialogResult.OK, save.DialogResult);
                    }
                }
            }
            finally
            {
                // This runs even when an assertion fails, so later tests in the collection get
                // IPM's own command back.
                typeof(PressureModule).GetProperty("PMCommand").SetValue(IPM.Entity, own, null);
            }
            return name;
        }

        [Fact]
        public void TransmitterQuickTestShowsPassFailPerPointAndIsSavedAndReopened()
        {
            string name = SaveTransmitterQuickTest((test, info) =>
            {
                Assert.Equal(RunningState.Finished, info.RunningState);
                // One point is out of tolerance, so the whole test fails.
                Assert.False(Field<bool>(test, "_isPassed"));

                ucTable table = Field<ucTable>(test, "_dataTable");
                Color alarm = Field<Color>(test, "_alarmColor");
                Assert.Equal(3, table.Rows.Count);
                // Column 2 holds the per-point verdict. Only the 700 kPa row, index 2, takes the
                // alarm colour.
                Assert.NotEqual(alarm, table[0][2].ForeColor);
                Assert.NotEqual(alarm, table[1][2].ForeColor);
                Assert.Equal(alarm, table[2][2].ForeColor);
            });

            // Loading from 0 up to the full count returns every saved header; Find then picks this
            // run's by its unique name.
            List<DIQuickTestResultHeader> headers = QuickTestResultTableManager.LoadResults(0, QuickTestResultTableManager.GetResultCount());
            DIQuickTestResultHeader header = headers.Find(h => h.Name == name);
            Assert.NotNull(header);
            QuickTestResult result = (QuickTestResult)QuickTestResultTableManager.Load(header.ID);
            using (ResultInfoForm reopened = new ResultInfoForm(result))
            {
                reopened.Show();
                // The reopened table has four rows against the live table's three, and the 700 kPa
                // point sits at index 3.
                Assert.Equal(4, reopened.PointTable.Rows.Count);
                // Only the first four characters are compared, so extra decimals from formatting
                // do not matter.
                Assert.Equal("20.1", reopened.PointTable[3][1].Text.Substring(0, 4));
                // The reopened form uses the theme's alarm text colour instead of the live form's
                // _alarmColor field.
                Assert.Equal(ThemesManager.Theme.AlarmTextClr, reopened.PointTable[3][2].ForeColor);
            }
        }

        [Fact]
        public void OverRangePressureIsShownInTheAlarmColourAfterTheStableStateIsPushed()
        {
            PressureModuleStandIn device = new PressureModuleStandIn();
            PressureModuleCommand own = ConnectIPM(device);
            try
            {
                // 2000 kPa lies above the module's 0~700 kPa range, so IPM reports over range.
                Apply(device, 2000);
                Assert.True(IPM.Entity.IsOverRange);
                PressureTestChannel testCh = new PressureTestChannel(IPM.Entity);
                using (ucTestChannel channel = new ucTestChannel())
                {
                    channel.TestCH = testCh;
                    // The colour is already set once TestCH is assigned, with no new reading
                    // needed.
                    Assert.Equal(ThemesManager.Theme.AlarmTextClr, Field<ucLabel>(channel, "lblValue").ForeColor);
                    channel.UnRegisterEvents();
                }
                testCh.RegisterEvents(false);
                // The documenting task's channel control shows the same reading the same way.
                VALDENOR.UI.Documenting.Test.Channels.PressureTestChannel taskCh = new VALDENOR.UI.Documenting.Test.Channels.PressureTestChannel(IPM.Entity);
                using (VALDENOR.UI.Documenting.Test.Components.ucTestChannel channel = new VALDENOR.UI.Documenting.Test.Components.ucTestChannel())
                {
                    channel.TestCH = taskCh;
                    Assert.Equal(ThemesManager.Theme.AlarmTextClr, Field<ucLabel>(channel, "lblValue").ForeColor);
                    channel.UnRegisterEvents();
                }
                taskCh.RegisterEvents(false);
                // A return to 0 kPa leaves IPM in range for the tests that follow.
                Apply(device, 0);
            }
            finally
            {
                typeof(PressureModule).GetProperty("PMCommand").SetValue(IPM.Entity, own, null);
            }
        }

        [Fact]
        public void SavedTransmitterQuickTestIsAnsweredOverSCPIAsItsCsvLengthAndBytes()
        {
            // Only the saved result is needed, so the callback does nothing.
            string name = SaveTransmitterQuickTest((test, info) => { });
            // If no header has the name, Find returns null and reading ID throws.
            Guid id = QuickTestResultTableManager.LoadResults(0, QuickTestResultTableManager.GetResultCount()).Find(h => h.Name == name).ID;

            string length = SCPICommandTests.Ask("DAT:LENG? QUICK,QUICK," + id);
            byte[] csv = File.ReadAllBytes(VALDENOR.Core.FilePath.CsvTempDirectory + "\\" + id + ".csv");
            // The length answer is compared as a decimal string with the file's byte count.
            Assert.Equal(csv.Length.ToString(), length);
            // Offset 0 and the full length request the whole file as Base64. StartsWith is used
            // because more text follows the comma.
            Assert.StartsWith(Convert.ToBase64String(csv) + ",", SCPICommandTests.Ask("DAT:DAT? QUICK,DATA," + id + ",0," + csv.Length));
            Assert.Contains(name, Encoding.UTF8.GetString(csv));
            // The leading comma matches 20.1 as the start of a field, the out-of-tolerance
            // reading.
            Assert.Contains(",20.1", Encoding.UTF8.GetString(csv));
        }
    }
}
