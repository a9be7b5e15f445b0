using System;

namespace SelreFen.Formulae.Temperature {
    /// <summary>
    /// 温度传感器的变送模型: the conversion curve between a temperature in °C (ITS-90) and the signal
    /// of the sensor, in ohms for a resistance thermometer (RTD) and in millivolts for a thermocouple
    /// (TC) with its reference junction at 0 °C. Both directions throw ArgumentOutOfRangeException
    /// outside the range where the curve is defined.
    /// </summary>
    public abstract class TemperatureSensor {
        protected TemperatureSensor(string name, double minTemperature, double maxTemperature) {
            Name = name;
            MinTemperature = minTemperature;
            MaxTemperature = maxTemperature;
        }

        public string Name { get; private set; }
        public double MinTemperature { get; private set; }
        public double MaxTemperature { get; private set; }

        /// <summary>
        /// The signal (ohm or mV) at the given temperature (°C).
        /// </summary>
        public abstract double GetSignal(double temperature);

        /// <summary>
        /// The temperature (°C) at the given signal (ohm or mV).
        /// </summary>
        public abstract double GetTemperature(double signal);

        protected void CheckTemperature(double temperature) {
            if (!(temperature >= MinTemperature && temperature <= MaxTemperature))
                throw new ArgumentOutOfRangeException("temperature", temperature,
                    string.Format("{0} is defined from {1} to {2} °C", Name, MinTemperature, MaxTemperature));
        }
    }
}
