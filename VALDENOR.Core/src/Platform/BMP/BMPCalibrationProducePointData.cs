/*
 * Holds the 26-byte factory calibration record that BMP388 reads from memory offset 160 and uses
 * for its first linear correction step. The constructors turn one to three reference/measured
 * pairs into a byte image, then add the flag byte and a CRC8 computed over everything before it.
 * The parse methods do the reverse on a raw buffer and set IsCrcOk by recomputing that CRC. Bytes
 * is the form that gets written back, so SetFlagFalse edits it in place instead of rebuilding the
 * record.
 */
using System;

namespace VALDENOR.Core.Platform.BMP
{
    /// <summary>
    /// 大气压模块出厂校准设定数据
    /// </summary>
    public class BMPCalibrationProducePointData
    {
        /// <summary>
        /// Layout: 0–11 reference floats, 12–23 measured floats, 24 flag (0x3C = 60), 25 CRC8 over
        /// bytes 0–24.
        /// </summary>
        public const int BYTES_SIZE = 26;

        private float[] _RefValues;
        private float[] _MeaValues;
        private byte _Flag;
        private byte _Crc8;

        /// <summary>
        /// The parse methods store a reference to the caller's buffer here, so later edits through
        /// SetFlagFalse change that same array.
        /// </summary>
        byte[] _bytes;           // bytes 数据
        /// <summary>
        /// Only the parse methods set this. A record built by a constructor keeps false even though
        /// its stored CRC matches.
        /// </summary>
        bool _crcOk = false;    // CRC 校验是否通过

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

        /// <summary>
        /// 数据Flag
        /// 60:数据正常
        /// 非60:数据异常
        /// </summary>
        public byte Flag
        {
            get { return _Flag; }
            private set { _Flag = value; }
        }

        public byte Crc8
        {
            get { return _Crc8; }
            private set { _Crc8 = value; }
        }

        public byte[] Bytes { get => _bytes; private set => _bytes = value; }
        /// <summary>
        /// The setter is public, so a caller can overwrite the result the parse methods computed.
        /// </summary>
        public bool IsCrcOk { get => _crcOk; set => _crcOk = value; }

        public bool IsNoData
        {
            // 0x3C is the same value as BMPCalibrationPointData.FLAG_OK.
            get { return Flag != 0x3C; }
        }

        /// <summary>
        /// Leaves Bytes and both arrays null. With null Bytes, CalculateCRC8 returns 0 and
        /// BMP388.WriteProduceCalibrationData returns false.
        /// </summary>
        public BMPCalibrationProducePointData()
        {

        }

        /// <summary>
        /// 多点校准参数
        /// </summary>
        /// <param name="refValue1"></param>
        /// <param name="meaValue1"></param>
        /// <param name="refValue2"></param>
        /// <param name="meaValue2"></param>
        public BMPCalibrationProducePointData(
            float refValue1, float meaValue1,
            float refValue2, float meaValue2,
            float refValue3, float meaValue3)
        {
            // Three floats take 4 bytes each, so each 12-byte block (0–11 and 12–23) is filled
            // exactly.
            RefValues = new float[3] { refValue1, refValue2, refValue3 };
            MeaValues = new float[3] { meaValue1, meaValue2, meaValue3 };
            Flag = 0x3C;
            Bytes = new byte[BYTES_SIZE];
            Array.Clear(Bytes, 0, Bytes.Length);
            byte[] refBytes = SingleArrayToBytes(RefValues);
            // With fewer than three points, the unused float slots stay zero. A parse then reads
            // them as 0, not as missing.
            Buffer.BlockCopy(refBytes, 0, Bytes, 0, Math.Min(refBytes.Length, 12));
            byte[] meaBytes = SingleArrayToBytes(MeaValues);
            Buffer.BlockCopy(meaBytes, 0, Bytes, 12, Math.Min(meaBytes.Length, 12));
            Bytes[24] = Flag;
            // Bytes.Length - 1 is 25, so the flag at offset 24 is covered by the CRC, and changing
            // the flag later breaks the CRC match.
            Crc8 = CRC8.Calculate(Bytes, Bytes.Length - 1);
            Bytes[25] = Crc8;
        }
        /// <summary>
        /// 多点校准参数
        /// </summary>
        /// <param name="refValue1"></param>
        /// <param name="meaValue1"></param>
        /// <param name="refValue2"></param>
        /// <param name="meaValue2"></param>
        public BMPCalibrationProducePointData(
            float refValue1, float meaValue1,
            float refValue2, float meaValue2)
        {
            // Two floats fill only 8 bytes of each block. Bytes 8–11 and 20–23 stay zero, and
            // ParseToMulit reads them back as a third pair of 0 and 0.
            RefValues = new float[2] { refValue1, refValue2 };
            MeaValues = new float[2] { meaValue1, meaValue2 };
            Flag = 0x3C;
            Bytes = new byte[BYTES_SIZE];
            Array.Clear(Bytes, 0, Bytes.Length);
            byte[] refBytes = SingleArrayToBytes(RefValues);
            Buffer.BlockCopy(refBytes, 0, Bytes, 0, Math.Min(refBytes.Length, 12));
            byte[] meaBytes = SingleArrayToBytes(MeaValues);
            Buffer.BlockCopy(meaBytes, 0, Bytes, 12, Math.Min(meaBytes.Length, 12));
            Bytes[24] = Flag;
            Crc8 = CRC8.Calculate(Bytes, Bytes.Length - 1);
            Bytes[25] = Crc8;
        }
        /// <summary>
        /// 单点校准参数
        /// </summary>
        /// <param name="refValue1"></param>
        /// <param name="meaValue1"></param>
        public BMPCalibrationProducePointData(
            float refValue1, float meaValue1)
        {
            // Only offsets 0–3 and 12–15 carry values, which are the only ones ParseToSingle
            // reads.
            RefValues = new float[1] { refValue1 };
            MeaValues = new float[1] { meaValue1 };
            Flag = 0x3C;
            Bytes = new byte[BYTES_SIZE];
            Array.Clear(Bytes, 0, Bytes.Length);
            byte[] refBytes = SingleArrayToBytes(RefValues);
            Buffer.BlockCopy(refBytes, 0, Bytes, 0, Math.Min(refBytes.Length, 12));
            byte[] meaBytes = SingleArrayToBytes(MeaValues);
            Buffer.BlockCopy(meaBytes, 0, Bytes, 12, Math.Min(meaBytes.Length, 12));
            Bytes[24] = Flag;
            Crc8 = CRC8.Calculate(Bytes, Bytes.Length - 1);
            Bytes[25] = Crc8;
        }

