/*
 * Names thirteen thermocouple curves as static TC instances that carry no data, one for each type
 * letter.
 */
namespace SelreFen.Formulae.Temperature.TCS {
    /// <summary>
    /// 热电偶: the thermocouple curves, named after their type letter.
    /// </summary>
    public class TC : TemperatureSensor {
        /// <summary>
        /// Each field holds its own instance, made once when the class is initialized, so the
        /// curves can be told apart only by reference.
        /// </summary>
        public static readonly TC A = new TC();
        public static readonly TC B = new TC();
        public static readonly TC C = new TC();
        public static readonly TC D = new TC();
        public static readonly TC E = new TC();
        public static readonly TC J = new TC();
        public static readonly TC K = new TC();
        public static readonly TC L = new TC();
        public static readonly TC N = new TC();
        public static readonly TC R = new TC();
        public static readonly TC S = new TC();
        public static readonly TC T = new TC();
        public static readonly TC U = new TC();
    }
}
