using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using VALDENOR.Core;
using VALDENOR.Module.Electricity;
using VALDENOR.Module.Electricity.Scopes;
using VALDENOR.Module.Pressure;
using VALDENOR.UI.DataLogger;
using VALDENOR.Windows.Controls;
using Xunit;

namespace VALDENOR.Tests
{
    /// <summary>
    /// The data logger records the pressure channel and the electrical measurement channel, saves
    /// the log, and the detail screen reopens it from the CSV file.
    /// </summary>
    public class DataLoggerTests : IClassFixture<HartModemPort>
    {
        static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);
        }

        /// <summary>Runs a log of the given samples with the readings set, saves it and returns its header.</summary>
        static LoggerHeader Record(int samples, double kPa, double electric)
        {
            IPM.Entity.SetProcessValues(IPM.Entity.PType, kPa, kPa, 100);
            Electricity.Entity.MeasurementChannel.SetProcessValues(electric, electric, electric, electric);
            LoggerConfig config = new LoggerConfig();
            config.IntervalMilliSeconds = 100;
            config.Samples = samples;
            using (LoggerRunningForm form = new LoggerRunningForm("Log", "Tester", config))
            {
                form.RunningState = RunningState.Running;
                // The logging thread hands the chart snapshot to this (the form's) thread.
                for (int i = 0; i < 100 && form._loggedCount < samples; i++) { Application.DoEvents(); Thread.Sleep(50); }
                form.Stop();
                form.Save();
                return Field<LoggerHeader>(form, "_header");
            }
        }

        static ResultDetailForm Reopen(LoggerHeader header)
        {
            return new ResultDetailForm(header.Guid.ToString(), header.DecimalSymbolIndex, header.ActualCount);
        }

        [Fact]
        public void SavedLogOfTwoChannelsReopensWithTheSameValues()
        {
            LoggerHeader header = Record(3, 123.4, 12.5);
            try
            {
                Assert.Equal(3, header.ActualCount);
                using (ResultDetailForm detail = Reopen(header))
                {
                    List<string> rows = Field<ucPageList<string>>(detail, "_pageList").GetPageData(0);
                    Assert.Equal(3, rows.Count);
                    foreach (string row in rows)
                    {
                        string[] fields = row.Split(',');
                        Assert.Equal(IPM.Entity.PVText, fields[1]);
                        Assert.Equal(Electricity.Entity.MeasurementChannel.PVText, fields[3]);
                    }
                }
            }
            finally
            {
                new DataLoggerDataMgr().DeleteResult(header.Guid.ToString());
            }
        }

        [Fact]
        public void LogStoppedBeforeAnySampleReopensWithItsTitleRowOnly()
        {
            LoggerHeader header = Record(0, 0, 0);
            try
            {
                Assert.Equal(0, header.ActualCount);
                using (ResultDetailForm detail = Reopen(header))
                {
                    Assert.Empty(Field<ucPageList<string>>(detail, "_pageList").GetPageData(0));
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
