/*
 * Splits an MQTT topic on '/' and exposes segments by position: root, ATC, client id, then a
 * numeric status. Example: "r/a/c42/3" gives Root "r", ATC "a", ClientId "c42" and Status
 * (StatusCode)3.
 */
using System;

namespace VALDENOR.CloudClient.MqttR
{
    class TopicParser
    {
        string[] dirs = new string[0];

        public string Topic { get; private set; }
        public int Depths => dirs.Length;

        public string Root => this[0];

        public string ATC => this[1];

        public string ClientId => this[2];

        public StatusCode Status
        {
            get
            {//也可能非法访问
                string v = this[3];

                try
                {
                    return (StatusCode)int.Parse(v);
                }
                catch
                {
                    // A missing fourth segment reads as empty text, which int.Parse rejects, so
                    // short topics and non-numeric values both yield ActionCarryCode.
                    return StatusCode.ActionCarryCode;
                }
            }
        }

        public string this[int idx]
        {
            get
            {//非法index 访问

                // An index past the last segment returns an empty string instead of throwing.
                if (dirs != null && dirs.Length > 0 && idx < dirs.Length)
                {
                    return dirs[idx];
                }
                else
                    return string.Empty;
            }
        }

        public TopicParser(string topic)
        {
            Topic = topic;
            dirs = Topic.Split('/');
        }
    }
}
