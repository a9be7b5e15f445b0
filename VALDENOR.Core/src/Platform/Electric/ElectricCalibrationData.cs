/*
 * Stores electric calibration records in one block of the FM24CL64 ferroelectric memory and reads
 * them back as two parallel lists: standard points and measured values. SaveBinaryData packs the
 * header, the points and a checksum into one buffer and writes it in a single call. ReadBinaryData
 * first reads the 12-byte header to learn the point count, then rereads the whole record from the
 * same address. It checks the mark, the count, the checksum and the date range before it builds
 * the object. Point i always pairs with measured value i, so both lists must keep the same length
 * and order.
 */
using System;
using System.Collections.Generic;

namespace VALDENOR.Core.Platform.Electric
{
    /// <summary>
    /// 一个校准点的标准值及其允许范围（下限、上限）。
    /// </summary>
    public class EStandardPoint
    {
        public ECalibrationItem Item { get; private set; }
        public float StandardValue { get; private set; }
        public float LowerLimit { get; private set; }
        public float UpperLimit { get; private set; }

        public EStandardPoint(ECalibrationItem item, float standardValue, float lowerLimit, float upperLimit)
        {
            Item = item;
            StandardValue = standardValue;
            LowerLimit = lowerLimit;
            UpperLimit = upperLimit;
        }
    }

    /// <summary>
    /// 电测量校准数据：标准点、对应的测量值、单位和校准日期。
    /// 以二进制记录存放在铁电存储器 FM24CL64 中，每条记录占用一个 256 字节的块。
    /// 记录格式：标记 0xEC、点数 n、单位 ID(2)、日期 Ticks(8)、n×(标准值、下限、上限、测量值，各 4 字节)、累加校验(2)。
    /// </summary>
    public class ElectricCalibrationData
    {
        private const byte RECORD_MARK = 0xEC;
        private const int HEADER_SIZE = 12;
        private const int POINT_SIZE = 16;
        /// <summary>
        /// (255 - 12 - 2) / 16 = 241 / 16 = 15 with integer division. A full 15-point record is 12
        /// + 240 + 2 = 254 bytes, which fits the byte count that FM24CL64.Read accepts.
        /// </summary>
        private const int MAX_POINTS = (255 - HEADER_SIZE - 2) / POINT_SIZE;

        private List<EStandardPoint> _StandardPoints = new List<EStandardPoint>();
        private List<float> _MeasurePoints = new List<float>();

        /// <summary>
        /// These return the internal lists themselves, so a caller that edits them changes this
        /// record, including what SaveBinaryData will write.
        /// </summary>
        public List<EStandardPoint> StandardPoints { get { return _StandardPoints; } }
        public List<float> MeasurePoints { get { return _MeasurePoints; } }
        public int UnitID { get; private set; }
        public DateTime CalibrationDate { get; private set; }

        public ElectricCalibrationData(List<EStandardPoint> standardPoints, List<float> measurePoints, int unitID, DateTime calibrationDate)
        {
            // A null list leaves that side empty instead of throwing. The entries are copied into
            // this object's own lists, so later changes to the caller's list do not reach this
            // record.
            if (standardPoints != null)
                _StandardPoints.AddRange(standardPoints);
            if (measurePoints != null)
                _MeasurePoints.AddRange(measurePoints);
            UnitID = unitID;
            CalibrationDate = calibrationDate;
        }

        /// <summary>
        /// isDefault 标明是出厂缺省（恒等）数据；缺省数据的日期为 DateTime.MinValue。
        /// </summary>
        public ElectricCalibrationData(List<EStandardPoint> standardPoints, List<float> measurePoints, int unitID, DateTime calibrationDate, bool isDefault)
            : this(standardPoints, measurePoints, unitID, isDefault ? DateTime.MinValue : calibrationDate)
        {
        }

        /// <summary>
        /// The copy gets new lists but shares the EStandardPoint objects. Those objects have only
        /// private setters.
        /// </summary>
        public ElectricCalibrationData(ElectricCalibrationData data)
            : this(data.StandardPoints, data.MeasurePoints, data.UnitID, data.CalibrationDate)
        {
        }

