/*
 * Adapts a HART pressure transmitter base device to four device variants, each using its own
 * command numbers for sensor trim. Each constructor registers parser handlers in
 * SensorTrimCommandParsers keyed by command number, and the handlers here accept any frame and
 * report no error. Setting LowTrimPoint, HighTrimPoint or TrimRestore sends that variant's command
 * through SendCommand, and any result other than null or no error becomes a HartException, so
 * callers see failures as exceptions rather than return codes. Getters defer to the base class.
 */
using System;


using VALDENOR.FieldBus.HART;
using VALDENOR.FieldBus.HART.Device;


namespace BradaTia.FieldBus.HART.Device.DD
{
    /// <summary>
    /// Uses command 140 for both trim points and 134 for restore, all sent without request data.
    /// </summary>
    public class VDD_001A : HartPresureTransmitterDevice
    {
        public VDD_001A(Hart hart, UniqueIdentifier uniqIdentifier)
            :base(hart, uniqIdentifier)
        {
            // The keys match the numbers the setters below send: 134 for TrimRestore and 140 for
            // the trim points.
            this.SensorTrimCommandParsers[134] = new CommandParserHandler(this.Command134_Parser);
            this.SensorTrimCommandParsers[140] = new CommandParserHandler(this.Command140_Parser);

        }



        #region 解析

        /// <summary>
        /// Returns NoError without reading the frame, so any reply to 134 is accepted as is.
        /// </summary>
        public HartError Command134_Parser(HartFrame rcvFrame)
        {
            return HartError.NoError;
        }

        public HartError Command140_Parser(HartFrame rcvFrame)
        {
            return HartError.NoError;
        }

        #endregion



        #region 传感器微调

        public override float LowTrimPoint
        {
            get
            {
                return base.LowTrimPoint;
            }
            set
            {

                // Command 140 is sent with no payload, so the new value is not transmitted; only
                // the cached base value records it.
                HartError error = SendCommand(140);

                if (!HartError.IsNullOrNoError(error))
                    throw new HartException(error);

                // Reached only after the command succeeds, so a failed send leaves the stored low
                // point unchanged.
                base.LowTrimPoint = value;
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
                HartError error = SendCommand(140);

                if (!HartError.IsNullOrNoError(error))
                    throw new HartException(error);

                // As with the low point, the stored high point changes only after command 140
                // succeeds.
                base.HighTrimPoint = value;
            }
        }

        /// <summary>
        /// Write-only here; the assigned byte is ignored, and every assignment sends 134.
        /// </summary>
        public override byte TrimRestore
        {
            set { 

                HartError error = SendCommand(134);

                if (!HartError.IsNullOrNoError(error))
                    throw new HartException(error);

            }
        }


        #endregion
    }



    /// <summary>
    /// Carries the trim value in the request: 193 for the low point, 192 for the high point and 189
    /// for restore.
    /// </summary>
    public class VDD_001A_01 : HartPresureTransmitterDevice
    {
        public VDD_001A_01(Hart hart, UniqueIdentifier uniqIdentifier) : base(hart, uniqIdentifier)
		{
			this.SensorTrimCommandParsers[192] = new CommandParserHandler(this.Command192_Parser);
			this.SensorTrimCommandParsers[193] = new CommandParserHandler(this.Command193_Parser);
			this.SensorTrimCommandParsers[189] = new CommandParserHandler(this.Command189_Parser);
		}
        #region 解析

        public HartError Command192_Parser(HartFrame rcvFrame)
        {
            return HartError.NoError;
        }

        public HartError Command193_Parser(HartFrame rcvFrame)
        {
            return HartError.NoError;
        }

        public HartError Command189_Parser(HartFrame rcvFrame)
        {
            return HartError.NoError;
        }

        #endregion



        #region 传感器微调

