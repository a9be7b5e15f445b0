/*
 * Derives default reading resolutions for a dial pressure gauge from its measuring range and
 * accuracy grade, using a fixed table built once by a lazily created shared instance.
 * GetDefaultResolutionDictionary splits the range into a mantissa in [1, 10) and a power of ten,
 * snaps the grade to the nearest tabulated grade and the range to the nearest tabulated mantissa
 * in this or the next decade, then finds the matching table row. Each distinct divisor in that row
 * yields one entry: the row's keys joined as a label, mapped to the snapped range divided by that
 * divisor. GetDefaultResolution calls it and keeps only the first value.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace VALDENOR.Documenting.Helper
{
    /// <summary>
    /// Callers reach it only through Instance, since the constructor is private; after construction
    /// the table is only read, never changed.
    /// </summary>
    public class DialPressureGaugeResolutionHelper
    {
        /// <summary>
        /// Each row pairs a range mantissa (1, 1.6, 2.4, 2.5, 4 or 6) with a grade, and maps
        /// integer keys to the divisor applied to the range. Mantissa 2.4 appears only with grades
        /// 4, 2.5, 1.6 and 1, while every other mantissa has all nine grades from 4 down to 0.1.
        /// </summary>
        private DialPressureGaugeResolutionHelper()
        {
            //仕様書に定義されている、
            //最小読取値（スパンに対する割合）、
            //および適用範囲（階級）（最小読取値に対する倍数）から求めた読取値から決める。
            ResolutionList = new List<ResolutionInfo>() { 
            new ResolutionInfo(1, 4) { BarDic = new Dictionary<int, int>() { { 40, 20 }, { 60, 20 } } },
            new ResolutionInfo(1, 2.5) { BarDic = new Dictionary<int, int>() { { 40, 20 }, { 60, 20 }, { 100, 50 }, { 150, 50 }, { 200, 50 }, { 250, 50 } } },
            new ResolutionInfo(1, 1.6) { BarDic = new Dictionary<int, int>() { { 100, 50 }, { 150, 50 }, { 200, 50 }, { 250, 50 } } },
            new ResolutionInfo(1, 1) { BarDic = new Dictionary<int, int>() { { 100, 50 }, { 150, 50 }, { 200, 50 }, { 250, 50 } } },
            new ResolutionInfo(1, 0.6) { BarDic = new Dictionary<int, int>() { { 100, 100 }, { 150, 100 }, { 200, 100 }, { 250, 100 } } },
            new ResolutionInfo(1, 0.4) { BarDic = new Dictionary<int, int>() { { 150, 200 }, { 200, 200 }, { 250, 200 } } },
            new ResolutionInfo(1, 0.25) { BarDic = new Dictionary<int, int>() { { 150, 200 }, { 200, 200 }, { 250, 200 } } },
            new ResolutionInfo(1, 0.16) { BarDic = new Dictionary<int, int>() { { 250, 200 } } },
            new ResolutionInfo(1, 0.1) { BarDic = new Dictionary<int, int>() { { 250, 200 } } },

            new ResolutionInfo(1.6, 4) { BarDic = new Dictionary<int, int>() { { 40, 32 }, { 60, 32 } } },
            new ResolutionInfo(1.6, 2.5) { BarDic = new Dictionary<int, int>() { { 40, 32 }, { 60, 32 }, { 100, 80 }, { 150, 80 }, { 200, 80 }, { 250, 80 } } },
            new ResolutionInfo(1.6, 1.6) { BarDic = new Dictionary<int, int>() { { 100, 32 }, { 150, 80 }, { 200, 80 }, { 250, 80 } } },
            new ResolutionInfo(1.6, 1) { BarDic = new Dictionary<int, int>() { { 100, 80 }, { 150, 80 }, { 200, 80 }, { 250, 80 } } },
            new ResolutionInfo(1.6, 0.6) { BarDic = new Dictionary<int, int>() { { 100, 80 }, { 150, 160 }, { 200, 160 }, { 250, 160 } } },
            new ResolutionInfo(1.6, 0.4) { BarDic = new Dictionary<int, int>() { { 150, 160 }, { 200, 160 }, { 250, 160 } } },
            new ResolutionInfo(1.6, 0.25) { BarDic = new Dictionary<int, int>() { { 150, 320 }, { 200, 320 }, { 250, 320 } } },
            new ResolutionInfo(1.6, 0.16) { BarDic = new Dictionary<int, int>() { { 250, 800 } } },
            new ResolutionInfo(1.6, 0.1) { BarDic = new Dictionary<int, int>() { { 250, 800 } } },

            new ResolutionInfo(2.5, 4) { BarDic = new Dictionary<int, int>() { { 40, 25 }, { 60, 25 } } },
            new ResolutionInfo(2.5, 2.5) { BarDic = new Dictionary<int, int>() { { 40, 25 }, { 60, 25 }, { 100, 50 }, { 150, 50 }, { 200, 50 }, { 250, 50 } } },
            new ResolutionInfo(2.5, 1.6) { BarDic = new Dictionary<int, int>() { { 100, 50 }, { 150, 50 }, { 200, 50 }, { 250, 50 } } },
            new ResolutionInfo(2.5, 1) { BarDic = new Dictionary<int, int>() { { 100, 50 }, { 150, 50 }, { 200, 50 }, { 250, 50 } } },
            new ResolutionInfo(2.5, 0.6) { BarDic = new Dictionary<int, int>() { { 100, 125 }, { 150, 125 }, { 200, 125 }, { 250, 125 } } },
            new ResolutionInfo(2.5, 0.4) { BarDic = new Dictionary<int, int>() { { 150, 125 }, { 200, 125 }, { 250, 125 } } },
            new ResolutionInfo(2.5, 0.25) { BarDic = new Dictionary<int, int>() { { 150, 250 }, { 200, 250 }, { 250, 250 } } },
            new ResolutionInfo(2.5, 0.16) { BarDic = new Dictionary<int, int>() { { 250, 500 } } },
            new ResolutionInfo(2.5, 0.1) { BarDic = new Dictionary<int, int>() { { 250, 500 } } },

            new ResolutionInfo(2.4, 4) { BarDic = new Dictionary<int, int>() { { 40, 24 }, { 60, 24 } } },
            new ResolutionInfo(2.4, 2.5) { BarDic = new Dictionary<int, int>() { { 40, 24 }, { 60, 24 }, { 100, 48 }, { 150, 48 }, { 200, 48 }, { 250, 48 } } },
            new ResolutionInfo(2.4, 1.6) { BarDic = new Dictionary<int, int>() { { 100, 48 }, { 150, 48 }, { 200, 48 }, { 250, 48 } } },
            new ResolutionInfo(2.4, 1) { BarDic = new Dictionary<int, int>() { { 100, 48 }, { 150, 48 }, { 200, 48 }, { 250, 48 } } },

            new ResolutionInfo(4, 4) { BarDic = new Dictionary<int, int>() { { 40, 20 }, { 60, 20 } } },
            new ResolutionInfo(4, 2.5) { BarDic = new Dictionary<int, int>() { { 40, 20 }, { 60, 20 }, { 100, 40 }, { 150, 80 }, { 200, 80 }, { 250, 80 } } },
            new ResolutionInfo(4, 1.6) { BarDic = new Dictionary<int, int>() { { 100, 40 }, { 150, 80 }, { 200, 80 }, { 250, 80 } } },
            new ResolutionInfo(4, 1) { BarDic = new Dictionary<int, int>() { { 100, 80 }, { 150, 80 }, { 200, 80 }, { 250, 80 } } },
            new ResolutionInfo(4, 0.6) { BarDic = new Dictionary<int, int>() { { 100, 80 }, { 150, 80 }, { 200, 80 }, { 250, 80 } } },
            new ResolutionInfo(4, 0.4) { BarDic = new Dictionary<int, int>() { { 150, 200 }, { 200, 200 }, { 250, 200 } } },
            new ResolutionInfo(4, 0.25) { BarDic = new Dictionary<int, int>() { { 150, 200 }, { 200, 200 }, { 250, 200 } } },
            new ResolutionInfo(4, 0.16) { BarDic = new Dictionary<int, int>() { { 250, 400 } } },
            new ResolutionInfo(4, 0.1) { BarDic = new Dictionary<int, int>() { { 250, 400 } } },

            new ResolutionInfo(6, 4) { BarDic = new Dictionary<int, int>() { { 40, 30 }, { 60, 30 } } },
            new ResolutionInfo(6, 2.5) { BarDic = new Dictionary<int, int>() { { 40, 30 }, { 60, 30 }, { 100, 30 }, { 150, 60 }, { 200, 60 }, { 250, 60 } } },
            new ResolutionInfo(6, 1.6) { BarDic = new Dictionary<int, int>() { { 100, 30 }, { 150, 60 }, { 200, 60 }, { 250, 60 } } },
            new ResolutionInfo(6, 1) { BarDic = new Dictionary<int, int>() { { 100, 60 }, { 150, 60 }, { 200, 60 }, { 250, 60 } } },
            new ResolutionInfo(6, 0.6) { BarDic = new Dictionary<int, int>() { { 100, 120 }, { 150, 120 }, { 200, 120 }, { 250, 120 } } },
            new ResolutionInfo(6, 0.4) { BarDic = new Dictionary<int, int>() { { 150, 120 }, { 200, 120 }, { 250, 120 } } },
            new ResolutionInfo(6, 0.25) { BarDic = new Dictionary<int, int>() { { 150, 300 }, { 200, 300 }, { 250, 300 } } },
            new ResolutionInfo(6, 0.16) { BarDic = new Dictionary<int, int>() { { 250, 600 } } },
            new ResolutionInfo(6, 0.1) { BarDic = new Dictionary<int, int>() { { 250, 600 } } },
			};
        }
        private static DialPressureGaugeResolutionHelper _Instance;
        /// <summary>
        /// Builds the table on first access and returns that same instance on every later call.
        /// </summary>
        public static DialPressureGaugeResolutionHelper Instance
        {
            get
            {
                if (_Instance == null)
                    _Instance = new DialPressureGaugeResolutionHelper();

                return _Instance;
            }
        }

        /// <summary>
        /// Row order matters: ties in the nearest-grade and nearest-range searches go to whichever
        /// value comes first here.
        /// </summary>
        private List<ResolutionInfo> ResolutionList { get; set; }

        /// <summary>
        /// 測定範囲から、分解能を決める
        /// </summary>
        /// <param name="rangeMax">測定範囲</param>
        /// <param name="level">精度等級</param>
        public Dictionary<string, double> GetDefaultResolutionDictionary(double rangeMax, double level)
        {
            var ret = new Dictionary<string, double>();

            // Splits rangeMax into a mantissa and a decimal exponent kept in rate, e.g. 700
            // becomes 7 with rate 2 and 0.35 becomes about 3.5 with rate -1; a zero range leaves
            // the second loop at once with rate 0.
            var pow = rangeMax;
            var rate = 0d;
            while (pow >= 10)
            {
                pow = pow / 10;
                rate++;
            }
            while (Math.Abs(pow) < 1)
            {
                if (pow != 0)
                {
                    pow = pow * 10;
                    rate--;
                }
                else
                {
                    break;
                }
            }

            // A grade not in the table is replaced by the nearest one, e.g. 3 becomes 2.5
            // (distance 0.5 against 1 for grade 4); membership is decided by exact double
            // equality.
            if (!ResolutionList.Select(t => t.AccuracyLevel).Contains(level))
            {
                level = ResolutionList.Select(t => t.AccuracyLevel).OrderBy(x => Math.Abs(x - level)).First();
            }

            // Candidates are the distinct mantissas in table order; 2.4 is removed for grades
            // below 1 because no such row exists, so the later lookup cannot land on a missing
            // pair.
            var rangeList = ResolutionList.Select(t => t.RangeMax).Distinct().ToList();
            if (level < 1) rangeList.Remove(2.4);
            pow = Math.Pow(10, rate);
            var resultList = new List<double>(rangeList);
            rangeList.Clear();
            // Each mantissa is multiplied by 10^rate in decimal and converted back to double,
            // giving the candidates for the input's own decade.
            rangeList.AddRange(resultList.Select(t => (double)(Convert.ToDecimal(t) * Convert.ToDecimal(pow))));
            // A copy of each candidate times 10 covers the next decade, so a range near the top of
            // its decade can snap upward: for 900, 1000 (distance 100) beats 600 (distance 300).
            rangeList.AddRange(resultList.Select(t => (double)(Convert.ToDecimal(t) * Convert.ToDecimal(pow)) * 10));
            // The nearest candidate replaces rangeMax, e.g. 700 snaps to 600 rather than 1000; a
            // zero range snaps to the first candidate, 1.
            rangeMax = rangeList.OrderBy(x => Math.Abs(x - rangeMax)).First();

            // The snapped range is split again because it may have moved into the next decade;
            // 1000 becomes mantissa 1 with rate 3.
            rate = 0d;
            while (rangeMax >= 10)
            {
                rangeMax = rangeMax / 10;
                rate++;
            }
            while (Math.Abs(rangeMax) < 1)
            {
                if (rangeMax != 0)
                {
                    rangeMax = rangeMax * 10;
                    rate--;
                }
                else
                {
                    break;
                }
            }

            // Rows are matched by exact double equality on mantissa and grade; with no match the
            // method returns an empty dictionary.
            var Obj = ResolutionList.Where(t => t.RangeMax == rangeMax && t.AccuracyLevel == level).FirstOrDefault();
            if (Obj != null)
            {
                // Keys sharing a divisor are merged into one entry, so each label appears once and
                // Add never meets a duplicate.
                foreach (var item in Obj.BarDic.Values.Distinct())
                {
                    // The label joins those keys in ascending order, each prefixed with Φ, and the
                    // value is the snapped range over the divisor. For range 1.6 at grade 0.6 the
                    // row gives "Φ100" → 1.6/80 = 0.02 and "Φ150/Φ200/Φ250" → 1.6/160 = 0.01.
                    ret.Add(string.Join("/", Obj.BarDic.Where(t => t.Value == item).OrderBy(t => t.Key).Select(t => "Φ" + t.Key).ToArray()), (double)rangeMax * Math.Pow(10, rate) / item);
                }
            }

            return ret;
        }

        /// <summary>
        /// 異種指圧力計の分解能を取得する
        /// </summary>
        /// <param name="span">スパン、レンジ幅</param>
        /// <param name="accuracy">精度</param>
        /// <param name="resolution">分解能</param>
        /// <returns>True：取得成功、False：デフォルト分解能取得失敗</returns>
        public bool GetDefaultResolution(double span, double accuracy, out double resolution)
        {
            // resolution stays 0 whenever false is returned.
            resolution = 0;
            // span and accuracy pass through unchanged as range and grade, so the same snapping to
            // tabulated values applies.
            var list = GetDefaultResolutionDictionary(span, accuracy);
            if (list.Count > 0)
            {
                // Only the first value in the dictionary's enumeration is kept; for range 1.6 at
                // grade 0.6 that is the Φ100 entry, 0.02.
                resolution = list.Values.First();
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// One table row: a range mantissa, a grade, and the key-to-divisor map from which the
        /// result entries are built.
        /// </summary>
        private class ResolutionInfo
        {
            private double _rangeMax;
            private double _accuracyLevel; //ここは等級になる
            private Dictionary<int, int> _barDic;

            public ResolutionInfo(double rangeMax, double accuracyLevel)
            {
                RangeMax = rangeMax;
                AccuracyLevel = accuracyLevel;
            }

            public double RangeMax
            {
                get { return _rangeMax; }
                set { _rangeMax = value; }
            }

            public double AccuracyLevel
            {
                get { return _accuracyLevel; }
                set { _accuracyLevel = value; }
            }

            public Dictionary<int, int> BarDic
            {
                get { return _barDic; }
                set { _barDic = value; }
            }
        }
    }
}
