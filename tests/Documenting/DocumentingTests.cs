/*
 * Covers instruments stored in the SQLite database, searching them, and the error figures of test
 * points. NewGauge builds a 0..1000 kPa PressureDigitalGauge with one error segment. The Facts
 * either store it through InstrumentTableManager and read it back, or feed it TResultProcessPoint
 * readings and check absolute, relative and tapping errors. Each expected figure is worked so it
 * can be recomputed by hand.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using SelreFen.Application.Core;
using VALDENOR.Documenting;
using VALDENOR.Documenting.Base;
using VALDENOR.Documenting.Common;
using VALDENOR.Documenting.DataAccess;
using VALDENOR.Documenting.DataInterface;
using VALDENOR.Documenting.DataInterface.Instruments;
using VALDENOR.Documenting.Error;
using VALDENOR.Documenting.Helper;
using VALDENOR.Documenting.Instruments;
using VALDENOR.Documenting.Search;
using VALDENOR.Module.Common;
using Xunit;

namespace VALDENOR.Tests {
    public class DocumentingTests {
        // A 0..1000 kPa digital gauge with one segment (±0.05 %FS unless given), as the quick-test gauge form builds it.
        static PressureDigitalGauge NewGauge(string name, string sn, ErrorType type = ErrorType.RELATIVETOSPAN, Tolerance tolerance = null) {
            TRange range = new TRange(1, 0, 1000, PressureUnit.kPa);
            // One segment spans 0..100 % with the given error type; the default 0.05 tolerance
            // allows ±0.5 kPa over the 1000 kPa span.
            TError error = new TError(ErrorDivideType.Percent, ErrorCalType.Output, new List<SegmentError> {
                new SegmentError(type, new SegmentInfo((TValue)0d, (TValue)100d, new TextualUnit("%")),
                    tolerance ?? new SpanErrorTolerance(new TValue(0.05, 3)))
            });
            PressureDigitalGauge gauge = new PressureDigitalGauge(name, sn, "", "lab", "", "", CreationFlag.Local, range,
                error, null, Guid.Empty, 0, new TaskFuzzySearchKey(name, sn, "lab", "", ""), PressureType.Gauge);
            gauge.Settings = new InstrumentSettings();
            return gauge;
        }

        static SearchCondition Keys(params string[] keys) {
            // Matches the keys against digital pressure gauges only, with no date limit.
            return new SearchCondition(keys, false, InstrumentCategory.PressureDigitalGauge, false, false, DateTimeInternal.allTime, DateTimeInternal.allTime);
        }

        [Fact]
        public void InstrumentSavedSearchedAndReadBackFromTheDatabaseFile() {
            // A fresh SN per run keeps the search result to the one row added here, even if the
            // database file holds rows from earlier runs.
            string sn = "SN-" + Guid.NewGuid().ToString("N").Substring(0, 8);
            TTask task = new TTask(NewGauge("Gauge A", sn));
            InstrumentTableManager.Add(task.Instrument);

            // Searching by that SN must return exactly one header, the task just added.
            List<DITTaskHeader> found = InstrumentTableManager.Search(Keys(sn), 0, 10);
            Assert.Single(found);
            Assert.Equal(task.ID, found[0].ID);

            // Read the stored row through a second connection to the same file, as a fresh start would.
            using (SQLiteConnection fresh = new SQLiteConnection("Data Source=" + TSQLiteHelper.Connection.FileName)) {
                fresh.Open();
                // Reads the class name and serialized bytes straight from instrumentTable, apart
                // from the manager's own connection.
                using (SQLiteCommand cmd = new SQLiteCommand("SELECT className, binaryData FROM instrumentTable WHERE id = @id", fresh)) {
                    cmd.Parameters.AddWithValue("@id", task.ID.ToString());
                    using (SQLiteDataReader reader = cmd.ExecuteReader()) {
                        Assert.True(reader.Read());
                        // LoadInstrument rebuilds the object from those two columns; the asserts
                        // check that type, SN, upper range value and tolerance survived.
                        Instrument back = InstrumentTableManager.LoadInstrument(reader.GetString(0), (byte[])reader[1]);
                        Assert.IsType<PressureDigitalGauge>(back);
                        Assert.Equal(sn, back.SN);
                        Assert.Equal(1000, back.InputRange.URV);
                        Assert.Equal(0.05, (double)back.TError.Errors[0].Tolerace.GetTolerange());
                    }
                }
            }
            // Loading by ID through the manager gives the same instrument back.
            Assert.Equal("Gauge A", ((Instrument)InstrumentTableManager.Load(task.ID)).Name);
        }

        [Fact]
        public void SearchWithoutAMatchReturnsEmpty() {
            // A random key matches nothing, and Search returns an empty list rather than null.
            Assert.Empty(InstrumentTableManager.Search(Keys("no-such-" + Guid.NewGuid().ToString("N")), 0, 10));
        }

        [Fact]
        public void TestPointPassesInsideAndFailsOutsideTheTolerance() {
            PressureDigitalGauge gauge = NewGauge("Gauge B", "1");
            // ±0.05 %FS of 1000 kPa allows ±0.5 kPa at 500 kPa.
            ErrorResult inside = new TResultProcessPoint((TValue)500d, 0, ProcessDirection.UP, 0, 1, new TValue(500, 1), new TValue(500.4, 1)).GetErrorResult(gauge);
            // 500.4 − 500 = 0.4 kPa is inside ±0.5; 499.4 − 500 = −0.6 kPa is outside.
            ErrorResult outside = new TResultProcessPoint((TValue)500d, 0, ProcessDirection.UP, 0, 1, new TValue(500, 1), new TValue(499.4, 1)).GetErrorResult(gauge);

            Assert.Equal(0.4, (double)inside.AbsoluteError, 6);
            // RealError is the absolute error as a percentage of the 1000 kPa span: 0.4 / 1000 ×
            // 100 = 0.04.
            Assert.Equal(0.04, (double)inside.RealError, 6);
            Assert.False(inside.IsOver);
            Assert.Equal(-0.6, (double)outside.AbsoluteError, 6);
            Assert.True(outside.IsOver);
        }

        [Fact]
        public void ReadingToleranceIsAPercentOfTheReading() {
            PressureDigitalGauge gauge = NewGauge("Gauge C", "2", ErrorType.RELATIVETOREADING, new ReadingErrorTolerance(new TValue(0.2, 1)));
            // ±0.2 %RD at 150 kPa allows ±0.3 kPa.
            ErrorResult result = new TResultProcessPoint((TValue)150d, 0, ProcessDirection.UP, 0, 1, new TValue(150, 1), new TValue(151, 1)).GetErrorResult(gauge);
            // The limit is 0.2 % × 150 = 0.3 kPa; the reading is off by 151 − 150 = 1 kPa, so it
            // is over.
            Assert.Equal(0.3, result.ToleranceUpper, 6);
            Assert.True(result.IsOver);
        }

        [Fact]
        public void MaxTappingDisplacementIsTheLargestTappedMinusUntappedOutput() {
            // Two tapping points as the tapping test records them: the untapped output, then the tapped one.
            TResultProcessPointList points = new TResultProcessPointList();
            points.Add(new List<TResultProcessPoint> {
                new TResultProcessPoint((TValue)4d, 0, ProcessDirection.UP, 0, 1, new TValue(4, 2), new TValue(4.01, 2), new TValue(4.03, 2)),
                new TResultProcessPoint((TValue)12d, 0, ProcessDirection.UP, 1, 1, new TValue(12, 2), new TValue(12.02, 2), new TValue(12.07, 2))
            });
            // Per point, tapped minus untapped output: 4.03 − 4.01 = 0.02 and 12.07 − 12.02 =
            // 0.05; the larger, 0.05, is returned.
            Assert.Equal(0.05, (double)TErrorCalculation.GetMaxTappingDisplacement(NewGauge("Gauge D", "3"), points), 6);
        }

        [Fact]
        public void TappedReadingIsKeptOnAPointBuiltWithOneOutput() {
            // Three readings at 500 kPa, the point made from the untapped output alone; the tapped output of reading 1 follows.
            TResultProcessPoint point = new TResultProcessPoint((TValue)500d, 0, ProcessDirection.UP, 0, 3, new TValue(500, 1), new TValue(500.2, 1));
            // Records the tapped output for reading index 1 of 3; the untapped 500.2 given at
            // construction stays.
            point.RecordTappingProcessValuesForMultiReadings(1, new TValue(500, 1), new TValue(500.6, 1), true);
            Assert.Equal(500.6, (double)point.OutputSecondProcessValue[1], 6);
            Assert.Equal(500.6, (double)point.OutputSecondValue, 6);
            // Tapped minus untapped: 500.6 − 500.2 = 0.4; OutputSecondValue follows the tapped
            // value just recorded.
            Assert.Equal(0.4, (double)point.GetTappedDisplacement(), 6);

            // A single reading takes the tapped output as is.
            TResultProcessPoint single = new TResultProcessPoint((TValue)500d, 0, ProcessDirection.UP, 0, 1, new TValue(500, 1), new TValue(500.2, 1));
            // With one reading, index 0 takes the tapped output 500.5.
            single.RecordTappingProcessValuesForMultiReadings(0, new TValue(500, 1), new TValue(500.5, 1), true);
            Assert.Equal(500.5, (double)single.OutputSecondProcessValue[0], 6);
        }

        [Fact]
        public void MovingThroughTheTestPointsReportsNextAndPrevious() {
            TRunningPointList points = new TRunningPointList(new List<TPoint> { new TPoint(0, 1), new TPoint(50, 1) }, Stroke.NUp, 1, 0, 1, 0, 0, 100);
            List<RunningPointActionType> seen = new List<RunningPointActionType>();
            // Records only the action type of each change, in order.
            points.OnRunningPointChanged += (sender, cur, pre, type) => seen.Add(type);
            points.MoveNext();
            points.MoveNext();
            points.MovePrevious();
            // Each MoveNext reports ToNext and the MovePrevious reports ToPrevious, in call order.
            Assert.Equal(new[] { RunningPointActionType.ToNext, RunningPointActionType.ToNext, RunningPointActionType.ToPrevious }, seen.ToArray());
        }
    }
}
