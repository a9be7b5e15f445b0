/*
 * Builds the device description sent to the server as a protobuf contract. InitialData must be
 * called to fill it. It takes identity and version data from host settings. It turns the pressure
 * channel's range into a JSON list of RangeInfo entries. Name, ManufactureName and ManufactureDate
 * are left blank.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;
using VALDENOR.Core.Settings;
using Newtonsoft.Json;
using VALDENOR.Module.Channels;
using VALDENOR.Module.Pressure;
using Microsoft.Win32;

namespace VALDENOR.CloudClient.LinkToServer 
{
    [ProtoContract]
    public class DeviceInfo
    {
        [ProtoMember(1)]
        public string Category { get; set; }

        [ProtoMember(2)]
        public string MainVersion { get; set; }

        [ProtoMember(3)]
        public string ComponentsVersion { get; set; }

        [ProtoMember(4)]
        public string DeviceID { get; set; }

        [ProtoMember(5)]
        public string Model { get; set; }

        [ProtoMember(6)]
        public string SN { get; set; }

        [ProtoMember(7)]
        public string Range { get; set; }

        [ProtoMember(8)]
        public string Name { get; set; }

        [ProtoMember(9)]
        public string ManufactureName { get; set; }

        [ProtoMember(10)]
        public DateTime ManufactureDate { get; set; }

        /// <summary>
        /// Reads static host state and the global pressure entity, so that state must already
        /// exist; the cast on the range line throws if the entity is not a PressureChannel.
        /// </summary>
        public void InitialData()
        {
            DeviceID = VALDENORHost.SerialNumber;
            Model = VALDENORHost.Model;
            List<RangeInfo> rangelist = new List<RangeInfo>();
            rangelist.Add(new RangeInfo("Pressure",((PressureChannel)IPM.Entity).RangeText));
            // Range holds JSON text rather than a nested message, e.g.
            // [{"Key":"Pressure","Range":"<range text>"}], since Newtonsoft writes the Key and
            // Range properties.
            Range = JsonConvert.SerializeObject(rangelist);
            SN = VALDENORHost.SerialNumber;
            Name = "";
            ManufactureName = "";
            ManufactureDate = DateTime.MinValue;
            string softVer;
            string hardVer;
            GetSystemVersion(out softVer, out hardVer);
            Category = "VALDENOR";
            MainVersion = VALDENORHost.AppVersion.ToString();
        }

        /// <summary>
        /// Returns false if reading throws, leaving both outputs empty. Registry.GetValue gives the
        /// "" default when the value is absent but null when the key itself is absent; ToString on
        /// that null throws and is caught here.
        /// </summary>
        private bool GetSystemVersion(out string softVer, out string hardVer)
        {
            softVer = string.Empty;
            hardVer = string.Empty;
            try
            {
                softVer = Registry.GetValue(@"HKEY_LOCAL_MACHINE\Ident", "KernelVersion", "").ToString();
                hardVer = Registry.GetValue(@"HKEY_LOCAL_MACHINE\Ident", "BoardVersion", "").ToString();
            }
            catch
            {
                return false;
            }
            return true;
        }
    }

    /// <summary>
    /// Key/range pair that exists only to be serialized to JSON for DeviceInfo.Range.
    /// </summary>
    public class RangeInfo
    {
        private string _key = string.Empty;
        public string Key
        {
            get { return _key; }
            set { _key = value; }
        }
        private string _range = string.Empty;
        public string Range
        {
            get { return _range; }
            set { _range = value; }
        }
        public RangeInfo(string key, string range) 
        {
            _key = key;
            _range = range;
        }
    }
}
