/*
 * Tests the electricity module's channels, transfer functions and HART unit tables, with a class
 * fixture that makes a pseudo-terminal named COM2 in the working folder for the whole class. The
 * channel tests feed readings through SetProcessValues and read back the tared, scaled and
 * over-range results. The other tests compare transfer functions through their overloaded
 * operators and parse a small device description to check the order in which PV units are shown.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Collections.Generic;
using System.Xml;
using SelreFen.Application.Core;
using VALDENOR.FieldBus.HART;
using VALDENOR.FieldBus.HART.Device;
using VALDENOR.FieldBus.HARTDD;
using VALDENOR.FieldBus.HARTDD.Parser.Common;
using VALDENOR.FieldBus.HARTDD.Parser.Xml;
using VALDENOR.Module.Common;
using VALDENOR.Module.Electricity.HartHelper;
using VALDENOR.Module.Electricity.Channels;
using VALDENOR.Module.Functions;
using Xunit;

namespace VALDENOR.Tests
{
    /// <summary>
    /// Building any electric channel builds Electricity's channel table, whose HART channel opens
    /// the HART modem's port COM2 through HartService. Mono opens that name in the working
    /// folder, so COM2 is made a pseudo-terminal there (an idle modem) while these tests run.
    /// </summary>
    public class HartModemPort : IDisposable
    {
        private readonly Process _socat;

        public HartModemPort()
        {
            // An existing COM2 is reused and _socat stays null, so Dispose below neither kills
            // anything nor deletes a file this fixture did not create.
            if (File.Exists("COM2")) return;
            // socat links two raw pseudo-terminals as COM2 and COM2.modem; with nothing reading
            // the modem end, the port stays idle.
            _socat = Process.Start(new ProcessStartInfo("socat", "pty,raw,echo=0,link=COM2 pty,raw,echo=0,link=COM2.modem") { UseShellExecute = false });
            // Waits up to 50 × 100 ms = 5 s for socat to create the link, then returns whether or
            // not it appeared.
            for (int i = 0; i < 50 && !File.Exists("COM2"); i++) Thread.Sleep(100);
        }

        public void Dispose()
        {
            if (_socat == null) return;
            _socat.Kill();
            _socat.WaitForExit();
            // The links are deleted after socat has exited, so the next run's File.Exists check
            // does not find a stale COM2 and skip starting socat.
            File.Delete("COM2");
            File.Delete("COM2.modem");
        }
    }

    public class ElectricityTests : IClassFixture<HartModemPort>
    {
        [Fact]
        public void CurrentReadingIsScaledToPercentOfSpan()
        {
            EMCurrentChannel channel = new EMCurrentChannel();
            // Linear map from 4–20 mA onto 0–100 %: 12 mA is (12 − 4) / 16 = 0.5 of the span,
            // hence the 50 asserted below.
            channel.ChannelSettings.ScaleConfig = new ScaleConfig(true, XferFunType.Linear,
                new TRange(6, 4, 20, ElectricUnit.mA), new TRange(6, 0, 100, new TextualUnit("%")));

            // The same value goes into all four readings, so the result does not depend on which
            // reading each output is taken from.
            channel.SetProcessValues(12, 12, 12, 12);

            // No tare has been set, so the tared value is the input, 12, unchanged.
            Assert.Equal(12, channel.TaredVar.Value, 6);
            Assert.Equal(50, channel.ScaledVar.Value, 6);
        }

        [Fact]
        public void CurrentPastTheInnerLimitIsFlaggedOverRange()
        {
            EMCurrentChannel channel = new EMCurrentChannel();
            bool? reported = null;
            // Records the last flag the event raised, so the test can check that the change was
            // announced and not only stored.
            channel.OnOverrangeChanged += (sender, isOverrange) => reported = isOverrange;

            channel.SetProcessValues(30.9, 30.9, 30.9, 30.9);
            // 30.9 is inside the limit, so the flag stays false.
            Assert.False(channel.IsOverRange);

            // The limit is judged on the trimmed value (index 1), not on the filtered one.
            channel.SetProcessValues(0, 31.2, 0, 0);
            // With 31.2 the flag turns on although the other readings are 0, so the limit lies
            // between 30.9 and 31.2; the flag, the alarm and the event all change in the same
            // call.
            Assert.True(channel.IsOverRange);
            Assert.True(channel.IsOverRangeAlarm);
            Assert.True(reported);
        }

        [Fact]
        public void SwitchKeepsOnlyTheLatestTwoActions()
        {
            EMSwitchChannel channel = new EMSwitchChannel();
            // Three actions go in and the channel keeps two, dropping the oldest (Open at 1.0), so
            // the first one kept is the Close.
            channel.AddSwitchAction(SwitchStatus.Open, 1.0, 3, PressureUnit.kPa);
            channel.AddSwitchAction(SwitchStatus.Close, 2.0, 3, PressureUnit.kPa);
            channel.AddSwitchAction(SwitchStatus.Open, 3.0, 3, PressureUnit.kPa);

            Assert.Equal(2, channel.GetSwitchValueCount());
            Assert.Equal(SwitchStatus.Close, channel.GetSwitchActionFirst().Status);
            Assert.Equal(SwitchStatus.Open, channel.GetSwitchActionSecond().Status);
        }

        [Fact]
        public void CurrentBelowTheSpanIsScaledOnAPowerCurve()
        {
            EMCurrentChannel channel = new EMCurrentChannel();
            channel.ChannelSettings.ScaleConfig = new ScaleConfig(true, XferFunType.Pow3SquareRoot,
                new TRange(6, 4, 20, ElectricUnit.mA), new TRange(6, 0, 100, new TextualUnit("%")));

            // 0 mA is below the 4 mA start, a span fraction of (0 − 4) / 16 = −0.25, and the power
            // curve still gives a finite −12.5 %.
            channel.SetProcessValues(0, 0, 0, 0);

            Assert.Equal(-12.5, channel.ScaledVar.Value, 6);
        }

        [Fact]
        public void SwitchAndFormulaTransferFunctionsCompareByValue()
        {
            TXferFunction sw = new TSwitchXferFunction();
            // == is overloaded on TXferFunction; the same instance and a new switch function with
            // no settings both compare equal.
            Assert.True(sw == sw);
            Assert.True(sw == new TSwitchXferFunction());
            Assert.False(sw != new TSwitchXferFunction());

            TXferFunction formula = new TFormulaXferFunction { InputFormula = "x*2" };
            // Formulas compare regardless of letter case, so x*2 equals X*2, while a different
            // multiplier makes them unequal.
            Assert.True(formula == new TFormulaXferFunction { InputFormula = "X*2" });
            Assert.True(formula != new TFormulaXferFunction { InputFormula = "x*3" });
        }

        [Fact]
        public void StandardTransferFunctionsCompareByTheirEnds()
        {
            TXferFunction linear = new TStandardXferFunction(XferFunType.Linear, new TRange(3, 4, 20, ElectricUnit.mA), new TRange(2, 0, 100, PressureUnit.kPa));
            Assert.True(linear == new TStandardXferFunction(XferFunType.Linear, new TRange(3, 4, 20, ElectricUnit.mA), new TRange(2, 0, 100, PressureUnit.kPa)));
            // Only the upper end of the output range differs (100 against 200 kPa), and that alone
            // makes != true.
            Assert.True(linear != new TStandardXferFunction(XferFunType.Linear, new TRange(3, 4, 20, ElectricUnit.mA), new TRange(2, 0, 200, PressureUnit.kPa)));
        }

        [Fact]
        public void PVUnitChoicesOfAnUnknownDeviceMapEachShownPlaceToItsUnit()
        {
            // Device type 0 is of no known category; its table lists a temperature unit before
            // the pressure units, which are shown first.
            XmlDocument doc = new XmlDocument();
            doc.LoadXml("<DEVICE><PARAMS><PARAM name='PVUnit' label='PV Unit' type='Unit'><ITEMS>" +
                "<ITEM value='32' label='degC'/><ITEM value='7' label='bar'/><ITEM value='12' label='kPa'/>" +
                "</ITEMS></PARAM></PARAMS></DEVICE>");
            List<Param> parameters;
            List<HARTCommand> commands;
            HartMenu menu;
            List<ResponseCode> codes;
            Assert.True(XmlDevice.Parse(doc, HARTRev.REV_5, out parameters, out commands, out menu, out codes));
            EnumParam pvUnit = (EnumParam)Param.Find(parameters, "PVUnit");
            // 32 is the degC item, which comes first in the XML.
            pvUnit.Value = 32;

            List<string> choices;
            Dictionary<int, uint> choicesList;
            int selectedIndex;
            // choices receives the labels in display order, choicesList maps each display index to
            // its unit code, and selectedIndex is the display place of pvUnit's value.
            HartUtils.GetHartPVUnitDisplayTables(new HartDDDevice(null, new UniqueIdentifier(0, new byte[12])), pvUnit,
                out choices, out choicesList, out selectedIndex);

            Assert.Equal(new[] { "bar", "kPa", "degC" }, choices);
            Assert.Equal(7u, choicesList[0]);
            Assert.Equal(12u, choicesList[1]);
            Assert.Equal(32u, choicesList[2]);
            // Code 32 moves from first place in the XML to third on screen, and selectedIndex
            // follows the display order, not the XML order.
            Assert.Equal(2, selectedIndex);
        }
    }
}
