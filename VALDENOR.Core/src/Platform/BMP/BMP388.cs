/*
 * Reads a pressure sensor through BMP388Driver, turns raw counts into kPa and °C with coefficients
 * read from the sensor, smooths the pressure, then passes it through up to three correction stages
 * whose parameters are records stored at fixed offsets in an MP24AA16 memory. Initialize must
 * succeed before ReadValue returns data: it brings up the driver, loads the coefficients, starts
 * measurement, opens the memory and caches the factory, user multi-point and user single-point
 * records in static fields shared by every caller. The write and clear methods change only the
 * memory, not the cached records, so new settings take effect only after InitialCalibrationData
 * runs again. The same memory also holds a fixed-length ASCII serial number.
 */
using System;
using System.Text;
using SelreFen.Application.Core;
using SelreFen.IO.Log;

namespace VALDENOR.Core.Platform.BMP
{
    /// <summary>
    /// 大气压模块通讯协议
    /// </summary>
    public class BMP388
    {
        /// <summary>
        /// Start offsets of each record in MP24AA16. Default and user slots of the same kind are 64
        /// apart, which leaves room for a 33-byte BMPCalibrationPointData record in each without
        /// overlap.
        /// </summary>
        public const UInt16 BMP388_CAL_ADDRESS_PRODUCE = 160;
        public const UInt16 BMP388_CAL_ADDRESS_DEFAULT = 200;
        public const UInt16 BMP388_CAL_ADDRESS_USER = 264;
        public const UInt16 BMP388_INFO_ADDRESS = 330;
        public const UInt16 BMP388_CAL_SINGLE_ADDRESS_DEFAULT = 400;
        public const UInt16 BMP388_CAL_SINGLE_ADDRESS_USER = 464;

        /// <summary>
        /// Bytes reserved for the serial number at BMP388_INFO_ADDRESS; longer strings are cut to
        /// this length and shorter ones are padded with zero bytes.
        /// </summary>
        public const UInt16 INFO_SIZE = 20;
        /// <summary>
        /// Cached records read by InitialCalibrationData and used by every ReadValue call; each
        /// stays null until loaded, or when its memory read or parse fails.
        /// </summary>
        private static BMPCalibrationProducePointData _produceCaliData = null;
        private static BMPCalibrationPointData _userMultiCaliData = null;
        private static BMPCalibrationPointData _offsetCaliData = null;

        /// <summary>
        /// Parsed in Initialize; while it is null, ReadValue returns false.
        /// </summary>
        private static BMP388_Cali_Coeff _Cali_Coeff = null;

        /// <summary>
        /// Becomes true as soon as the driver starts, even if later Initialize steps fail.
        /// </summary>
        private static bool _IsOnline = false;

