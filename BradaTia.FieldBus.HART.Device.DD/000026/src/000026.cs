/*
 * Two pressure-transmitter device classes build sensor-trim requests and send them with
 * SendCommand. Each constructor registers reply handlers in SensorTrimCommandParsers, and every
 * handler returns NoError without reading the frame. VDD_0026_82 does trimming through property
 * setters that send command 82 or 138 and throw HartException on error. VDD_0026_131 exposes
 * methods that wrap command 82 between two command-170 calls, one with byte 1 before and one with
 * byte 0 after, and return the HartError instead of throwing.
 */
using System;
using VALDENOR.FieldBus.HART.Device;
using VALDENOR.FieldBus.HART;

namespace BradaTia.FieldBus.HART.Device.DD
{
    public class VDD_0026_82 : HartPresureTransmitterDevice
    {
        public VDD_0026_82(Hart hart, UniqueIdentifier uniqIdentifier)
            : base(hart, uniqIdentifier)
        {
            // Each key here is the command number whose reply the paired handler will receive.
            SensorTrimCommandParsers[82] = new CommandParserHandler(Command82_Parser);
            SensorTrimCommandParsers[138] = new CommandParserHandler(Command138_Parser);
        }

        /// <summary>
        /// Returns NoError without looking at rcvFrame, so every reply to this command counts as
        /// accepted.
        /// </summary>
        public HartError Command82_Parser(HartFrame rcvFrame)
        { 
            return HartError.NoError;
        }

        public HartError Command138_Parser(HartFrame rcvFrame)
        {
            return HartError.NoError;
        }

        public override float LowTrimPoint
        {
            get
            {
                // The getter only defers to the base; the setter below does not store the value it
                // sends.
                return base.LowTrimPoint;
            }
            set
            {
                // Request layout is byte 0 = 0, byte 1 = 1, byte 2 = unit code, bytes 3–6 = the
                // four bytes from FloatToBytes(value).
                byte[] request = new byte[7];
                request[0] = 0;
                request[1] = 1;
                request[2] = iPV_Unit_Code.Value;
                Array.Copy(Hart.FloatToBytes(value), 0, request, 3, 4);
                HartError error = SendCommand(82, request);
                // IsNullOrNoError treats a null result as success, so only a real error raises the
                // exception.
                if (!HartError.IsNullOrNoError(error))
                    throw new HartException(error);
            }
        }

        public override float HighTrimPoint
        {
            get
            {
                return base.HighTrimPoint;
            }
            set
            {
                byte[] request = new byte[7];
                request[0] = 0;
                // This is the only byte that differs from LowTrimPoint's request.
                request[1] = 2;
                request[2] = iPV_Unit_Code.Value;
                Array.Copy(Hart.FloatToBytes(value), 0, request, 3, 4);
                HartError error = SendCommand(82, request);
                if(!HartError.IsNullOrNoError(error))
                    throw new HartException(error);
            }
        }

        public override byte TrimRestore
        {
            set
            {
                // The assigned value is ignored; every assignment sends the single byte 1 to
                // command 138.
                const int N = 138;
                HartError error;
                byte[] request = new byte[] { 1 };
                error = SendCommand(N, request);
                if(!HartError.IsNullOrNoError(error))
                    throw new HartException(error);
            }
        }
    }

    public class VDD_0026_131 : HartPresureTransmitterDevice
    {
        public VDD_0026_131(Hart hart, UniqueIdentifier uniqIdentifier)
            : base(hart, uniqIdentifier)
        {
            SensorTrimCommandParsers[131] = new CommandParserHandler(Command131_Parser);
            SensorTrimCommandParsers[138] = new CommandParserHandler(Command138_Parser);
        }

        public HartError Command131_Parser(HartFrame rcvFrame)
        {
            return HartError.NoError;
        }

        public HartError Command138_Parser(HartFrame rcvFrame)
        {
            return HartError.NoError;
        }

        #region Custom Command Methods
        #region Command [170]传感器微调－微调点32
        /// <summary>
        /// 设置压力传感器微调“点32” - 低端调整
        /// </summary>
        public HartError WriteLowTrimPoint(byte[] request)
        {
            HartError err = HartError.NoError;
            // Any null array or any length other than 5 sends nothing and returns NoError. For {u,
            // a, b, c, d} the command-82 payload becomes {0, 1, u, a, b, c, d}.
            if (request != null && request.Length == 5)
            {
                const int N = 170;
                byte[] reqMagic;
                
                // 设置“传感器微调”模式
                reqMagic = new byte[1] {1};
                err = SendCommand(N, reqMagic);
                // Warnings count as success here; any other error returns at once.
                if (!err.IsNoError && !err.IsWarning)
                {
                    return err;
                }

                // 下发微调“点32”
                byte[] bytesReq = new byte[7];
                bytesReq[0] = 0;
                bytesReq[1] = 1;
                bytesReq[2] = request[0];
                Array.Copy(request, 1, bytesReq, 3, 4);
                err = SendCommand(82, bytesReq);
                if (!err.IsNoError && !err.IsWarning)
                {
                    // The exit call's own result is discarded, so the caller sees the command-82
                    // error.
                    SendCommand(N, new byte[1]);
                    return err;
                }

                // 退出微调模式
                reqMagic = new byte[1];
                // The method returns this exit call's error, so a warning from command 82 is
                // replaced here.
                err = SendCommand(N, reqMagic);
            }
            return err; 
        }

        /// <summary>
        /// 设置压力传感器微调“点32” - 高端调整
        /// </summary>
        public HartError WriteHighTrimPoint(byte[] request)
        {
            HartError err = HartError.NoError;
            // This method follows the same steps as WriteLowTrimPoint, so the same length rule and
            // failure path apply.
            if (request != null && request.Length == 5)
            {
                const int N = 170;
                byte[] reqMagic;

                // 设置“传感器微调”模式
                reqMagic = new byte[1] { 1 };
                err = SendCommand(N, reqMagic);
                if (!err.IsNoError && !err.IsWarning)
                {
                    return err;
                }

                // 下发微调“点32”
                byte[] bytesReq = new byte[7];
                bytesReq[0] = 0;
                // Byte 1 is 2 here, not 1; this is the only change from WriteLowTrimPoint.
                bytesReq[1] = 2;
                bytesReq[2] = request[0];
                Array.Copy(request, 1, bytesReq, 3, 4);
                err = SendCommand(82, bytesReq);
                if (!err.IsNoError && !err.IsWarning)
                {
                    SendCommand(N, new byte[1]);
                    return err;
                }

                // 退出微调模式
                reqMagic = new byte[1];
                err = SendCommand(N, reqMagic);
            }
            return err;
        }
        #endregion
        #endregion
    }
}