        public void SetFlagFalse()
        {
            Flag = 0x00;
            // The CRC is left unchanged, so after this the stored record also fails the CRC check.
            Bytes[24] = Flag;
        }

        private static byte[] SingleArrayToBytes(float[] values)
        {
            if (values == null) return new byte[0];

            // Each float is stored in BitConverter's byte order for the running platform. The
            // parse methods also use BitConverter, so values read back the same on the same
            // platform.
            byte[] bytesValue = new byte[values.Length * 4];
            for (int index = 0; index < values.Length; index++)
            {
                byte[] tempBytes = BitConverter.GetBytes(values[index]);
                Buffer.BlockCopy(tempBytes, 0, bytesValue, index * 4, tempBytes.Length);
            }

            return bytesValue;
        }


        /// <summary>
        /// 计算CRC（前25位数据）
        /// </summary>
        /// <param name="caliData"></param>
        /// <returns></returns>
        public static byte CalculateCRC8(BMPCalibrationProducePointData caliData)
        {
            // BYTES_SIZE - 1 is the same 25-byte span the constructors cover.
            if (caliData != null && caliData.Bytes != null)
                return CRC8.Calculate(caliData.Bytes, BYTES_SIZE - 1);
            return 0;
        }

        public static BMPCalibrationProducePointData ParseToMulit(byte[] bytes)
        {
            // Unlike BMPCalibrationPointData, the flag is not checked here, so a record with a bad
            // flag still parses and callers must check Flag.
            if (bytes == null || bytes.Length < BYTES_SIZE) return null;
            // Buffers longer than 26 bytes are accepted; only the first 26 are read.
            BMPCalibrationProducePointData caliParam = new BMPCalibrationProducePointData();

            caliParam.Bytes = bytes;
            // Three elements are returned even for a record built from one or two pairs. BMP388
            // uses only indices 0 and 1.
            caliParam.RefValues = new float[3];
            caliParam.RefValues[0] = BitConverter.ToSingle(bytes, 0);
            caliParam.RefValues[1] = BitConverter.ToSingle(bytes, 4);
            caliParam.RefValues[2] = BitConverter.ToSingle(bytes, 8);
            caliParam.MeaValues = new float[3];
            caliParam.MeaValues[0] = BitConverter.ToSingle(bytes, 12);
            caliParam.MeaValues[1] = BitConverter.ToSingle(bytes, 16);
            caliParam.MeaValues[2] = BitConverter.ToSingle(bytes, 20);
            caliParam.Flag = bytes[24];
            caliParam.Crc8 = bytes[25];
            // CRC 校验
            caliParam.IsCrcOk = (CalculateCRC8(caliParam) == caliParam.Crc8);
            return caliParam;
        }

        public static BMPCalibrationProducePointData ParseToSingle(byte[] bytes)
        {
            // The same length-only check as ParseToMulit, with no flag check, but only the first
            // pair is read.
            if (bytes == null || bytes.Length < BYTES_SIZE) return null;
            BMPCalibrationProducePointData caliParam = new BMPCalibrationProducePointData();

            caliParam.Bytes = bytes;
            caliParam.RefValues = new float[1];
            caliParam.RefValues[0] = BitConverter.ToSingle(bytes, 0);
            caliParam.MeaValues = new float[1];
            caliParam.MeaValues[0] = BitConverter.ToSingle(bytes, 12);
            caliParam.Flag = bytes[24];
            caliParam.Crc8 = bytes[25];
            // CRC 校验
            caliParam.IsCrcOk = (CalculateCRC8(caliParam) == caliParam.Crc8);
            return caliParam;
        }
    }
}
