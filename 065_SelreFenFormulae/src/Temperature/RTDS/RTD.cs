using System;

namespace SelreFen.Formulae.Temperature.RTDS {
    /// <summary>
    /// 热电阻: a resistance thermometer R(t) = R0 * W(t), named after R0 and the mean coefficient
    /// alpha = (R100 - R0) / (100 * R0) by its digits (Pt100_385 is R0 = 100 ohm, alpha = 0.00385).
    /// The temperature at a resistance is found by bisection on W, which rises over the whole range.
    /// </summary>
    public class RTD : TemperatureSensor {
        // Callendar–Van Dusen, IEC 60751 (alpha 0.00385).
        private static readonly double[] IEC60751 = { 3.9083e-3, -5.775e-7, -4.183e-12 };
        // Callendar–Van Dusen, JIS C 1604-1981 (alpha 0.003916).
        private static readonly double[] JIS1604 = { 3.9739e-3, -5.870e-7, -4.4e-12 };
        // Callendar–Van Dusen, GOST 6651-2009 platinum (alpha 0.00391).
        private static readonly double[] GOST6651 = { 3.9690e-3, -5.841e-7, -4.330e-12 };

        public static readonly RTD Pt10_385 = Platinum("Pt10_385", 10, IEC60751, 850);
        public static readonly RTD Pt50_385 = Platinum("Pt50_385", 50, IEC60751, 850);
        public static readonly RTD Pt100_385 = Platinum("Pt100_385", 100, IEC60751, 850);
        public static readonly RTD Pt200_385 = Platinum("Pt200_385", 200, IEC60751, 850);
        public static readonly RTD Pt400_385 = Platinum("Pt400_385", 400, IEC60751, 850);
        public static readonly RTD Pt500_385 = Platinum("Pt500_385", 500, IEC60751, 850);
        public static readonly RTD Pt1000_385 = Platinum("Pt1000_385", 1000, IEC60751, 850);
        public static readonly RTD Pt100_3916 = Platinum("Pt100_3916", 100, JIS1604, 650);
        public static readonly RTD Pt100_3910 = Platinum("Pt100_3910", 100, GOST6651, 850);

        /// <summary>
        /// Ni100 DIN 43760 (alpha 0.00618): W = 1 + A t + B t^2 + D t^4 + F t^6.
        /// </summary>
        public static readonly RTD Ni100_618 = new RTD("Ni100_618", 100, -60, 250,
            t => 1 + 5.485e-3 * t + 6.650e-6 * t * t + 2.805e-11 * Math.Pow(t, 4) - 2.000e-17 * Math.Pow(t, 6));

        /// <summary>
        /// Ni100 GOST 6651-2009 (alpha 0.00617): W = 1 + A t + B t^2, plus C (t - 100) t^2 from 100 °C.
        /// </summary>
        public static readonly RTD Ni100_617 = new RTD("Ni100_617", 100, -60, 180,
            t => 1 + 5.4963e-3 * t + 6.7556e-6 * t * t + (t < 100 ? 0 : 9.2004e-9 * (t - 100) * t * t));

        /// <summary>
        /// Ni120 with alpha 0.00672 (Edison curve No. 7): no reference function is held here, so both
        /// directions throw NotSupportedException.
        /// </summary>
        public static readonly RTD Ni120_672 = new RTD("Ni120_672", 120, -80, 260, null);

        /// <summary>
        /// Cu10 (alpha 0.00427, 9.035 ohm at 0 °C and 10 ohm at 25 °C), taken as linear.
        /// </summary>
        public static readonly RTD Cu10_427 = new RTD("Cu10_427", 9.035, -50, 250, t => 1 + 4.27e-3 * t);

        public static readonly RTD Cu50_428 = new RTD("Cu50_428", 50, -180, 200, CopperGost);
        public static readonly RTD Cu100_428 = new RTD("Cu100_428", 100, -180, 200, CopperGost);

        private readonly double r0;
        private readonly Func<double, double> ratio;

        private RTD(string name, double r0, double minTemperature, double maxTemperature, Func<double, double> ratio)
            : base(name, minTemperature, maxTemperature) {
            this.r0 = r0;
            this.ratio = ratio;
        }

        /// <summary>
        /// Callendar–Van Dusen: W = 1 + A t + B t^2 + C (t - 100) t^3, the C term only below 0 °C.
        /// </summary>
        private static RTD Platinum(string name, double r0, double[] abc, double maxTemperature) {
            double a = abc[0], b = abc[1], c = abc[2];
            return new RTD(name, r0, -200, maxTemperature,
                t => 1 + a * t + b * t * t + (t < 0 ? c * (t - 100) * t * t * t : 0));
        }

        /// <summary>
        /// Copper GOST 6651-2009 (alpha 0.00428): W = 1 + A t from 0 °C; below 0 °C
        /// W = 1 + A t + B t (t + 6.7) + C t^3.
        /// </summary>
        private static double CopperGost(double t) {
            if (t >= 0)
                return 1 + 4.28e-3 * t;
            return 1 + 4.28e-3 * t - 6.2032e-7 * t * (t + 6.7) + 8.5154e-10 * t * t * t;
        }

        /// <summary>
        /// Resistance in ohms at the temperature in °C.
        /// </summary>
        public override double GetSignal(double temperature) {
            CheckCurve();
            CheckTemperature(temperature);
            return r0 * ratio(temperature);
        }

        /// <summary>
        /// Temperature in °C at the resistance in ohms.
        /// </summary>
        public override double GetTemperature(double signal) {
            CheckCurve();
            double w = signal / r0;
            double low = MinTemperature, high = MaxTemperature;
            if (!(w >= ratio(low) && w <= ratio(high)))
                throw new ArgumentOutOfRangeException("signal", signal,
                    string.Format("{0} is defined from {1} to {2} ohm", Name, r0 * ratio(low), r0 * ratio(high)));
            while (high - low > 1e-9) {
                double mid = (low + high) / 2;
                if (ratio(mid) < w)
                    low = mid;
                else
                    high = mid;
            }
            return (low + high) / 2;
        }

        private void CheckCurve() {
            if (ratio == null)
                throw new NotSupportedException(Name + " has no reference function");
        }
    }
}
