/*
 * A UWP packet of the CPPI frame type, using the control/to/from/function-id header layout. The
 * building constructors let the base write the common header and then fill bytes 3-7. The parsing
 * constructor relies on the base checks and then requires the frame type to be CPPI. The CRC
 * covers only the body, so these header fields do not change it.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SelreFen.Protocols.UWP
{
    public class UWPCPPIPackage : UWPBase
    {
        public byte ControlMark { get { return this.Header[PackageIndex.ControlIndex]; } }
        public ushort FunctionId { get { return (ushort)((Header[PackageIndex.FunctionIdIndexHigh] << 8) + Header[PackageIndex.FunctionIdIndexLow]); } }
        public byte ToAddr { get { return this.Header[PackageIndex.ToIndex]; } }
        public byte FromAddr { get { return this.Header[PackageIndex.FromIndex]; } }


        /// <summary>
        /// CRC is on by default.
        /// </summary>
        public UWPCPPIPackage(byte version, byte controlMark, byte from, byte to, ushort functionId, byte[] body)
            : this(version, controlMark, from, to, functionId, body, true)
        { }

        /// <summary>
        /// These header bytes are written even if the base constructor set an error state.
        /// </summary>
        public UWPCPPIPackage(byte version, byte controlMark, byte from, byte to, ushort functionId, byte[] body, bool enableCRC)
            : base(FrameType.CPPI, version, body, enableCRC)
        {
            byte[] bControlMark = new byte[] { controlMark };
            bControlMark.CopyTo(base.Header, PackageIndex.ControlIndex);

            // The header stores to before from (offsets 4 and 5), the reverse of the parameter
            // order.
            byte[] bToFrom = new byte[] { to, from };
            bToFrom.CopyTo(base.Header, PackageIndex.ToIndex);

            byte[] fid = new byte[] { (byte)(functionId >> 8), (byte)functionId };
            fid.CopyTo(base.Header, PackageIndex.FunctionIdIndexHigh);
        }

        public UWPCPPIPackage(byte[] packageBuffer)
            : base(packageBuffer)
        {
            // A packet that passed the base checks but carries another frame type is marked
            // LinkError; an earlier error state is kept.
            if (this.IsValid) base.PackageState = this.FrameType == FrameType.CPPI ? base.PackageState : PackageState.LinkError;
        }
    }
}
