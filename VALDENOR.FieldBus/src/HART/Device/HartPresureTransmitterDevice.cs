/*
 * Adds sensor-trim commands 131, 130 and 138 to a common HART device. The constructor registers a
 * reply parser for each in SensorTrimCommandParsers. GetCommandParser asks the base class first
 * and falls back to this table, so a base parser for the same number takes precedence.
 * LowTrimPoint, HighTrimPoint and TrimRestore build request bytes, send them with SendCommand and
 * throw HartException on any error result. The trim-point getters return LRV and URV instead of
 * querying the device.
 */
using System;
using System.Collections.Generic;

using VALDENOR.FieldBus.HART.Common;

namespace VALDENOR.FieldBus.HART.Device
{
    public class HartPresureTransmitterDevice : HartCommonDevice
    {
        #region Field

        /// <summary>
        /// Keyed by command number, with room for 10 entries before the dictionary grows.
        /// </summary>
        private Dictionary<byte, CommandParserHandler> _SensorTrimCommandParsers = new Dictionary<byte, CommandParserHandler>(10);

        /// <summary>
        /// Sensor correction command command analytic
        /// </summary>
        protected Dictionary<byte, CommandParserHandler> SensorTrimCommandParsers
        {
            get { return _SensorTrimCommandParsers; }
        }

        #region 命令解析

        /// <summary>
        /// 获取命令解析器
        /// </summary>
        /// <param name="command">指定命令</param>
        /// <returns>命令解析器</returns>
        protected override CommandParserHandler GetCommandParser(byte command)
        {
            // 通用命令响应帧解析器
            CommandParserHandler parser = base.GetCommandParser(command);
            // A parser found in the base class wins, so these entries only cover numbers the base
            // leaves unhandled.
            if (parser != null) return parser;


            // Linear scan over the keys; it returns the same parser a direct dictionary lookup
            // would, or null when the number is absent.
            foreach (byte key in SensorTrimCommandParsers.Keys)
            {
                if (key == command)
                {
                    return SensorTrimCommandParsers[key];
                }
            }

            // 没有找到指定命令的解析函数
            return null;
        }

        #endregion 命令解析

        #endregion

        #region Method

        public HartPresureTransmitterDevice(Hart hart, UniqueIdentifier uniqIdentifier)
            : base(hart, uniqIdentifier)
        {
            // 传感器配置命令
            SensorTrimCommandParsers[131] = new CommandParserHandler(Command131_Parser);
            // Registered in the constructor, so the parsers exist before any command can be sent
            // through this device.
            SensorTrimCommandParsers[130] = new CommandParserHandler(Command130_Parser);
            SensorTrimCommandParsers[138] = new CommandParserHandler(Command138_Parser);
        }

        /// <summary>
        /// 131 Trim D/A Zero
        /// </summary>
        /// <returns></returns>
        private HartError Command131_Parser(HartFrame rcvFrame)
        {

            // Returns NoError without reading the reply, so a 131 response only confirms that the
            // exchange succeeded.
            return HartError.NoError; ;
        }

        /// <summary>
        /// 130 Trim D/A Span
        /// </summary>
        /// <returns></returns>
        private HartError Command130_Parser(HartFrame rcvFrame)
        {

            return HartError.NoError; ;
        }

        /// <summary>
        /// 138 Restore Device Value
        /// </summary>
        /// <returns></returns>
        private HartError Command138_Parser(HartFrame rcvFrame)
        {

            return HartError.NoError; ;
        }
        #region Property

        /// <summary>
        /// Reading gives LRV, not a trim value read back from the device; only the setter talks to
        /// the device.
        /// </summary>
        public virtual float LowTrimPoint
        {
            get { return this.LRV; }
            set
            {
                // Request layout: byte 0 is the PV unit code, bytes 1–4 the float from
                // Hart.FloatToBytes, five bytes in all.
                byte[] reqData = new byte[5];
                reqData.SetValue(iPV_Unit_Code.Value, 0);
                Array.Copy(Hart.FloatToBytes(value), 0, reqData, 1, 4);
                HartError err = SendCommand(131, reqData);
                if (!HartError.IsNullOrNoError(err))
                    throw new HartException(err);
            }
        }

        public virtual float HighTrimPoint
        {
            get { return this.URV; }
            set
            {
                // Same five-byte layout as LowTrimPoint, sent as command 130.
                byte[] reqData = new byte[5];
                reqData.SetValue(iPV_Unit_Code.Value, 0);
                Array.Copy(Hart.FloatToBytes(value), 0, reqData, 1, 4);
                HartError err = SendCommand(130, reqData);
                if (!HartError.IsNullOrNoError(err))
                    throw new HartException(err);
            }
        }

        /// <summary>
        /// Write-only: the byte given becomes the single data byte of command 138.
        /// </summary>
        public virtual byte TrimRestore
        {
            set
            {
                int cmdNum = 138;

                HartError err;
                byte[] reqData = new byte[1];
                reqData[0] = value;
                err = SendCommand((byte)cmdNum, reqData);
                if (!HartError.IsNullOrNoError(err))
                    throw new HartException(err);
            }
        }
        #endregion

        #endregion
    }
}
