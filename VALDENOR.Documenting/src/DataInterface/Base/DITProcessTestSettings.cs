/*
 * Protobuf-serializable process test settings used on the data-interface side, with conversions to
 * and from TProcessTestSettings. The base type carries the repeat count, stroke mode, readings per
 * point, dwell and reading-interval times and the test point list. The dial gauge subtype adds a
 * readout format and a tap flag. Both implicit operators turn null into null. Conversion toward
 * the T side goes through the virtual ConvetToTProcessTestSettings, so a dial gauge object held as
 * the base type still yields a TDialGaugeProcessTestSettings.
 */
using System.Collections.Generic;
using VALDENOR.Documenting.Base;
using VALDENOR.Documenting.Common;
using ProtoBuf;

namespace VALDENOR.Documenting.DataInterface.Base
{
    /// <summary>
    /// ProtoInclude tag 600 is outside this type's member numbers 1–6, so the subtype's data can
    /// travel under it without clashing with the base fields.
    /// </summary>
    [ProtoContract]
    [ProtoInclude(600,typeof(DITDialGaugeProcessTestSettings))]
    public class DITProcessTestSettings
    {
        /// <summary>
        /// A default-constructed object starts with one repeat, one reading and the NUpNDown stroke
        /// mode, while dwell and interval stay at zero.
        /// </summary>
        private ushort _repeats =1;
        private DIStroke _processMode = DIStroke.NUpNDown;
        private ushort _readingTimes =1;
        private ushort _dwellTimeSeconds;
        private ushort _readingIntervalSeconds;
        /// <summary>
        /// Starts as an empty list, so the property is non-null unless a setter or constructor
        /// assigns null.
        /// </summary>
        private List<DITPoint> _testPointList = new List<DITPoint>();

        [ProtoMember(1)]
        public ushort Repeats
        {
            get { return _repeats; }
            set { _repeats = value; }
        }
        
        [ProtoMember(2)]
        public DIStroke ProcessMode
        {
            get { return _processMode; }
            set { _processMode = value; }
        }
        
        [ProtoMember(3)]
        public ushort ReadingTimes
        {
            get { return _readingTimes; }
            set { _readingTimes = value; }
        }
        
        [ProtoMember(4)]
        public ushort DwellTimeSeconds
        {
            get { return _dwellTimeSeconds; }
            set { _dwellTimeSeconds = value; }
        }
        
        [ProtoMember(5)]
        public ushort ReadingIntervalSeconds
        {
            get { return _readingIntervalSeconds; }
            set { _readingIntervalSeconds = value; }
        }

        /// <summary>
        /// OverwriteList makes deserialization replace the pre-created empty list instead of
        /// appending to it.
        /// </summary>
        [ProtoMember(6,OverwriteList = true)]
        public List<DITPoint> TestPointList
        {
            get { return _testPointList; }
            set { _testPointList = value; }
        }

        public DITProcessTestSettings()
        {
        }
        /// <summary>
        /// The caller's list is stored by reference, so later changes the caller makes to it show
        /// up here.
        /// </summary>
        public DITProcessTestSettings(ushort repeats, DIStroke processMode, ushort readingTimes, ushort dwellTimeSeconds, ushort readingIntervalSeconds, List<DITPoint> testPoints)
        {
            Repeats = repeats;
            ProcessMode = processMode;
            ReadingTimes = readingTimes;
            DwellTimeSeconds = dwellTimeSeconds;
            ReadingIntervalSeconds = readingIntervalSeconds;
            TestPointList = testPoints;
        }
        /// <summary>
        /// ProcessMode is converted by a numeric cast, and the points go through
        /// TProcessTestSettings.ConvertToDIPoints.
        /// </summary>
        public DITProcessTestSettings(TProcessTestSettings setting)
        {
            Repeats = setting.Repeats;
            ProcessMode = (DIStroke)setting.ProcessMode;
            ReadingTimes = setting.ReadingTimes;
            DwellTimeSeconds = setting.DwellTimeSeconds;
            ReadingIntervalSeconds = setting.ReadingIntervalSeconds;
            TestPointList = TProcessTestSettings.ConvertToDIPoints(setting.TestPointList);
        }

        /// <summary>
        /// The dial gauge subclass overrides this so that its extra fields reach the T side.
        /// </summary>
        public virtual TProcessTestSettings ConvetToTProcessTestSettings()
        {
            return new TProcessTestSettings(this);
        }

        /// <summary>
        /// A null or empty input gives a new empty list. Otherwise each DITPoint is added in order,
        /// relying on its conversion to TPoint, so three input points give a list of three.
        /// </summary>
        public static List<TPoint> ConvertToPoints(List<DITPoint> diPoints)
        {
            if (null == diPoints || diPoints.Count == 0)
                return new List<TPoint>();
            List<TPoint> ret = new List<TPoint>(diPoints.Count);
            foreach (DITPoint diPoint in diPoints)
            {
                ret.Add(diPoint);
            }
            return ret;
        }

        /// <summary>
        /// The conversion is delegated to the T-side object's own ConvertToDITProcessTestSettings
        /// method.
        /// </summary>
        public static implicit operator DITProcessTestSettings(TProcessTestSettings setting)
        {
            return setting == null ? null : setting.ConvertToDITProcessTestSettings();
        }
        public static implicit operator TProcessTestSettings(DITProcessTestSettings diSetting)
        {
            return diSetting == null ? null : diSetting.ConvetToTProcessTestSettings();
        }
    }

    /// <summary>
    /// Member numbers 1 and 2 belong to this subtype's own message, which is reached through tag
    /// 600, so they do not clash with the base numbers.
    /// </summary>
    [ProtoContract]
    public class DITDialGaugeProcessTestSettings : DITProcessTestSettings
    {
        private ReadoutFormatType _readoutFormat =ReadoutFormatType.Value;
        private bool _tapEnable;

        [ProtoMember(1)]
        public ReadoutFormatType ReadoutFormat
        {
            get { return _readoutFormat; }
            set { _readoutFormat = value; }
        }
        [ProtoMember(2)]
        public bool TapEnable
        {
            get { return _tapEnable; }
            set { _tapEnable = value; }
        }

        public DITDialGaugeProcessTestSettings()
        {
 
        }
        /// <summary>
        /// The base constructor sets the shared fields first, and then the two dial-gauge fields
        /// are set.
        /// </summary>
        public DITDialGaugeProcessTestSettings(ushort repeats, DIStroke processMode, ushort readingTimes, ushort dwellTimeSeconds, ReadoutFormatType readoutFormat, bool tapEnable, ushort readingIntervalSeconds, List<DITPoint> testPoints):base(repeats,processMode,readingTimes,dwellTimeSeconds,readingIntervalSeconds,testPoints)
        {
            ReadoutFormat = readoutFormat;
            TapEnable = tapEnable;
        }

        /// <summary>
        /// The shared fields are copied by the base constructor, and only the readout format and
        /// tap flag are copied here.
        /// </summary>
        public DITDialGaugeProcessTestSettings(TDialGaugeProcessTestSettings settings):base(settings)
        {
            ReadoutFormat = settings.ReadoutFormat;
            TapEnable = settings.TapEnable;
        }

        public override TProcessTestSettings ConvetToTProcessTestSettings()
        {
            return new TDialGaugeProcessTestSettings(this);
        }
    }
}
