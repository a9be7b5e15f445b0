namespace SelreFen.Formulae.Temperature {
    /// <summary>
    /// 温度传感器: a sensor curve that a HART temperature transmitter's description picks by its sensor
    /// code (HartTemperatureTransmitterDevice.TransferSensor). The program names the curves and makes no
    /// conversion with them.
    /// </summary>
    public abstract class TemperatureSensor {
    }
}