        /// <summary>
        /// 写入一条记录。点数与测量值个数不符或超过一块容量时不写，返回 false。
        /// </summary>
        public static bool SaveBinaryData(ushort address, ElectricCalibrationData data)
        {
            if (data == null)
                return false;
            int n = data.StandardPoints.Count;
            // Mismatched list lengths would pair standards with the wrong measurements, so such a
            // record is refused. Zero points passes here, but ReadBinaryData never accepts a
            // zero-point record.
            if (n != data.MeasurePoints.Count || n > MAX_POINTS)
                return false;

            byte[] buff = new byte[HEADER_SIZE + n * POINT_SIZE + 2];
            buff[0] = RECORD_MARK;
            // n is at most 15 here, so the byte cast cannot truncate.
            buff[1] = (byte)n;
            // Only 16 bits are kept and they are read back signed, so UnitID 40000 is written as
            // 0x9C40 and reads back as -25536.
            Array.Copy(BitConverter.GetBytes((short)data.UnitID), 0, buff, 2, 2);
            Array.Copy(BitConverter.GetBytes(data.CalibrationDate.Ticks), 0, buff, 4, 8);
            int pos = HEADER_SIZE;
            for (int i = 0; i < n; i++)
            {
                EStandardPoint p = data.StandardPoints[i];
                Array.Copy(BitConverter.GetBytes(p.StandardValue), 0, buff, pos, 4);
                Array.Copy(BitConverter.GetBytes(p.LowerLimit), 0, buff, pos + 4, 4);
                Array.Copy(BitConverter.GetBytes(p.UpperLimit), 0, buff, pos + 8, 4);
                Array.Copy(BitConverter.GetBytes(data.MeasurePoints[i]), 0, buff, pos + 12, 4);
                pos += POINT_SIZE;
            }
            // The checksum covers every byte before it, including the mark and the header.
            Array.Copy(BitConverter.GetBytes(CheckSum(buff, pos)), 0, buff, pos, 2);

            // Success requires the driver to report the full length. FM24CL64.Write returns 0 when
            // the range passes 8192 bytes or the bus is not initialized.
            return FM24CL64.Write(address, buff) == buff.Length;
        }

        /// <summary>
        /// 读取一条记录。读失败、无标记、校验错，或点数不合（零点记录 isOffset 只有 1 点，其余至少 2 点）时 data 为 null。
        /// </summary>
        public static bool ReadBinaryData(ushort address, ECalibrationItem item, bool isOffset, out ElectricCalibrationData data)
        {
            data = null;
            byte[] head = null;
            if (FM24CL64.Read(address, HEADER_SIZE, ref head) != HEADER_SIZE || head[0] != RECORD_MARK)
                return false;

            int n = head[1];
            // An offset record must have exactly 1 point, and any other record needs 2 or more.
            // For example, n = 0 is refused in both cases.
            if (n > MAX_POINTS || (isOffset ? n != 1 : n < 2))
                return false;

            int length = HEADER_SIZE + n * POINT_SIZE + 2;
            byte[] buff = null;
            // The header is read again as part of the full record, because the checksum is
            // computed over the same buffer that starts with it.
            if (FM24CL64.Read(address, (byte)length, ref buff) != length)
                return false;
            int pos = HEADER_SIZE + n * POINT_SIZE;
            if (BitConverter.ToUInt16(buff, pos) != CheckSum(buff, pos))
                return false;

            long ticks = BitConverter.ToInt64(buff, 4);
            // Ticks outside the DateTime range would make the constructor throw, so a corrupt date
            // is turned into a false result.
            if (ticks < DateTime.MinValue.Ticks || ticks > DateTime.MaxValue.Ticks)
                return false;

            List<EStandardPoint> standards = new List<EStandardPoint>(n);
            List<float> measures = new List<float>(n);
            pos = HEADER_SIZE;
            for (int i = 0; i < n; i++)
            {
                // The item is not stored in the record; each point takes the item the caller
                // passes in.
                standards.Add(new EStandardPoint(item, BitConverter.ToSingle(buff, pos), BitConverter.ToSingle(buff, pos + 4), BitConverter.ToSingle(buff, pos + 8)));
                measures.Add(BitConverter.ToSingle(buff, pos + 12));
                pos += POINT_SIZE;
            }
            data = new ElectricCalibrationData(standards, measures, BitConverter.ToInt16(buff, 2), new DateTime(ticks));
            return true;
        }

        private static ushort CheckSum(byte[] buff, int count)
        {
            int sum = 0;
            for (int i = 0; i < count; i++)
                sum += buff[i];
            // For the largest record the sum is at most 254 × 255 = 64770, so the mask never
            // truncates at valid sizes.
            return (ushort)(sum & 0xFFFF);
        }
    }
}
