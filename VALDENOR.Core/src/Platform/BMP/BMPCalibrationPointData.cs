/*
 * Holds one single- or two-point calibration record together with its 33-byte memory image. The
 * constructors build the image from values and a date and seal it with a CRC8 over the first 32
 * bytes; ParseToMulit and ParseToSingle work the other way, reading fixed offsets and setting
 * IsCrcOk by recomputing the CRC. Layout: byte 0 flag, 1 data flag, 2 count, 3 reserve, 4–15
 * reference floats, 16–27 measured floats, 28–29 year with the high byte first, 30 month, 31 day,
 * 32 CRC. Floats use BitConverter, so they follow the machine's byte order.
 */
using System;

namespace VALDENOR.Core.Platform.BMP
{
    /// <summary>
    /// 大气压模块单点/多点校准设定数据
    /// </summary>
    public class BMPCalibrationPointData
    {
        public const int BYTES_SIZE = 33;

        /// <summary>
        /// Byte 0 must hold this value for either parse method to return a record; SetFlagFalse
        /// replaces it with 0.
        /// </summary>
        public const byte FLAG_OK = 60;
        private byte _Flag;
        private byte _dataFlag;
        private byte count;
        private float[] _RefValues;
        private float[] _MeaValues;
        private Int16 year;
        private byte month;
        private byte day;
        private byte _Crc8;
        private byte reserve = 0;

        /// <summary>
        /// After a parse this is the caller's own array, not a copy, so later changes through
        /// SetFlagFalse also reach that buffer.
        /// </summary>
        byte[] _bytes;           // bytes 数据
        bool _crcOk = false;    // CRC 校验是否通过

        public byte Flag
        {
            get { return _Flag; }
            private set { _Flag = value; }
        }

        public byte DataFlag
        {
            get { return _dataFlag; }
            private set { _dataFlag = value; }
        }

        /// <summary>
        /// 基准值-Standard
        /// </summary>
        public float[] RefValues
        {
            get { return _RefValues; }
            private set { _RefValues = value; }
        }

        /// <summary>
        /// 测量值-Measure
        /// </summary>
        public float[] MeaValues
        {
            get { return _MeaValues; }
            private set { _MeaValues = value; }
        }

        public byte Crc8
        {
            get { return _Crc8; }
            private set { _Crc8 = value; }
        }

        public byte[] Bytes { get => _bytes; private set => _bytes = value; }
        /// <summary>
        /// Set only by the parse methods; records made by the constructors keep false until their
        /// bytes are parsed again.
        /// </summary>
        public bool IsCrcOk { get => _crcOk; set => _crcOk = value; }

        public bool IsNoData
        {
            // True when byte 0 is not FLAG_OK or DataFlag is neither 1 nor 2, for example after
            // the data flag byte has been zeroed.
            get { return Flag != FLAG_OK || (DataFlag != 0x01 && DataFlag != 0x02); }
        }

        /// <summary>
        /// Used only by the parse methods, which fill every field from the byte image.
        /// </summary>
        private BMPCalibrationPointData()
        {
            Flag = 0;
            DataFlag = 0;
        }

        /// <summary>
        /// 多点校准参数
        /// </summary>
        /// <param name="isUser">是否是客户自定义</param>
        /// <param name="refValue1"></param>
        /// <param name="meaValue1"></param>
        /// <param name="refValue2"></param>
        /// <param name="meaValue2"></param>
        public BMPCalibrationPointData(
            bool isUser,
            float refValue1, float meaValue1,
            float refValue2, float meaValue2,
            DateTime dateTime)
        {
            // Two-point layout: references at offsets 4 and 8, measured values at 16 and 20. Each
            // 12-byte area can hold up to three floats, and the unused bytes stay zero.
            RefValues = new float[2] { refValue1, refValue2 };
            MeaValues = new float[2] { meaValue1, meaValue2 };
            Flag = FLAG_OK;
            Bytes = new byte[BYTES_SIZE];
            Array.Clear(Bytes, 0, Bytes.Length);
            Bytes[0] = Flag;
            // 2 marks a user record and 1 a factory one; the readers in BMP388 check these values.
            Bytes[1] = _dataFlag = isUser ? (byte)2 : (byte)1;
            Bytes[2] = count = 2;
            Bytes[3] = reserve;
            byte[] refBytes = SingleArrayToBytes(RefValues);
            Buffer.BlockCopy(refBytes, 0, Bytes, 4, Math.Min(refBytes.Length, 12));
            byte[] meaBytes = SingleArrayToBytes(MeaValues);
            Buffer.BlockCopy(meaBytes, 0, Bytes, 16, Math.Min(meaBytes.Length, 12));
            // Stored with the high byte first, matching the decoding in the parse methods and in
            // BMP388.ReadCalibrationDate.
            year = Convert.ToInt16(dateTime.Year);
            Bytes[28] = (byte)(year >> 8);
            Bytes[29] = (byte)year;
            Bytes[30] = month = Convert.ToByte(dateTime.Month);
            Bytes[31] = day = Convert.ToByte(dateTime.Day);
            // The CRC covers bytes 0–31 and is stored in byte 32; any later change to Bytes leaves
            // it stale.
            Crc8 = CRC8.Calculate(Bytes, Bytes.Length - 1);
            Bytes[32] = Crc8;
        }
        /// <summary>
        /// 单点校准参数
        /// </summary>
        /// <param name="isUser">是否是客户自定义</param>
        /// <param name="refValue1"></param>
        /// <param name="meaValue1"></param>
        public BMPCalibrationPointData(
            bool isUser,
            float refValue1, float meaValue1, DateTime dateTime)
        {
            // Single-point layout: one reference float at offset 4 and one measured float at 16;
            // the rest of each area stays zero.
            RefValues = new float[1] { refValue1 };
            MeaValues = new float[1] { meaValue1 };
            Flag = FLAG_OK;
            Bytes = new byte[BYTES_SIZE];
            Array.Clear(Bytes, 0, Bytes.Length);
            Bytes[0] = Flag;
            Bytes[1] = _dataFlag = isUser ? (byte)2 : (byte)1;
            Bytes[2] = count = 2;
            Bytes[3] = reserve;
            byte[] refBytes = SingleArrayToBytes(RefValues);
            Buffer.BlockCopy(refBytes, 0, Bytes, 4, Math.Min(refBytes.Length, 12));
            byte[] meaBytes = SingleArrayToBytes(MeaValues);
            Buffer.BlockCopy(meaBytes, 0, Bytes, 16, Math.Min(meaBytes.Length, 12));
            year = Convert.ToInt16(dateTime.Year);
            Bytes[28] = (byte)(year >> 8);
            Bytes[29] = (byte)year;
            Bytes[30] = month = Convert.ToByte(dateTime.Month);
            Bytes[31] = day = Convert.ToByte(dateTime.Day);
            Crc8 = CRC8.Calculate(Bytes, Bytes.Length - 1);
            Bytes[32] = Crc8;
        }

