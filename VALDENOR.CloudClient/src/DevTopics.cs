/*
 * Format patterns for MQTT topics: publish topics take the device type, then a serial number or
 * version; the IO subscribe topic takes this device's serial number.
 */
namespace VALDENOR.CloudClient
{
    class DevTopics
    {
        #region publish topic

        public static string PUBTopic_LW = "DEV/{0}/LW/{1}";

        public static string PUBTopic_LD = "DEV/{0}/LD/{1}";

        public static string PUBTopic_IO = "DEV/{0}/IO/{1}";

        #endregion

        #region subscribe topic

        public static string SUBTopic_ESLW = "ES/LW";

        public static string SUBTopic_IO = "SER/DEV/{0}/IO";

        #endregion

        
    }
}
