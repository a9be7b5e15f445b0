using System;
using SelreFen.Formulae.Temperature.RTDS;
using SelreFen.Formulae.Temperature.TCS;
using Xunit;

namespace VALDENOR.Tests {
    public class TemperatureSensorTests {
        [Fact]
        public void Pt100FollowsCallendarVanDusenOnBothSidesOfZero() {
            Assert.Equal(138.5055, RTD.Pt100_385.GetSignal(100), 4);
            Assert.Equal(60.2558, RTD.Pt100_385.GetSignal(-100), 4);
            Assert.Equal(-100.0, RTD.Pt100_385.GetTemperature(60.2558), 3);
        }

        [Fact]
        public void TypeKMatchesIts90TableInBothDirections() {
            Assert.Equal(20.644, TC.K.GetSignal(500), 3);
            Assert.Equal(0.0, TC.K.GetSignal(0), 6);
            Assert.Equal(500.0, TC.K.GetTemperature(20.644), 1);
            Assert.Equal(-100.0, TC.K.GetTemperature(-3.554), 1);
        }

        [Fact]
        public void RangesAreChecked() {
            Assert.Throws<ArgumentOutOfRangeException>(() => TC.T.GetSignal(401));
            Assert.Throws<ArgumentOutOfRangeException>(() => TC.B.GetTemperature(0.1));
            Assert.Throws<ArgumentOutOfRangeException>(() => RTD.Pt100_385.GetTemperature(10));
        }
    }
}
