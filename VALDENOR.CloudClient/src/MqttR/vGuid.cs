/*
 * Makes a 22-character id: a GUID's 16 bytes encode to 24 Base64 characters, two of them padding,
 * with '/' and '+' replaced.
 */
using System;

namespace VALDENOR.CloudClient.MqttR
{
    internal class vGuid
    {
        public static string New()
        {
            var guidString = Convert.ToBase64String(Guid.NewGuid().ToByteArray());
            guidString = guidString.Replace("/", "-").Replace("+", "_");
            return guidString.Substring(0, 22);
        }
    }
}
