/*
 * Keeps resource names as string constants whose values match their identifiers, so a lookup by
 * constant and a lookup by the literal name reach the same resource.
 */
namespace VALDENOR.Resources
{
    /// <summary>
    /// Names of string resources, for StringsManager.GetString.
    /// </summary>
    public static class StringKeys
    {
        /// <summary>
        /// Changing a constant's value changes which resource is looked up; renaming the identifier
        /// alone does not.
        /// </summary>
        public const string HART_Initial_Sensor_Trim_Proceed = "HART_Initial_Sensor_Trim_Proceed";
        public const string HART_Initial_Sensor_Trim_Proceed_Title = "HART_Initial_Sensor_Trim_Proceed_Title";
        public const string HART_Loop_Test = "HART_Loop_Test";
        public const string HART_Pressure_Zero = "HART_Pressure_Zero";
        public const string HART_Service = "HART_Service";
        public const string HART_Without0Address = "HART_Without0Address";
        public const string Maintenance_CalibrationRecord = "Maintenance_CalibrationRecord";
        public const string Maintenance_More = "Maintenance_More";
        public const string PageNumber = "PageNumber";
        public const string ScreenTest = "ScreenTest";
        public const string Warning = "Warning";
    }
}
