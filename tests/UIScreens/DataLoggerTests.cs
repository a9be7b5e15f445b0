/*
 * Drives the data logger end to end. Record configures a LoggerConfig and runs a LoggerRunningForm
 * until it has logged the requested samples or about five seconds pass. It then stops, saves and
 * closes the form, and reads its private header by reflection. Reopen hands that header to a
 * ResultDetailForm, and the tests inspect the form's private page list and title. Each test that
 * checks a value first sets the pressure on the shared module device and waits until the channel
 * text matches. Every saved result is deleted in finally, and a decimal comma set for CSV is put
 * back to '.' there.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using VALDENOR.Core;
using SelreFen.Application.Core;
using SelreFen.Conversion;
using SelreFen.IO.Profile;
using VALDENOR.Module.Electricity;
using VALDENOR.Module.Channels;
using VALDENOR.Module.Electricity.Scopes;
using VALDENOR.Module.Pressure;
using VALDENOR.Stubs.Module;
using VALDENOR.UI.DataLogger;
using VALDENOR.Windows.Controls;
using Xunit;

namespace VALDENOR.Tests
{
    /// <summary>
    /// The data logger records the pressure channel (the module stand-in read by IPM) and the
    /// electrical measurement channel (the board as Electricity reads it), saves the log, and the
    /// detail screen reopens it from the CSV file.
    /// </summary>
    public class DataLoggerTests : IClassFixture<HartModemPort>, IClassFixture<PressureModuleOnCom3>
    {
        /// <summary>
        /// The module device shared through the PressureModuleOnCom3 fixture; tests set its
        /// pressure and rate to fix what the pressure channel reads.
        /// </summary>
        private readonly PressureModuleStandIn device;

        public DataLoggerTests(PressureModuleOnCom3 module)
        {
            // Each test fails at once in the constructor if IPM did not initialize, before any
            // recording reads its channel.
            Assert.True(IPM.IsIPMInitializedOk);
            device = module.Device;
        }

        /// <summary>
        /// Reads a private instance field declared on the owner's runtime type. A wrong name gives
        /// a null FieldInfo and so a NullReferenceException, and a wrong T gives an
        /// InvalidCastException.
        /// </summary>
        static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);
        }

        /// <summary>Runs a log of the given samples, saves it and returns its header.</summary>
        static LoggerHeader Record(int samples, bool atm = false)
        {
            LoggerConfig config = new LoggerConfig();
            // At 100 ms per sample, three samples take about 0.3 s, well inside the wait loop's
            // limit of 100 × 50 ms = 5 s.
            config.IntervalMilliSeconds = 100;
            config.Samples = samples;
            // With atm true the log gains an ATM column, which the third test finds at the end of
            // the title.
            config.NeedRecordAtm = atm;
            using (LoggerRunningForm form = new LoggerRunningForm("Log", "Tester", config))
            {
                // Setting the state to Running starts the logging; the loop below pumps messages
                // so that _loggedCount can advance on this thread.
                form.RunningState = RunningState.Running;
                // The logging thread hands the chart snapshot to this (the form's) thread.
                for (int i = 0; i < 100 && form._loggedCount < samples; i++) { Application.DoEvents(); Thread.Sleep(50); }
                // Stop comes before Save. With zero samples the loop condition is false at once,
                // so an empty log is stopped and saved immediately.
                form.Stop();
                form.Save();
                // Closing lets go of the channels' events, as the program's closing of the form does.
                form.Close();
                // The header is read after Close but before the using block disposes the form; its
                // Guid names the saved result for Reopen and DeleteResult.
                return Field<LoggerHeader>(form, "_header");
            }
        }

        static ResultDetailForm Reopen(LoggerHeader header)
        {
            // The detail form is given the decimal symbol index the log was saved with, along with
            // the Guid and the number of rows actually logged.
            return new ResultDetailForm(header.Guid.ToString(), header.DecimalSymbolIndex, header.ActualCount);
        }

        [Fact]
        public void SavedLogOfTwoChannelsReopensWithTheSameValues()
        {
            // A rate of zero holds the pressure at 123.4 kPa, so every sample records the same
            // value.
            device.Rate_kPa_s = 0;
            device.Pressure_kPa = 123.4;
            // Electricity is started so its measurement channel has a value for the volts column.
            Electricity.Entity.Start();
            // As the channels show them: the module's pressure in IPM's unit, and the board's
            // shorted inputs, 0 V.
            ElectricChannel electric = Electricity.Entity.MeasurementChannel;
            // The expected text is built the way the channel shows it: 123.4 kPa is converted to
            // IPM's unit, then formatted with the PV's digits and decimals.
            string pressure = TextConverter.Format(PressureUnit.Convert(123.4, PressureUnit.kPa, IPM.Entity.PUnit), IPM.Entity.PV.Digits, IPM.Entity.PV.Decimals);
            string volts = TextConverter.Format(0, electric.PV.Digits, electric.PV.Decimals);
            // Waits up to 100 × 100 ms = 10 s for both channels to show the expected text, so no
            // sample is taken before the values settle.
            for (int i = 0; i < 100 && (IPM.Entity.PVText != pressure || electric.PVText != volts); i++) Thread.Sleep(100);
            LoggerHeader header = Record(3);
            try
            {
                Assert.Equal(3, header.ActualCount);
                using (ResultDetailForm detail = Reopen(header))
                {
                    // Page 0 holds the saved rows as comma-separated strings; fields 1 and 3 are
                    // the pressure and volts columns checked.
                    List<string> rows = Field<ucPageList<string>>(detail, "_pageList").GetPageData(0);
                    Assert.Equal(3, rows.Count);
                    foreach (string row in rows)
                    {
                        string[] fields = row.Split(',');
                        Assert.Equal(pressure, fields[1]);
                        Assert.Equal(volts, fields[3]);
                    }
                }
            }
            finally
            {
                // Runs even when an assertion fails, so saved results don't pile up across runs.
                new DataLoggerDataMgr().DeleteResult(header.Guid.ToString());
            }
        }

        [Fact]
        public void LogSavedWithADecimalCommaReopensSplitIntoItsColumns()
        {
            // A temporary profile sets the CSV decimal symbol to a comma, and CsvFormatEx is
            // initialized from it before recording, so the log is saved with ','.
            string file = Path.GetTempFileName();
            iProfile profile = new iProfile(file);
            profile.SetValue("CSV", "DecimalSymbol", (int)',');
            CsvFormatEx.Initialize(profile, false);
            device.Rate_kPa_s = 0;
            device.Pressure_kPa = 123.4;
            string pressure = TextConverter.Format(PressureUnit.Convert(123.4, PressureUnit.kPa, IPM.Entity.PUnit), IPM.Entity.PV.Digits, IPM.Entity.PV.Decimals);
            // Only the pressure channel is awaited, because only the pressure column is compared.
            for (int i = 0; i < 100 && IPM.Entity.PVText != pressure; i++) Thread.Sleep(100);
            LoggerHeader header = Record(2);
            try
            {
                using (ResultDetailForm detail = Reopen(header))
                using (Bitmap bitmap = new Bitmap(550, 50))
                using (Graphics g = Graphics.FromImage(bitmap))
                {
                    ucPageList<string> list = Field<ucPageList<string>>(detail, "_pageList");
                    foreach (string row in list.GetPageData(0))
                    {
                        // Drawn as the list draws its rows: the date and time, then the values.
                        list.OnDrawItem(g, row, new Rectangle(0, 0, 550, 50), detail.Font, detail.Font, Brushes.White);
                        // The row the page list holds is split on tabs rather than commas, so the
                        // value keeps its decimal comma: a pressure text of 123.4 is expected as
                        // 123,4 in column 1.
                        Assert.Equal(pressure.Replace('.', ','), row.Split('\t')[1]);
                    }
                }
            }
            finally
            {
                new DataLoggerDataMgr().DeleteResult(header.Guid.ToString());
                // Puts '.' back as the decimal symbol so that later tests in the process format
                // with a point.
                profile.SetValue("CSV", "DecimalSymbol", (int)'.');
                CsvFormatEx.Initialize(profile, false);
                File.Delete(file);
            }
        }

        [Fact]
        public void LogWithTheAtmosphereAndADecimalCommaDrawsItsTitleAndRows()
        {
            string file = Path.GetTempFileName();
            iProfile profile = new iProfile(file);
            profile.SetValue("CSV", "DecimalSymbol", (int)',');
            CsvFormatEx.Initialize(profile, false);
            // One sample is recorded with the ATM column; there is no wait for the pressure
            // because no value is compared.
            LoggerHeader header = Record(1, true);
            try
            {
                using (ResultDetailForm detail = Reopen(header))
                using (Bitmap bitmap = new Bitmap(550, 60))
                using (Graphics g = Graphics.FromImage(bitmap))
                {
                    // The tab-separated title ends in ATM and holds no comma.
                    ucListItem title = Field<ucListItem>(detail, "liTitle");
                    Assert.EndsWith("\tATM", title.HeadText);
                    // Drawing the title and each row is the check itself: the test passes if no
                    // draw throws.
                    title.OnDrawItem(title, g);
                    ucPageList<string> list = Field<ucPageList<string>>(detail, "_pageList");
                    foreach (string row in list.GetPageData(0))
                        list.OnDrawItem(g, row, new Rectangle(0, 0, 550, 50), detail.Font, detail.Font, Brushes.White);
                }
            }
            finally
            {
                new DataLoggerDataMgr().DeleteResult(header.Guid.ToString());
                profile.SetValue("CSV", "DecimalSymbol", (int)'.');
                CsvFormatEx.Initialize(profile, false);
                File.Delete(file);
            }
        }

        [Fact]
        public void LogStoppedBeforeAnySampleReopensWithItsTitleRowOnly()
        {
            // Zero samples makes Record's wait end at once, so the log is stopped and saved with
            // no rows.
            LoggerHeader header = Record(0);
            try
            {
                Assert.Equal(0, header.ActualCount);
                using (ResultDetailForm detail = Reopen(header))
                {
                    Assert.Empty(Field<ucPageList<string>>(detail, "_pageList").GetPageData(0));
                    // With no rows the pager still reports one page, 1/1, and the title row is
                    // still built with its "(-30~30)" text.
                    Assert.Equal("1/1", Field<ucLabel>(detail, "lblPage").Text);
                    Assert.Contains("(-30~30)", Field<ucListItem>(detail, "liTitle").HeadText);
                }
            }
            finally
            {
                new DataLoggerDataMgr().DeleteResult(header.Guid.ToString());
            }
        }
    }
}
