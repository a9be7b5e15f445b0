namespace SelreFen.Formulae.Temperature.RTDS {
    /// <summary>
    /// 热电阻: the resistance thermometer curves, named after R0 and the coefficient alpha by its digits
    /// (Pt100_385 is R0 = 100 ohm, alpha = 0.00385).
    /// </summary>
    public class RTD : TemperatureSensor {
        public static readonly RTD Pt10_385 = new RTD();
        public static readonly RTD Pt50_385 = new RTD();
        public static readonly RTD Pt100_385 = new RTD();
        public static readonly RTD Pt200_385 = new RTD();
        public static readonly RTD Pt400_385 = new RTD();
        public static readonly RTD Pt500_385 = new RTD();
        public static readonly RTD Pt1000_385 = new RTD();
        public static readonly RTD Pt100_3916 = new RTD();
        public static readonly RTD Pt200_3916 = new RTD();
        public static readonly RTD Pt100_3910 = new RTD();
        public static readonly RTD Ni100_617 = new RTD();
        public static readonly RTD Ni100_618 = new RTD();
        public static readonly RTD Ni120_672 = new RTD();
        public static readonly RTD Cu10_427 = new RTD();
        public static readonly RTD Cu50_428 = new RTD();
        public static readonly RTD Cu100_428 = new RTD();
    }
}