        /// <summary>
        /// 是否存在校准数据
        /// </summary>
        public static bool CaliDataExist
        {
            get
            {
                // Checks only the flag byte, not the CRC; CaliDataNormal below checks only the
                // CRC, so the two can disagree.
                if (_produceCaliData != null &&
                    _produceCaliData.Flag == BMPCalibrationPointData.FLAG_OK)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// 出厂校准数据是否正常
        /// </summary>
        public static bool CaliDataNormal
        {
            get
            {
                if (_produceCaliData != null && _produceCaliData.IsCrcOk)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// 大气压系数
        /// </summary>
        public static BMP388_Cali_Coeff Cali_Coeff
        {
            get { return _Cali_Coeff; }
        }

        /// <summary>
        /// 是否存在用户养点校准设定数据
        /// </summary>
        public static bool IsMultiCaliDataUser
        {
            get
            {
                // DataFlag 0x02 marks a record built with isUser true, and 0x01 one built with
                // isUser false.
                if (_userMultiCaliData != null && _userMultiCaliData.DataFlag == 0x02) return true;
                return false;
            }
        }

        /// <summary>
        /// 是否存在用户单点校准设定数据
        /// </summary>
        public static bool IsSingleCaliDataUser
        {
            get
            {
                if (_offsetCaliData != null && _offsetCaliData.DataFlag == 0x02) return true;
                return false;
            }
        }

        /// <summary>
        /// 是否在线
        /// </summary>
        public static bool IsOnline
        {
            get { return _IsOnline; }
            private set { _IsOnline = value; }
        }


        /// <summary>
        /// Returns false if the driver or the coefficient read fails. A memory init failure is only
        /// logged, and the record reads that follow then decide the result. True means the
        /// coefficients parsed and the factory record was read.
        /// </summary>
        public static bool Initialize()
        {
            Int32 err;
            if ((err = BMP388Driver.Initialize()) != 0)
            {
                LogHelper.WriteError(typeof(BMP388), string.Format("BMP388Driver Initialize failed. error={0}", err));
                return false;
            }
            // Set before the coefficient read, so a sensor that answers but gives no coefficients
            // still counts as online.
            IsOnline = true;

            Byte[] bufferCalibrationParam = null;
            if (!BMP388Driver.ReadSelfCalibrationParam(out bufferCalibrationParam))
            {
                LogHelper.WriteError(typeof(BMP388), string.Format("BMP388Driver ReadSelfCalibrationParam failed."));
                return false;
            }

            _Cali_Coeff = BMP388_Cali_Coeff.Parse(bufferCalibrationParam);
            // Measurement is turned on here; ReadValue's driver reads rely on this call having
            // been made.
            BMP388Driver.EnableMeasurement(true);
            if ((err = MP24AA16.Initialize()) != 0)
            {
                LogHelper.WriteError(typeof(BMP388), string.Format("MP24AA16.Initialize failed. error={0}", err));
            }

            return _Cali_Coeff != null && InitialCalibrationData();
        }

        /// <summary>
        /// Only the factory record is required. The user reads' return values are ignored: a record
        /// that parsed but fails the flag, CRC or 0x02 check is still cached, and the correction
        /// stages recheck Flag and CRC themselves.
        /// </summary>
        public static bool InitialCalibrationData()
        {
            if (!ReadProduceCalibrationData(out _produceCaliData))
            {
                return false;
            }

            // 读取用户自定义多养点校准设定
            ReadMultiPointCalibrationData(CalibrationRole.USER, out _userMultiCaliData);

            // 读取用户自定义单点校准设定
            ReadSinglePointCalibrationData(CalibrationRole.USER, out _offsetCaliData);

            return true;
        }

        /// <summary>
        /// Smoothing state shared across calls. It starts at 0, so the first reading more than 0.05
        /// kPa away is taken as is.
        /// </summary>
        private static double p_value = 0;
        /// <summary>
        /// On any failure every out value stays NaN. On success pATM_kPa ends equal to pOffset_kPa,
        /// and the other outputs expose each intermediate stage.
        /// </summary>
        public static bool ReadValue(out float pRaw_kPa, out float pProduce_kPa, out float pMultiCal_kPa, out float pOffset_kPa, out float pATM_kPa, out float temperature_C)
        {
            pATM_kPa = pOffset_kPa = pMultiCal_kPa = pProduce_kPa = pRaw_kPa = temperature_C = Single.NaN;
            if (Cali_Coeff == null)
            {
                return false;
            }

            UInt32 uncomp_temperature, uncomp_pressure;
            if (!BMP388Driver.ReadData(out uncomp_temperature, out uncomp_pressure))
            {
                return false;
            }

            // Turns the uncompensated counts into kPa and °C using the sensor's own coefficients.
            Cali_Coeff.ConvertADToValue(uncomp_temperature, uncomp_pressure, out pRaw_kPa, out temperature_C);

            //新测量值与上次结果之差小于0.01时，按 M(n)=M(n-1)×0.9+X(n)×0.1 滤波
            //小于0.05时，按 M(n)=M(n-1)×0.85+X(n)×0.15 滤波
            //否则直接采用新测量值，以及时反映气压突变的情况
            double old_value = System.Math.Abs(pRaw_kPa - p_value);
            // Example: p_value 101.320 and raw 101.325 give a difference of 0.005, so the new
            // value is 101.320×0.9 + 101.325×0.1 = 101.3205.
            if (old_value < 0.01)
            {
                p_value = p_value * 0.9 + pRaw_kPa * 0.1;
            }
            else if (old_value < 0.05)
            {
                p_value = p_value * 0.85 + pRaw_kPa * 0.15;
            }
            else p_value = pRaw_kPa;

            // pATM_kPa briefly holds the smoothed value that feeds the stage chain; the final
            // assignment below overwrites it.
            pATM_kPa = (float)p_value;

            // 出厂值校准
            pProduce_kPa = BMP388_Calibrate_Calculate_Producte(pATM_kPa);

            // 多点校准
            pMultiCal_kPa = BMP388_Calibrate_Calculate_Multi(pProduce_kPa);

            // 单点校准
            pOffset_kPa = BMP388_Calibrate_Calculate_Offset(pMultiCal_kPa);

            // 根据校准参数值
            pATM_kPa = pOffset_kPa;

            return true;
        }

        /// <summary>
        /// 使用出厂校准值校准
        /// </summary>
        /// <param name="rawValue">原始值</param>
        /// <returns>校准后值，计算结果无效时返回原始值</returns>
        private static float BMP388_Calibrate_Calculate_Producte(float rawValue)
        {
            // 如果出厂数学不可用，那么原始值不进行出厂校准值校准
            if (_produceCaliData != null && _produceCaliData.IsCrcOk && _produceCaliData.Flag == BMPCalibrationPointData.FLAG_OK)
            {
                // Fits the line through (meaValue1, refValue1) and (meaValue2, refValue2).
                // Example: measured 100→101 and 110→111.5 give k = 10.5/10 = 1.05 and b = (101×110
                // − 111.5×100)/10 = −4, so raw 105 becomes 106.25.
                float k, b;

                float refValue1 = _produceCaliData.RefValues[0], meaValue1 = _produceCaliData.MeaValues[0];
                float refValue2 = _produceCaliData.RefValues[1], meaValue2 = _produceCaliData.MeaValues[1];
                k = (refValue2 - refValue1) / (meaValue2 - meaValue1);
                b = (refValue1 * meaValue2 - refValue2 * meaValue1) / (meaValue2 - meaValue1);

                float X = k * rawValue + b;

                // Equal measured values make the denominator zero; the resulting Infinity or NaN
                // falls back to the uncorrected input.
                if (float.IsInfinity(X) || float.IsNaN(X)) return rawValue;

                return X;
            }
            return rawValue;
        }

        /// <summary>
        /// 使用出厂多养点校准设定值校准
        /// </summary>
        /// <param name="produceValue">出厂校准后值</param>
        /// <returns>校准后值，计算结果无效时返回输入值</returns>
        private static float BMP388_Calibrate_Calculate_Multi(float produceValue)
        {
            // 如果多点校准设定不可用，那么原始值不进行多点校准值校准
            if (_userMultiCaliData != null && _userMultiCaliData.IsCrcOk && _userMultiCaliData.Flag == BMPCalibrationPointData.FLAG_OK)
            {
                // Same two-point line as the factory stage, but built from the cached user
                // multi-point record and applied to the factory-corrected value.
                float k, b;

                float refValue1 = _userMultiCaliData.RefValues[0], meaValue1 = _userMultiCaliData.MeaValues[0];
                float refValue2 = _userMultiCaliData.RefValues[1], meaValue2 = _userMultiCaliData.MeaValues[1];
                k = (refValue2 - refValue1) / (meaValue2 - meaValue1);
                b = (refValue1 * meaValue2 - refValue2 * meaValue1) / (meaValue2 - meaValue1);

                float X = k * produceValue + b;

                if (float.IsInfinity(X) || float.IsNaN(X)) return produceValue;

                return X;
            }
            return produceValue;
        }

        /// <summary>
        /// 使用单点校准值校准
        /// </summary>
        /// <param name="multiCalValue">多养点校准值</param>
        /// <returns>校准后值，计算结果无效时返回输入值</returns>
        private static float BMP388_Calibrate_Calculate_Offset(float multiCalValue)
        {
            // 如果单点校准设定不可用，那么原始值不进行单点校准值校准
            if (_offsetCaliData != null && _offsetCaliData.IsCrcOk && _offsetCaliData.Flag == BMPCalibrationPointData.FLAG_OK)
            {
                // Shifts by the gap between reference and measurement. Example: ref 101.3 and mea
                // 101.1 add 0.2 kPa to the input.
                float refValue = _offsetCaliData.RefValues[0], meaValue = _offsetCaliData.MeaValues[0];
                float offset = refValue - meaValue;

                float X = multiCalValue + offset;

                if (float.IsInfinity(X) || float.IsNaN(X)) return multiCalValue;

                return X;
            }

            return multiCalValue;
        }


        /// <summary>
        /// 读取产品出厂校准参数
        /// </summary>
        /// <param name="caliData"></param>
        /// <returns>读取是否成功</returns>
        public static bool ReadProduceCalibrationData(out BMPCalibrationProducePointData caliData)
        {
            // caliData stays null if the memory read fails or the parse rejects the bytes.
            caliData = null;
            Byte[] bufferData;
            if (!MP24AA16.Read(BMP388_CAL_ADDRESS_PRODUCE, BMPCalibrationProducePointData.BYTES_SIZE, out bufferData))
            {
                return false;
            }

            caliData = BMPCalibrationProducePointData.ParseToMulit(bufferData);

            return caliData != null;
        }

        /// <summary>
        /// 设置产品出厂校准参数
        /// </summary>
        /// <param name="caliData"></param>
        /// <returns></returns>
        public static bool WriteProduceCalibrationData(BMPCalibrationProducePointData caliData)
        {
            // caliData must not be null. The stored Bytes are written as they are, including any
            // CRC they already hold.
            if (caliData.Bytes != null)
            {
                return MP24AA16.Write(BMP388_CAL_ADDRESS_PRODUCE, caliData.Bytes);
            }
            return false;
        }

        /// <summary>
        /// 清除校准数据
        /// </summary>
        /// <param name="address"></param>
        /// <returns></returns>
        static bool ClearCalibrationData(UInt16 address)
        {
            // Zeroes the byte after the record start, which is the DataFlag position in the
            // BMPCalibrationPointData layout. The record still parses, but the role-based reads
            // then reject it and IsNoData reports true.
            return MP24AA16.Write((UInt16)(address + 1), new Byte[1] { 0 });
        }


        #region 序列号
        /// <summary>
        /// Encodes as ASCII, keeps at most INFO_SIZE bytes, and always writes the full INFO_SIZE
        /// block so leftover bytes from a longer old number are zeroed.
        /// </summary>
        public static bool SetSerialnumber(string sn)
        {
            if (string.IsNullOrEmpty(sn)) return false;

            byte[] snBytes = Encoding.ASCII.GetBytes(sn);
            byte[] bytesW = new byte[INFO_SIZE];
            Array.Clear(bytesW, 0, INFO_SIZE);

            if (snBytes.Length > INFO_SIZE)
            {
                Buffer.BlockCopy(snBytes, 0, bytesW, 0, INFO_SIZE);
            }
            else
            {
                Buffer.BlockCopy(snBytes, 0, bytesW, 0, snBytes.Length);
            }

            return MP24AA16.Write(BMP388_INFO_ADDRESS, bytesW);
        }

        public static string GetSerialnumber()
        {
            Byte[] bufferData;
            if (MP24AA16.Read(BMP388_INFO_ADDRESS, INFO_SIZE, out bufferData))
            {
                // Decodes all INFO_SIZE bytes; the trims remove the zero padding and any spaces
                // around it. Returns an empty string when the read fails.
                string sn = Encoding.ASCII.GetString(bufferData, 0, bufferData.Length);
                if (!string.IsNullOrEmpty(sn))
                {
                    return sn.Trim().Trim('\0').Trim();
                }
            }
            return string.Empty;
        }
        #endregion

        #region Calibration

        /// <summary>
        /// 读取单点校准参数
        /// </summary>
        /// <param name="address"></param>
        /// <param name="caliData"></param>
        /// <returns></returns>
        static bool ReadSinglePointCalibrationData(UInt16 address, out BMPCalibrationPointData caliData)
        {
            caliData = null;
            Byte[] bufferData;
            // Reads a whole record at the given offset; ParseToSingle keeps only the first
            // reference and measured value.
            if (!MP24AA16.Read(address, BMPCalibrationPointData.BYTES_SIZE, out bufferData))
            {
                return false;
            }

            caliData = BMPCalibrationPointData.ParseToSingle(bufferData);

            return caliData != null;
        }

        /// <summary>
        ///  设置单点校准参数
        /// </summary>
        /// <param name="address"></param>
        /// <param name="caliData"></param>
        /// <returns></returns>
        static bool WriteSinglePointCalibrationData(UInt16 address, BMPCalibrationPointData caliData)
        {
            if (caliData.Bytes != null)
            {
                return MP24AA16.Write(address, caliData.Bytes);
            }
            return false;
        }

        /// <summary>
        /// 清除单点校准参数
        /// </summary>
        /// <returns></returns>
        public static bool ClearSinglePointCalibrationData()
        {
            // The default slot is cleared first; if that write fails, the user slot is left
            // untouched.
            if (!ClearCalibrationData(BMP388_CAL_SINGLE_ADDRESS_DEFAULT)) return false;
            return ClearCalibrationData(BMP388_CAL_SINGLE_ADDRESS_USER);
        }

        /// <summary>
        /// 读取多点校准参数
        /// </summary>
        /// <param name="address"></param>
        /// <param name="caliData"></param>
        /// <returns></returns>
        static bool ReadMultiPointCalibrationData(UInt16 address, out BMPCalibrationPointData caliData)
        {
            caliData = null;
            Byte[] bufferData;
            if (!MP24AA16.Read(address, BMPCalibrationPointData.BYTES_SIZE, out bufferData))
            {
                return false;
            }

            caliData = BMPCalibrationPointData.ParseToMulit(bufferData);

            return caliData != null;
        }

        /// <summary>
        /// 设置多点校准参数
        /// </summary>
        /// <param name="address"></param>
        /// <param name="caliData"></param>
        /// <returns></returns>
        static bool WriteMultiPointCalibrationData(UInt16 address, BMPCalibrationPointData caliData)
        {
            if (caliData.Bytes != null)
            {
                return MP24AA16.Write(address, caliData.Bytes);
            }
            return false;
        }

        /// <summary>
        /// 读取单点校准参数
        /// </summary>
        /// <param name="role"></param>
        /// <param name="caliData"></param>
        /// <returns></returns>
        public static bool ReadSinglePointCalibrationData(CalibrationRole role, out BMPCalibrationPointData caliData)
        {
            // A record is accepted only with nonzero DataFlag, a good CRC and the OK flag. The
            // USER role also needs DataFlag 0x02, so a factory copy in the user slot is returned
            // in caliData but reported as false.
            if (!ReadSinglePointCalibrationData(role == CalibrationRole.USER ? BMP388_CAL_SINGLE_ADDRESS_USER : BMP388_CAL_SINGLE_ADDRESS_DEFAULT, out caliData))
            {
                return false;
            }
            if (caliData.DataFlag != 0 && caliData.IsCrcOk && caliData.Flag == BMPCalibrationPointData.FLAG_OK)
            {
                if (role == CalibrationRole.USER) return caliData.DataFlag == 0x02;
                return true; ;
            }
            return false;
        }

        /// <summary>
        /// 读取多点校准参数
        /// </summary>
        /// <param name="role"></param>
        /// <param name="caliData"></param>
        /// <returns></returns>
        public static bool ReadMultiPointCalibrationData(CalibrationRole role, out BMPCalibrationPointData caliData)
        {
            // Same acceptance rule as the single-point read, applied to the multi-point slots.
            if (!ReadMultiPointCalibrationData(role == CalibrationRole.USER ? BMP388_CAL_ADDRESS_USER : BMP388_CAL_ADDRESS_DEFAULT, out caliData))
            {
                return false;
            }
            if (caliData.DataFlag != 0 && caliData.IsCrcOk && caliData.Flag == BMPCalibrationPointData.FLAG_OK)
            {
                if (role == CalibrationRole.USER) return caliData.DataFlag == 0x02;
                return true; ;
            }
            return false;
        }

        /// <summary>
        ///  设置单点校准参数
        /// </summary>
        /// <param name="role"></param>
        /// <param name="caliData"></param>
        /// <returns></returns>
        public static bool WriteSinglePointCalibrationData(CalibrationRole role, BMPCalibrationPointData caliData)
        {
            // USER writes only the user slot. Any other role writes the default slot and then the
            // user slot, stopping at the first failed write.
            if (caliData == null) return false;
            if (role == CalibrationRole.USER)
            {
                if (!WriteSinglePointCalibrationData(BMP388_CAL_SINGLE_ADDRESS_USER, caliData)) return false;
            }
            else
            {
                if (!WriteSinglePointCalibrationData(BMP388_CAL_SINGLE_ADDRESS_DEFAULT, caliData)) return false;
                if (!WriteSinglePointCalibrationData(BMP388_CAL_SINGLE_ADDRESS_USER, caliData)) return false;
            }
            return true;
        }

        /// <summary>
        /// 设置多点校准参数
        /// </summary>
        /// <param name="role"></param>
        /// <param name="caliData"></param>
        /// <returns></returns>
        public static bool WriteMultiPointCalibrationData(CalibrationRole role, BMPCalibrationPointData caliData)
        {
            // Each branch also clears the matching single-point DataFlag, so an older offset no
            // longer passes ReadSinglePointCalibrationData on top of the new line.
            if (caliData == null) return false;
            if (role == CalibrationRole.USER)
            {
                if (!WriteMultiPointCalibrationData(BMP388_CAL_ADDRESS_USER, caliData)) return false;
                if (!ClearCalibrationData(BMP388_CAL_SINGLE_ADDRESS_USER)) return false;
            }
            else
            {
                if (!WriteMultiPointCalibrationData(BMP388_CAL_ADDRESS_DEFAULT, caliData)) return false;
                if (!WriteMultiPointCalibrationData(BMP388_CAL_ADDRESS_USER, caliData)) return false;
                if (!ClearCalibrationData(BMP388_CAL_SINGLE_ADDRESS_DEFAULT)) return false;
                if (!ClearCalibrationData(BMP388_CAL_SINGLE_ADDRESS_USER)) return false;
            }
            return true;
        }

        /// <summary>
        /// 读取校准日期
        /// </summary>
        /// <param name="caliData"></param>
        /// <param name="year"></param>
        /// <param name="month"></param>
        /// <param name="day"></param>
        /// <returns></returns>
        public static bool ReadCalibrationDate(BMPCalibrationPointData caliData, out int year, out int month, out int day)
        {
            // 获取日期
            year = month = day = 0;
            // Year comes from bytes 28 (high) and 29 (low), month from byte 30 and day from byte
            // 31. Each part out of range (year 1..2099, month 1..12, day 1..31, with no per-month
            // check) is set to 0 on its own. The result is true whenever caliData is non-null.
            if (caliData == null) return false;

            year = (Convert.ToUInt16(caliData.Bytes[28]) << 8 | (Convert.ToUInt16(caliData.Bytes[29])));
            month = Convert.ToInt32(caliData.Bytes[30]);
            day = Convert.ToInt32(caliData.Bytes[31]);

            // 判断日期异常值
            if (year <= 0 || year > 2099) year = 0;
            if (month <= 0 || month > 12) month = 0;
            if (day <= 0 || day > 31) day = 0;

            return true;
        }

        /// <summary>
        /// 清除多点校准参数
        /// </summary>
        /// <param name="role"></param>
        /// <returns></returns>
        public static bool ClearMultiPointCalibrationData(CalibrationRole role)
        {
            // USER clears the user multi- and single-point flags, then copies the factory records
            // back into the user slots. The restore results are ignored, so the method returns
            // true even if a factory read fails and its null record is not written. Any other role
            // clears all four slots, stopping at the first failure.
            if (role == CalibrationRole.USER)
            {
                if (!ClearCalibrationData(BMP388_CAL_ADDRESS_USER)) return false;
                if (!ClearCalibrationData(BMP388_CAL_SINGLE_ADDRESS_USER)) return false;
                BMPCalibrationPointData caliData;
                ReadMultiPointCalibrationData(CalibrationRole.FACTORY, out caliData);
                WriteMultiPointCalibrationData(CalibrationRole.USER, caliData);

                ReadSinglePointCalibrationData(CalibrationRole.FACTORY, out caliData);
                WriteSinglePointCalibrationData(CalibrationRole.USER, caliData);
            }
            else
            {
                if (!ClearCalibrationData(BMP388_CAL_ADDRESS_DEFAULT)) return false;
                if (!ClearCalibrationData(BMP388_CAL_ADDRESS_USER)) return false;
                if (!ClearCalibrationData(BMP388_CAL_SINGLE_ADDRESS_DEFAULT)) return false;
                if (!ClearCalibrationData(BMP388_CAL_SINGLE_ADDRESS_USER)) return false;
            }
            return true;
        }
        #endregion
    }
}
