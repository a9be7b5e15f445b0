/*
 * Checks unit conversion, the naming of pressure types and enum descriptions, and how the system
 * clock is set. Units are reached by id, by name or through static unit fields, and any pair the
 * library cannot convert gives NaN. The clock test gives SystemClock two delegates over a static
 * in-memory RTC. The library and the assertions read and write that same static state, so the
 * finally block must restore it.
 */
using System;
using SelreFen.Application.Core;
using SelreFen.OS;
using Xunit;

namespace VALDENOR.Tests {
    public class UnitConversionTests {
        [Fact]
        public void PressureConvertsThroughKPa() {
            // 100 kPa compares equal to 14.5038 psi at four decimals; a kPa field and a unit found
            // by name work together.
            Assert.Equal(14.5038, Units.Convert(100.0, PressureUnit.kPa, Units.GetUnitByName("psi")), 4);
            // The name lookup accepts "BAR" in capitals, and 1 bar gives 1000 mbar.
            Assert.Equal(1000.0, Unit.Convert(1.0, Units.GetUnitByName("BAR"), Units.GetUnitByName("mbar")), 6);
            // Unit 1141 converts to 101.325 kPa per unit, compared to three decimals.
            Assert.Equal(101.325, PressureUnit.ConverttoKPa(1.0, Units.GetUnitById(1141)), 3);
            Assert.Equal(PressureUnit.hPa, Unit.ParseText("hPa"));
        }

        [Fact]
        public void TemperatureConvertsThroughCelsius() {
            // 100 °C gives 212 °F and 273.15 K gives 0 °C, both checked to nine decimals.
            Assert.Equal(212.0, Unit.Convert(100.0, TemperatureUnit.C, TemperatureUnit.F), 9);
            Assert.Equal(0.0, Unit.Convert(273.15, TemperatureUnit.K, TemperatureUnit.C), 9);
            // The `as` cast gives null if the lookup returns a unit of another family.
            Assert.Equal(-40.0, TemperatureUnit.ConvertToCelsius(-40.0, Units.GetUnitById(1002) as TemperatureUnit), 9);
        }

        [Fact]
        public void UnknownOrForeignUnitGivesNaN() {
            Assert.Null(Units.GetUnitById(4242));
            Assert.Null(Units.GetUnitByName("furlong"));
            // A null unit from a failed lookup makes Convert return NaN rather than throw.
            Assert.True(double.IsNaN(Unit.Convert(1.0, Units.GetUnitById(4242), PressureUnit.kPa)));
            // Pressure to temperature has no conversion path, so the result is NaN.
            Assert.True(double.IsNaN(Unit.Convert(1.0, PressureUnit.kPa, TemperatureUnit.C)));
            // Both units are electric, yet current to voltage still gives NaN.
            Assert.True(double.IsNaN(Unit.Convert(1.0, ElectricUnit.mA, ElectricUnit.V)));
        }

        [Fact]
        public void TextualUnitIsNewForEachLookup() {
            // Each lookup of TextualUnitId returns a new TextualUnit, so renaming this one leaves
            // the next lookup's Name empty.
            Unit unit = Units.GetUnitById(TextualUnit.TextualUnitId);
            unit.Name = "m3/h";
            Assert.IsType<TextualUnit>(unit);
            Assert.Equal(string.Empty, Units.GetUnitById(TextualUnit.TextualUnitId).Name);
        }
    }

    public class PressureTypeTests {
        [Fact]
        public void AliasesPrintTheMainName() {
            // The alias members print as the main names Absolute and Gauge.
            Assert.Equal("Absolute", PressureType.AbsolutePressure.ToString());
            Assert.Equal("Gauge", PressureType.GaugePressure.ToString());
            Assert.Equal(PressureType.Absolute, (PressureType)1);
        }
    }

    public class EnumDescriptionTests {
        private enum Sample {
            [EnumDescription("Sample_First")]
            First = 1,
            /// <summary>
            /// Alias has the same value as First, so it gets First's attribute text; Plain has no
            /// attribute and falls back to its name.
            /// </summary>
            Alias = First,
            Plain = 2
        }

        [Fact]
        public void DescriptionComesFromAttributeElseName() {
            Assert.Equal("Sample_First", EnumDescription.GetEnumDescription(Sample.First));
            Assert.Equal("Sample_First", Sample.Alias.GetEnumDescription());
            Assert.Equal("Plain", Sample.Plain.GetEnumDescription());
        }
    }

    public class SystemClockTests {
        /// <summary>
        /// The in-memory RTC shared by GetRtc and SetRtc; rtcAccepts decides whether a write is
        /// kept and reported as done.
        /// </summary>
        private static SYSTEMTIME rtc = new SYSTEMTIME(new DateTime(2020, 1, 2, 3, 4, 5, DateTimeKind.Utc));
        private static bool rtcAccepts = true;

        private static bool GetRtc(out SYSTEMTIME time) { time = rtc; return true; }
        private static bool SetRtc(SYSTEMTIME time) { if (rtcAccepts) rtc = time; return rtcAccepts; }

        [Fact]
        public void SettingTheClockRaisesTheEventAndMovesNow() {
            SystemClock.InitializeSystemTime(GetRtc, SetRtc);
            DateTimeEx newDt = null;
            DateTime oldDt = DateTime.MinValue;
            OnDateTimeSettingChangedHandler handler = delegate(object sender, DateTimeEx n, DateTime o) { newDt = n; oldDt = o; };
            SystemClock.OnDateTimeSettingChanged += handler;
            try {
                DateTime before = DateTimeEx.Now;
                Assert.True(SystemClock.SetSystemTime(new DateTimeEx(2031, 5, 6, 7, 8, 9)));
                Assert.Equal(new DateTime(2031, 5, 6, 7, 8, 9), newDt.Value);
                // The old time passed to the handler is within 5 s of the time read before the
                // set, and Now afterwards is within 5 s of the new time.
                Assert.True(Math.Abs((oldDt - before).TotalSeconds) < 5);
                Assert.True(Math.Abs((DateTimeEx.Now.Value - newDt.Value).TotalSeconds) < 5);
                // The device's clock (coredll and the preloaded deviceclock stand-in): every clock read sees it.
                Assert.Equal(2031, DateTime.UtcNow.Year);
                // The set also reached SetRtc, so the static RTC now holds 2031.
                Assert.Equal(2031, rtc.wYear);

                // When the RTC refuses, SetSystemTime returns false, raises no event and leaves
                // Now in 2031.
                rtcAccepts = false;
                newDt = null;
                Assert.False(SystemClock.SetSystemTime(new DateTimeEx(2040, 1, 1, 0, 0, 0)));
                Assert.Null(newDt);
                Assert.Equal(2031, DateTimeEx.Now.Year);
            } finally {
                // Restores an accepting RTC, removes the handler and stops SystemClock, so a
                // failed assertion does not leave the shared state altered for later tests.
                rtcAccepts = true;
                SystemClock.OnDateTimeSettingChanged -= handler;
                SystemClock.Stop();
            }
        }
    }
}
