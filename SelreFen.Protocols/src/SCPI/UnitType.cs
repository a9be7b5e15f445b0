namespace SelreFen.Protocols.SCPI
{
    /// <summary>
    /// SCPI Base Units
    /// </summary>
    public enum UnitType
    {
        /// <summary>
        /// None marks a unitless value.
        /// </summary>
        None = -1,
        Pressure = 0,//PA
        Voltage = 1,//V
        Current = 2,//A
        Resistance = 3,//Ω
        Inductance = 4,//H
        Capacitance = 5,//F
        Power = 6,//W
        Energy = 7,//J
        Frequency = 8,//Hz
        Second = 9,//S
        Temperature = 10, //C
        电压 = Voltage
    }
}
