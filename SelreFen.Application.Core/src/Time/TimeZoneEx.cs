using System;
using System.Collections.Generic;
using SelreFen.IO.Profile;

namespace SelreFen.Application.Core
{
    /// <summary>
    /// A time zone the user can choose. Id is its place in TimeZoneInfoList, the zones of the
    /// system ordered by their offset to UTC.
    /// </summary>
    public class iTimeZoneInfo
    {
        private static List<iTimeZoneInfo> _TimeZoneInfoList = null;

        public static List<iTimeZoneInfo> TimeZoneInfoList
        {
            get
            {
                if (_TimeZoneInfoList == null)
                {
                    List<TimeZoneInfo> zones = new List<TimeZoneInfo>(TimeZoneInfo.GetSystemTimeZones());
                    if (zones.Count == 0)
                        zones.Add(TimeZoneInfo.Utc);
                    zones.Sort(delegate(TimeZoneInfo z1, TimeZoneInfo z2)
                    {
                        int c = z1.BaseUtcOffset.CompareTo(z2.BaseUtcOffset);
                        return c != 0 ? c : string.CompareOrdinal(z1.Id, z2.Id);
                    });
                    List<iTimeZoneInfo> list = new List<iTimeZoneInfo>();
                    for (int i = 0; i < zones.Count; i++)
                        list.Add(new iTimeZoneInfo(i, zones[i]));
                    _TimeZoneInfoList = list;
                }
                return _TimeZoneInfoList;
            }
        }

        private int _Id;
        public int Id
        {
            get { return _Id; }
        }

        private TimeZoneInfo _Zone;
        internal TimeZoneInfo Zone
        {
            get { return _Zone; }
        }

        public string DisplayName
        {
            get { return _Zone.DisplayName; }
        }

        private iTimeZoneInfo(int id, TimeZoneInfo zone)
        {
            _Id = id;
            _Zone = zone;
        }
    }

    /// <summary>
    /// 系统时区: the zone the clock's local time is in. It is kept in the profile given to
    /// Initialize (section "DateTime", key "TimeZone", the zone's name); without one the
    /// computer's zone is used.
    /// </summary>
    public static class TimeZoneEx
    {
        private const string Section = "DateTime";

        private static iProfile _Profile = null;
        private static iTimeZoneInfo _SystemTimeZone = null;

        /// <summary>
        /// Reads the zone from profile. With saveDefault a profile without a zone gets the current
        /// one written into it.
        /// </summary>
        public static void Initialize(iProfile profile, bool saveDefault)
        {
            _Profile = profile;
            if (profile == null)
                return;
            string name = profile.GetValue(Section, "TimeZone", string.Empty);
            iTimeZoneInfo zone = iTimeZoneInfo.TimeZoneInfoList.Find(delegate(iTimeZoneInfo z) { return z.Zone.Id == name; });
            if (zone != null)
                _SystemTimeZone = zone;
            else if (saveDefault)
                profile.SetValue(Section, "TimeZone", SystemTimeZone.Zone.Id);
        }

        public static iTimeZoneInfo SystemTimeZone
        {
            get
            {
                if (_SystemTimeZone == null)
                {
                    // The computer's zone, else the first one with its offset to UTC.
                    TimeZoneInfo local = TimeZoneInfo.Local;
                    _SystemTimeZone = iTimeZoneInfo.TimeZoneInfoList.Find(delegate(iTimeZoneInfo z) { return z.Zone.Id == local.Id; })
                        ?? iTimeZoneInfo.TimeZoneInfoList.Find(delegate(iTimeZoneInfo z) { return z.Zone.BaseUtcOffset == local.BaseUtcOffset; })
                        ?? iTimeZoneInfo.TimeZoneInfoList[0];
                }
                return _SystemTimeZone;
            }
            set
            {
                if (value == null)
                    return;
                _SystemTimeZone = value;
                if (_Profile != null)
                    _Profile.SetValue(Section, "TimeZone", value.Zone.Id);
            }
        }

        internal static DateTime ToLocal(DateTime utc)
        {
            return TimeZoneInfo.ConvertTimeFromUtc(DateTime.SpecifyKind(utc, DateTimeKind.Utc), SystemTimeZone.Zone);
        }

        internal static DateTime ToUtc(DateTime local)
        {
            DateTime unspecified = DateTime.SpecifyKind(local, DateTimeKind.Unspecified);
            TimeZoneInfo zone = SystemTimeZone.Zone;
            // A time the change to summer time skips is taken as standard time.
            if (zone.IsInvalidTime(unspecified))
                return DateTime.SpecifyKind(unspecified - zone.BaseUtcOffset, DateTimeKind.Utc);
            return TimeZoneInfo.ConvertTimeToUtc(unspecified, zone);
        }
    }
}