        /// <summary>
        /// Changes byte 0 without recomputing the CRC. Once written, the parse methods return null
        /// for this record because byte 0 is no longer FLAG_OK.
        /// </summary>
        public void SetFlagFalse()
        {
            Flag = 0;
            Bytes[0] = Flag;
        }

        /// <summary>
        /// Packs each float as 4 bytes in order, so n values give 4n bytes; a null array gives an
        /// empty one.
        /// </summary>
        private static byte[] SingleArrayToBytes(float[] values)
        {
            if (values == null) return new byte[0];

            byte[] bytesValue = new byte[values.Length * 4];
            for (int index = 0; index < values.Length; index++)
            {
                byte[] tempBytes = BitConverter.GetBytes(values[index]);
                Buffer.BlockCopy(tempBytes, 0, bytesValue, index * 4, tempBytes.Length);
            }

            return bytesValue;
        }

        /// <summary>
        /// 计算CRC（前32位数据）
        /// </summary>
        /// <param name="caliData"></param>
        /// <returns></returns>
        public static byte CalculateCRC8(BMPCalibrationPointData caliData)
        {
            // Returns 0 when there are no bytes; otherwise the CRC runs over bytes 0–31, leaving
            // out the stored CRC in byte 32.
            if (caliData != null && caliData.Bytes != null)
                return CRC8.Calculate(caliData.Bytes, BYTES_SIZE - 1);
            return 0;
        }

        public static BMPCalibrationPointData ParseToMulit(byte[] bytes)
        {
            // Rejects only null, short input or a wrong flag byte. A CRC mismatch still returns a
            // record with IsCrcOk false, so callers must check it.
            if (bytes == null || bytes.Length < BYTES_SIZE || bytes[0] != FLAG_OK) return null;
            BMPCalibrationPointData caliParam = new BMPCalibrationPointData();

            caliParam.Bytes = bytes;
            caliParam.Flag = bytes[0];
            caliParam._dataFlag = caliParam.Bytes[1];
            caliParam.count = caliParam.Bytes[2];
            caliParam.reserve = caliParam.Bytes[3];
            caliParam.RefValues = new float[2];
            caliParam.RefValues[0] = BitConverter.ToSingle(bytes, 4);
            caliParam.RefValues[1] = BitConverter.ToSingle(bytes, 8);
            caliParam.MeaValues = new float[2];
            caliParam.MeaValues[0] = BitConverter.ToSingle(bytes, 16);
            caliParam.MeaValues[1] = BitConverter.ToSingle(bytes, 20);
            // Rebuilds the year from byte 28 (high) and byte 29 (low).
            caliParam.year = Convert.ToInt16(((Convert.ToInt16(caliParam.Bytes[28]) << 8) | Convert.ToInt16(caliParam.Bytes[29])));
            caliParam.month = caliParam.Bytes[30];
            caliParam.day = caliParam.Bytes[31];
            caliParam.Crc8 = bytes[32];
            // CRC 校验
            caliParam.IsCrcOk = (CalculateCRC8(caliParam) == caliParam.Crc8);
            return caliParam;
        }

        public static BMPCalibrationPointData ParseToSingle(byte[] bytes)
        {
            // Same checks as ParseToMulit, but it keeps only the first reference and measured
            // value, at offsets 4 and 16.
            if (bytes == null || bytes.Length < BYTES_SIZE || bytes[0] != FLAG_OK) return null;
            BMPCalibrationPointData caliParam = new BMPCalibrationPointData();

            caliParam.Bytes = bytes;
            caliParam.Flag = bytes[0];
            caliParam._dataFlag = caliParam.Bytes[1];
            caliParam.count = caliParam.Bytes[2];
            caliParam.reserve = caliParam.Bytes[3];
            caliParam.RefValues = new float[1];
            caliParam.RefValues[0] = BitConverter.ToSingle(bytes, 4);
            caliParam.MeaValues = new float[1];
            caliParam.MeaValues[0] = BitConverter.ToSingle(bytes, 16);
            caliParam.year = Convert.ToInt16(((Convert.ToInt16(caliParam.Bytes[28]) << 8) | Convert.ToInt16(caliParam.Bytes[29])));
            caliParam.month = caliParam.Bytes[30];
            caliParam.day = caliParam.Bytes[31];
            caliParam.Crc8 = bytes[32];
            // CRC 校验
            caliParam.IsCrcOk = (CalculateCRC8(caliParam) == caliParam.Crc8);
            return caliParam;
        }
    }
}