        public override float LowTrimPoint
        {
            get
            {
                return base.LowTrimPoint;
            }
            set
            {
                // The payload is 5 bytes: byte 0 holds the primary variable unit code and bytes 1
                // to 4 hold the four bytes returned by Hart.FloatToBytes for the value.
                byte[] bts = new byte[5];
                bts.SetValue(base.iPV_Unit_Code.Value, 0);
                Array.Copy(Hart.FloatToBytes(value),0,bts,1,4);

                HartError error = SendCommand(193, bts);

                // Unlike VDD_001A, base.LowTrimPoint is not assigned here, so the getter keeps
                // returning whatever the base class holds.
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
                byte[] bts = new byte[5];
                bts.SetValue(base.iPV_Unit_Code.Value, 0);
                Array.Copy(Hart.FloatToBytes(value), 0, bts, 1, 4);

                // Uses the same five-byte unit-plus-value layout as LowTrimPoint, sent as command
                // 192.
                HartError error = SendCommand(192, bts);

                if (!HartError.IsNullOrNoError(error))
                    throw new HartException(error);
            }
        }

        public override byte TrimRestore
        {
            set { 
                
                // Command 189 goes out with no payload; the assigned byte is not used.
                HartError error = SendCommand(189);

                if (!HartError.IsNullOrNoError(error))
                    throw new HartException(error);
            
            }
        }


        #endregion
    }



    /// <summary>
    /// Uses the same five-byte trim layout as VDD_001A_01, with 169 for the low point, 170 for the
    /// high point and 187 for restore.
    /// </summary>
    public class VDD_001A_02 : HartPresureTransmitterDevice
    {
        public VDD_001A_02(Hart hart, UniqueIdentifier uniqIdentifier)
            : base(hart, uniqIdentifier)
        {
            this.SensorTrimCommandParsers[170] = new CommandParserHandler(this.Command170_Parser);
            this.SensorTrimCommandParsers[169] = new CommandParserHandler(this.Command169_Parser);
            this.SensorTrimCommandParsers[187] = new CommandParserHandler(this.Command187_Parser);
        }
        #region 解析

        public HartError Command170_Parser(HartFrame rcvFrame)
        {
            return HartError.NoError;
        }

        public HartError Command169_Parser(HartFrame rcvFrame)
        {
            return HartError.NoError;
        }

        public HartError Command187_Parser(HartFrame rcvFrame)
        {
            return HartError.NoError;
        }

        #endregion



        #region 传感器微调

        public override float LowTrimPoint
        {
            get
            {
                return base.LowTrimPoint;
            }
            set
            {
                byte[] bts = new byte[5];
                bts.SetValue(base.iPV_Unit_Code.Value, 0);
                Array.Copy(Hart.FloatToBytes(value), 0, bts, 1, 4);

                HartError error = SendCommand(169, bts);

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
                byte[] bts = new byte[5];
                bts.SetValue(base.iPV_Unit_Code.Value, 0);
                Array.Copy(Hart.FloatToBytes(value), 0, bts, 1, 4);

                HartError error = SendCommand(170, bts);

                if (!HartError.IsNullOrNoError(error))
                    throw new HartException(error);

               
            }
        }

        public override byte TrimRestore
        {
            set
            {
                // Unlike the other variants, restore sends a fixed two-byte payload of 1 and 1;
                // the assigned value is not used.
                HartError error = SendCommand(187, new byte[2] { 1, 1 });

                if (!HartError.IsNullOrNoError(error))
                    throw new HartException(error);

            }
        }


        #endregion
    }

    /// <summary>
    /// Overrides only TrimRestore, so the LowTrimPoint and HighTrimPoint setters keep the base
    /// class behaviour.
    /// </summary>
    public class VDD_001A_03 : HartPresureTransmitterDevice
    {
        public VDD_001A_03(Hart hart, UniqueIdentifier uniqIdentifier)
            : base(hart, uniqIdentifier)
        {
            this.SensorTrimCommandParsers[134] = new CommandParserHandler(this.Command134_Parser);

        }
        #region 解析

        public HartError Command134_Parser(HartFrame rcvFrame)
        {
            return HartError.NoError;
        }
        #endregion



        #region 传感器微调

        public override byte TrimRestore
        {
            set
            {

                // Sends 134 without data, the same request VDD_001A uses for restore.
                HartError error = SendCommand(134);

                if (!HartError.IsNullOrNoError(error))
                    throw new HartException(error);

            }
        }


        #endregion
    }
}
