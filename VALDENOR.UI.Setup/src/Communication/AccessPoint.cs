using Newtonsoft.Json;

namespace VALDENOR.UI.Setup.Communication
{
    /// <summary>
    /// 已保存的 Wi-Fi 网络：SSID 与密码，由 AccessPointsConfig 存入 AccessPoints.config。
    /// </summary>
    public class AccessPoint
    {
        public AccessPoint()
        {
        }

        public AccessPoint(string ssid, string password)
        {
            Ssid = ssid;
            Password = password;
        }

        public string Ssid { get; set; }

        public string Password { get; set; }

        /// <summary>
        /// The SCPI commands read the SSID under this name.
        /// </summary>
        [JsonIgnore]
        public string SSIDName { get { return Ssid; } }
    }
}
