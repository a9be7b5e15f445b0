/*
 * Keeps the settings for one test process: how often it repeats, its stroke mode, how many
 * readings are taken, the dwell and reading-interval times, and the test points. Times are stored
 * only in seconds, and the minute properties are views computed from and written back to those
 * seconds fields. The settings are built from a DITProcessTestSettings, whose ConvertToPoints
 * supplies the point list, and ConvertToDIPoints turns the point list back into DITPoint items.
 */
using System;
using System.Collections.Generic;

using TorqueData = VALDENOR.Module.Common.Stroke;

namespace VALDENOR.Documenting.Base
{
    /// <summary>
    /// 測試流程設定
    /// </summary>
    public class TProcessTestSettings
    {
        private ushort _repeats = 1;    // 重複次數
        private TorqueData _processMode = TorqueData.NUpNDown;
        private ushort _readingTimes = 1;   // 取樣點次數
        private ushort _dwellTimeSeconds;   // 到時間
        private ushort _readingIntervalSeconds; //讀取間隔
        private List<TPoint> _testPointList = new List<TPoint>();   // 測試點

        /// <summary>
        /// 重複次數
        /// </summary>
        public ushort Repeats
        {
            get => _repeats;
            set => _repeats = value;
        }

        /// <summary>
        /// Mode
        /// </summary>
        public TorqueData ProcessMode
        {
            get => _processMode;
            set => _processMode = value;
        }

        /// <summary>
        /// 取樣次數
        /// </summary>
        public ushort ReadingTimes
        {
            get => _readingTimes;
            set => _readingTimes = value;
        }

        /// <summary>
        /// 到時間 (秒)
        /// </summary>
        public ushort DwellTimeSeconds
        {
            get => _dwellTimeSeconds;
            set => _dwellTimeSeconds = value;
        }

        /// <summary>
        /// 到時間 (分)
        /// </summary>
        public ushort DwellTimeMinutes
        {
            // Integer division drops leftover seconds, so 90 s reads as 1 minute; writing minutes
            // replaces the seconds, so 1 minute becomes 60 s and any odd seconds are lost.
            get => (ushort)(DwellTimeSeconds / 60);
            // value * 60 is computed as int and cast back to ushort, so in an unchecked context
            // minutes above 1092 wrap: 1093 gives 65580, stored as 44 s.
            set => DwellTimeSeconds = (ushort)(value * 60);
        }

        /// <summary>
        /// 讀取間隔(秒)
        /// </summary>
        public ushort ReadingIntervalSeconds
        {
            get => _readingIntervalSeconds;
            set => _readingIntervalSeconds = value;
        }

        /// <summary>
        /// 讀取間隔(分)
        /// </summary>
        public ushort ReadingIntervalMinutes
        {
            // Same split as the dwell minutes: 150 s reads as 2 minutes, and writing minutes wraps
            // above 1092 in the same way.
            get => (UInt16)(ReadingIntervalSeconds / 60);
            set => ReadingIntervalSeconds = (UInt16)(value * 60);
        }

        /// <summary>
        /// 測試點
        /// </summary>
        public List<TPoint> TestPointList
        {
            get => _testPointList;
            set => _testPointList = value;
        }

        /// <summary>
        /// 新增建構子
        /// </summary>
        /// <param name="repeats">重複次數</param>
        /// <param name="processMode">Enum add</param>
        /// <param name="readingTimes">取樣次數</param>
        /// <param name="dwellTimeSeconds">到時間(秒)</param>
        /// <param name="readingIntervalSeconds">讀取間隔(秒)</param>
        /// <param name="testPoints">測試點</param>
        public TProcessTestSettings(ushort repeats, TorqueData processMode, ushort readingTimes, ushort dwellTimeSeconds, ushort readingIntervalSeconds, List<TPoint> testPoints)
        {
            Repeats = repeats;
            ProcessMode = processMode;
            ReadingTimes = readingTimes;
            DwellTimeSeconds = dwellTimeSeconds;
            ReadingIntervalSeconds = readingIntervalSeconds;
            // The caller's list is stored by reference, not copied, so later changes to it show
            // here; a null list replaces the empty default.
            TestPointList = testPoints;
        }

        /// <summary>
        /// Public Constructor
        /// </summary>
        public TProcessTestSettings(DataInterface.Base.DITProcessTestSettings diSetting) :
            this(diSetting.Repeats, (TorqueData)diSetting.ProcessMode, diSetting.ReadingTimes,
                diSetting.DwellTimeSeconds, diSetting.ReadingIntervalSeconds,
                DataInterface.Base.DITProcessTestSettings.ConvertToPoints(diSetting.TestPointList)
                )
        {
        }

        /// <summary>
        /// Being virtual, a subclass can override it to produce a different data-interface object;
        /// the base version passes this instance to the DITProcessTestSettings constructor.
        /// </summary>
        public virtual DataInterface.Base.DITProcessTestSettings ConvertToDITProcessTestSettings()
        {
            return new DataInterface.Base.DITProcessTestSettings(this);
        }

        public static List<DataInterface.Base.DITPoint> ConvertToDIPoints(List<TPoint> points)
        {
            // A null or empty input yields a new empty list, never null.
            if (points == null || points.Count == 0) return new List<DataInterface.Base.DITPoint>();

            // Pre-sized to the input count; each TPoint is added as a DITPoint, so TPoint must be
            // assignable to DITPoint.
            List<DataInterface.Base.DITPoint> lst = new List<DataInterface.Base.DITPoint>(points.Count);
            foreach(TPoint p in points)
            {
                lst.Add(p);
            }
            return lst;
        }
    }
}
