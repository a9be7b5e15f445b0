using System;
using SelreFen.Application.Core;

namespace VALDENOR.UI.Base.Components.GaugeMode
{
    /// <summary>
    /// One dial pressure gauge kept in GaugesConfig: name, serial number, range with its digits and
    /// unit, pressure type, accuracy (%FS) and scale division. Id tells the gauges apart.
    /// </summary>
    public class DialGauge
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public string SN { get; set; }
        public double Lrv { get; set; }
        public double Urv { get; set; }
        public int Digits { get; set; }
        public int UnitID { get; set; }
        public PressureType PType { get; set; }
        public double Accuracy { get; set; }
        public double ScaleDivision { get; set; }

        public DialGauge()
        {
            Id = Guid.NewGuid();
        }

        public DialGauge(string name, string sn, double lrv, double urv, int digits, int unitID,
            PressureType pType, double accuracy, double scaleDivision)
            : this()
        {
            Name = name;
            SN = sn;
            Lrv = lrv;
            Urv = urv;
            Digits = digits;
            UnitID = unitID;
            PType = pType;
            Accuracy = accuracy;
            ScaleDivision = scaleDivision;
        }
    }
}
