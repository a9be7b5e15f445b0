/*
 * Drives a device's serial loader to write a firmware binary. The singleton CDP_CSTLoader enters
 * the loader in one of two ways: an ASCII soft-reset command, or a GPIO power cycle with a
 * repeated raw handshake. It then asks the device to switch from 9600 to 115200 baud and streams
 * the file in address-tagged packages. LoadFirmware sets the call order: reset, handshake, baud
 * change, then LoadStream, which reads download parameters, erases flash, sends the interrupt
 * vector table and inner flash images, and checks device checksums against local CRCs. The
 * inherited Client and Dispatcher are shared state that LoadFirmware rebuilds whenever the port
 * speed or protocol changes, so the command methods depend on the dispatcher already being in
 * place. CSTLoaderParam holds the parameter block that GetDownloadParams parses.
 */
using VALDENOR.Core;
using VALDENOR.Core.Platform;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using SelreFen.Comm.Core;
using SelreFen.Comm.Device;
using SelreFen.Comm.Dispatcher;
using SelreFen.Conversion;
using SelreFen.CRC;
using SelreFen.Protocols.Ascii;
using SelreFen.Protocols.CSTLoaderV2;

namespace App.Updater
{
    public class CDP_CSTLoader : iDevice
    {
        /// <summary>
        /// Raised by LoadStream after each successfully downloaded package, with the overall
        /// percentage (0 to 100) across both the vector table and the flash packages.
        /// </summary>
        public event OnPMLoadingProgressChangedEventHandler OnPMLoadingProgressChanged;
        
        private static object syncObject = new object();

        private static CDP_CSTLoader entity = null;

        /// <summary>
        /// Double-checked locking: the unlocked test avoids taking the lock once the instance
        /// exists, and the second test inside the lock stops two racing threads from both
        /// constructing one. The first access binds the instance to COM3 at 9600 baud, no parity, 8
        /// data bits and two stop bits.
        /// </summary>
        internal static CDP_CSTLoader Entity {
            get {
                if (entity == null) {
                    lock (syncObject) {
                        if (entity == null) {
                            entity = new CDP_CSTLoader("COM3"
                                , 9600
                                , Parity.None
                                , 8, StopBits.Two);
                        }
                    }
                }

                return entity;
            }
        }
        
        /// <summary>
        /// Speed the port is reopened at right after a reset, before ChangeBaudRate has been
        /// acknowledged.
        /// </summary>
        private int _loaderInitialBaudRate = 9600;

        /// <summary>
        /// Speed requested through ChangeBaudRate and used for the port once the device accepts it.
        /// </summary>
        private int _loaderRunningBaudRate = 115200;

        /// <summary>
        /// Master and slave addresses placed in every CSTLoaderV2Command this class builds.
        /// </summary>
        private byte _masterAddress = 0x81;

        private byte _slaveAddress = 0x01;

        private ErrorMessage _message = new ErrorMessage();

        public ErrorMessage Message {
            get { return _message; }
            set { _message = value; }
        }

        /// <summary>
        /// Private, so the Entity property is the only way to obtain an instance; the serial
        /// settings go straight to the base constructor.
        /// </summary>
        private CDP_CSTLoader(string portName, int baudRate, Parity parity, int dataBits, StopBits stopBits)
            : base(portName, baudRate, parity, dataBits, stopBits) {

        }

        public bool Open() {
            return Client.Connect();
        }

        public void Close() {
            Client.Close();
        }

        /// <summary>
        /// Replaces the shared Dispatcher with an ASCII one, so every CSTLoaderV2 command
        /// afterwards needs a CSTLoaderV2Dispatcher installed again, which LoadFirmware does right
        /// after this call succeeds.
        /// </summary>
        public bool SoftReset() {
            Dispatcher = new AsciiDispatcher(Client);
            AsciiResponse retVal = Dispatcher.Execute(new AsciiCommand(0x01, "W:ORPP", false)) as AsciiResponse;
            if (AsciiResponse.ResponsedDataIsOK(retVal)) {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Switches the power line through Gpios and reports success unconditionally, so callers
        /// cannot detect a failed switch here.
        /// </summary>
        public bool PowerOn() {
            Gpios.EnableCDP_PWROn(true);
            return true;
        }

        public bool PowerOff() {
            Gpios.EnableCDP_PWROn(false);
            return true;
        }

        /// <summary>
        /// Resends the handshake about every 10 ms while the device powers up and scans incoming
        /// bytes for a response telegram. The outer loop ends once a telegram is framed or on the
        /// one-second timeout. Returns whether a complete
        /// telegram was framed.
        /// </summary>
        public bool HardReset_HandShake(CSTLoaderV2Command command, CRCEntity crcEntity) {
            // Bytes from every pass accumulate in one buffer, and headerStart marks where the
            // candidate telegram begins inside it.
            List<byte> buffer = new List<byte>(128);
            CSTLoaderV2Response responseData = null;

            DateTime timeStart = DateTime.Now;
            int headerStart = 0;
            bool headerParsed = false;
            bool headCrcParsed = false;
            int blockLength = 0;

            // Each pass writes the handshake again before reading, so the command keeps going out
            // until the device answers or the timeout ends the loop.
            while (true) {
                Client.Write(command.Telegram);
                Thread.Sleep(10);

                if (Client.Available > 0) {
                    while (Client.Available > 0) {
                        buffer.Add(Client.ReadByte());

                        // Each received byte triggers at most one header comparison and at most
                        // one step of headerStart, which keeps headerStart + HEADER.Length within
                        // the buffer.
                        if (buffer.Count >= CSTLoaderV2Telegram.HEADER.Length) {
                            if (!headerParsed) {
                                int i = headerStart;
                                for (; i < headerStart + CSTLoaderV2Telegram.HEADER.Length; i++) {
                                    if (buffer[i] != CSTLoaderV2Telegram.HEADER[i - headerStart]) {
                                        break;
                                    }
                                }
                                if (i == headerStart + CSTLoaderV2Telegram.HEADER.Length) {
                                    headerParsed = true;
                                }
                                else {
                                    // Mismatch: slide the candidate start by one byte and retry
                                    // when the next byte arrives.
                                    headerStart++;
                                }
                            }
                            else {
                                // Once a whole response header follows headerStart, its CRC
                                // decides whether this match is a real telegram.
                                if (buffer.Count - headerStart >= CSTLoaderV2Response.RESPONSE_HEADER_LENGTH) {
                                    if (!headCrcParsed) {
                                        // The header CRC sits at offsets 8 and 9 from headerStart,
                                        // high byte first, and is checked against a CRC over the
                                        // header bytes before it.
                                        UInt16 crc = (UInt16)((buffer[headerStart + 8] << 8) | buffer[headerStart + 9]);
                                        if (crc == crcEntity.Sum(buffer, headerStart, CSTLoaderV2Response.RESPONSE_HEADER_LENGTH - 2)) {
                                            headCrcParsed = true;
                                            // Offsets 5 and 6 give the block length, high byte
                                            // first; it sets how many more bytes the telegram
                                            // needs.
                                            blockLength = (UInt16)((buffer[headerStart + 5] << 8) | buffer[headerStart + 6]);
                                            int telegramLength = CSTLoaderV2Response.RESPONSE_HEADER_LENGTH;
                                            // With a block, the telegram also carries the block
                                            // plus two trailing bytes, e.g. a 4-byte block gives
                                            // RESPONSE_HEADER_LENGTH + 6 bytes; without one it is
                                            // just the header.
                                            if (blockLength > 0) telegramLength = CSTLoaderV2Response.RESPONSE_HEADER_LENGTH + blockLength + 2;
                                            if (buffer.Count - headerStart >= telegramLength) {
                                                // This break leaves only the byte-reading loop; the
                                                // outer loop ends at the responseData check below,
                                                // and any further bytes stay unread in the port.
                                                responseData = new CSTLoaderV2Response(buffer.GetRange(headerStart, telegramLength));
                                                break;
                                            }
                                        }
                                        else {
                                            // A bad header CRC means the HEADER match was
                                            // coincidental, so the search resumes one byte past
                                            // it.
                                            headerParsed = false;
                                            headerStart++;
                                            blockLength = 0;
                                        }
                                    }
                                    else {
                                        // Header already verified on an earlier byte; wait until
                                        // the block and its trailer have arrived.
                                        int telegramLength = CSTLoaderV2Response.RESPONSE_HEADER_LENGTH;
                                        if (blockLength > 0) telegramLength = CSTLoaderV2Response.RESPONSE_HEADER_LENGTH + blockLength + 2;
                                        if (buffer.Count - headerStart >= telegramLength) {
                                            responseData = new CSTLoaderV2Response(buffer.GetRange(headerStart, telegramLength));
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // The one-second limit counts from the first write, so it covers every resend and
                // all the reading.
                if (responseData != null || (DateTime.Now - timeStart).TotalSeconds > 1) {
                    break;
                }
            }

            if (responseData != null) {
                return true;
            }

            return false;
        }

        public bool SoftReset_HandShake() {
            // Sends command 0x00 with no payload through the current Dispatcher, which must
            // already be a CSTLoaderV2Dispatcher; LoadFirmware installs one before calling.
            CSTLoaderV2Response retVal = Dispatcher.Execute(new CSTLoaderV2Command(_masterAddress, _slaveAddress, 0x00)) as CSTLoaderV2Response;
            if (retVal.IsOK()) {
                return true;
            }

            return false;
        }

        public bool GetDownloadParams(byte type, out CSTLoaderParam param) {
            param = null;

            // The single payload byte selects the layout of the reply. Type 0x00 fills the
            // inner-flash fields, and any other value fills the external-flash fields; the fields
            // of the layout not chosen stay zero.
            CSTLoaderV2Response retval = Dispatcher.Execute(new CSTLoaderV2Command(_masterAddress, _slaveAddress, 0x01, new byte[] { type })) as CSTLoaderV2Response;
            if (retval.IsOK()) {
                param = new CSTLoaderParam();
                if (type == 0x00) {
                    // Fields sit back to back: three 16-bit values at offsets 0, 2 and 4, then
                    // 32-bit values every 4 bytes from offset 6, so this layout spans 30 bytes.
                    param.PackageLength = IBitConverter.ToUInt16(retval.Block, 0, false);
                    param.PackageResponseTimeMilliSecond = IBitConverter.ToUInt16(retval.Block, 2, false);
                    param.FlashEraseResponseTimeMilliSecond = IBitConverter.ToUInt16(retval.Block, 4, false);
                    param.InterruptVectorTableStartAddress = IBitConverter.ToUInt32(retval.Block, 6, false);
                    param.InterruptVectorTableLength = IBitConverter.ToUInt32(retval.Block, 10, false);
                    param.InterruptVectorTableOffset_bin = IBitConverter.ToUInt32(retval.Block, 14, false);
                    param.InnerFlashStartAddress = IBitConverter.ToUInt32(retval.Block, 18, false);
                    param.InnerFlashLength = IBitConverter.ToUInt32(retval.Block, 22, false);
                    param.InnerFlashOffset_bin = IBitConverter.ToUInt32(retval.Block, 26, false);
                }
                else {
                    // Same first three 16-bit values, then three 32-bit external-flash values
                    // ending at offset 18.
                    param.PackageLength = IBitConverter.ToUInt16(retval.Block, 0, false);
                    param.PackageResponseTimeMilliSecond = IBitConverter.ToUInt16(retval.Block, 2, false);
                    param.FlashEraseResponseTimeMilliSecond = IBitConverter.ToUInt16(retval.Block, 4, false);
                    param.ExtFlashStartAddress = IBitConverter.ToUInt32(retval.Block, 6, false);
                    param.ExtFlashLength = IBitConverter.ToUInt32(retval.Block, 10, false);
                    param.ExtFlashOffset_bin = IBitConverter.ToUInt32(retval.Block, 14, false);
                }
                return true;
            }

            return false;
        }

        public bool GetLoaderVersion(out string version) {
            version = string.Empty;

            CSTLoaderV2Response retval = Dispatcher.Execute(new CSTLoaderV2Command(_masterAddress, _slaveAddress, 0x02)) as CSTLoaderV2Response;
            if (retval.IsOK()) {
                // The whole reply block is decoded as ASCII, so any padding bytes the device sends
                // become part of the string.
                version = Encoding.ASCII.GetString(retval.Block, 0, retval.Block.Length);
                return true;
            }

            return false;
        }

        public bool GetFirmwareVersion(out string version) {
            version = string.Empty;

            CSTLoaderV2Response retval = Dispatcher.Execute(new CSTLoaderV2Command(_masterAddress, _slaveAddress, 0x03)) as CSTLoaderV2Response;
            if (retval.IsOK()) {
                version = Encoding.ASCII.GetString(retval.Block, 0, retval.Block.Length);
                return true;
            }

            return false;
        }

        public bool GetFirmwareChecksum(uint start, uint length, out UInt16 crc) {
            crc = 0;
            // Payload is the start address followed by the length, each converted from a uint, so
            // it is 8 bytes; the reply's first two bytes are the device-computed CRC over that
            // range.
            List<byte> informaiton = new List<byte>();
            informaiton.AddRange(IBitConverter.GetBytes(start, false));
            informaiton.AddRange(IBitConverter.GetBytes(length, false));

            CSTLoaderV2Response retval = Dispatcher.Execute(new CSTLoaderV2Command(_masterAddress, _slaveAddress, 0x04, informaiton.ToArray())) as CSTLoaderV2Response;
            if (retval.IsOK()) {
                crc = IBitConverter.ToUInt16(retval.Block, 0, false);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Only asks the device to switch; the host port keeps its speed until the caller reopens
        /// it, as LoadFirmware does after a success.
        /// </summary>
        public bool ChangeBaudRate(int baudRate) {
            CSTLoaderV2Response retval = Dispatcher.Execute(new CSTLoaderV2Command(_masterAddress, _slaveAddress, 0x05, IBitConverter.GetBytes(baudRate, false))) as CSTLoaderV2Response;
            if (retval.IsOK()) {
                return true;
            }

            return false;
        }

        public bool EraseFlash(int responseMilliSeconds) {
            // The policy carries the caller's response time; LoadStream passes
            // FlashEraseResponseTimeMilliSecond here.
            CSTLoaderV2Response retval = Dispatcher.Execute(new CSTLoaderV2Command(_masterAddress, _slaveAddress, 0x0A), new CSTLoaderV2Policy(responseMilliSeconds)) as CSTLoaderV2Response;
            if (retval.IsOK()) {
                return true;
            }

            return false;
        }

        public bool Download(uint address, byte[] data, int responseMilliSeconds) {
            List<byte> paramList = new List<byte>();
            // Each package is the 4-byte target address followed by the data, so a full package
            // carries PackageLength + 4 payload bytes.
            paramList.AddRange(IBitConverter.GetBytes(address, false));
            paramList.AddRange(data);
            
            CSTLoaderV2Response retval = Dispatcher.Execute(new CSTLoaderV2Command(_masterAddress, _slaveAddress, 0x0B, paramList.ToArray()),
                                                                                    new CSTLoaderV2Policy(responseMilliSeconds)) as CSTLoaderV2Response;
            if (retval.IsOK()) {
                return true;
            }

            return false;
        }

        public bool Complete() {
            CSTLoaderV2Response retval = Dispatcher.Execute(new CSTLoaderV2Command(_masterAddress, _slaveAddress, 0x0C)) as CSTLoaderV2Response;
            if (retval.IsOK()) {
                return true;
            }

            return false;
        }

        public bool ExitLoader() {
            CSTLoaderV2Response retval = Dispatcher.Execute(new CSTLoaderV2Command(_masterAddress, _slaveAddress, 0x0F)) as CSTLoaderV2Response;
            if (retval.IsOK()) {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns true after a complete download and false when the file does not exist. The soft
        /// path resets the device by ASCII command over the current port, while the other path
        /// power-cycles it over GPIO. Both then rebuild the client at 9600 baud, handshake, try to
        /// raise the speed, and call LoadStream.
        /// </summary>
        public bool LoadFirmware(string fileName, bool softReset) {
            if (File.Exists(fileName)) {
                if (softReset) {
                    Close();
                    Thread.Sleep(100);
                    Open();
                    if (SoftReset()) {
                        Close();
                        Thread.Sleep(100);
                        // A fresh client at the initial loader speed with the same framing as the
                        // singleton, paired with a CSTLoaderV2Dispatcher so the following calls
                        // use loader telegrams instead of ASCII.
                        Client = new SerialClient("COM3",
                                                  _loaderInitialBaudRate,
                                                  Parity.None,
                                                  8,
                                                  StopBits.Two);
                        Dispatcher = new CSTLoaderV2Dispatcher(Client);
                        Open();
                        Thread.Sleep(100);
                        if (SoftReset_HandShake()) {
                            // If the speed change is refused, the port stays at 9600 baud and the
                            // download still proceeds at that rate.
                            if (ChangeBaudRate(_loaderRunningBaudRate)) {
                                Close();
                                Thread.Sleep(100);
                                Client = new SerialClient("COM3",
                                                          _loaderRunningBaudRate,
                                                          Parity.None,
                                                          8,
                                                          StopBits.Two);
                                Dispatcher = new CSTLoaderV2Dispatcher(Client);
                                Open();
                                Log.WriteLine("Program", "BaudRate changed to 115200");
                            }
                            // LoadStream throws IWareException codes 3 to 9 on any failed step, so
                            // a failure surfaces as an exception instead of a false return.
                            if (LoadStream(fileName)) return true;
                        }
                        else throw new IWareException(2,"hand shake failed");
                    }
                    else throw new IWareException(1, "soft reset failed");
                }
                else {
                    Close();
                    Thread.Sleep(100);
                    Client = new SerialClient("COM3",
                                               _loaderInitialBaudRate,
                                               Parity.None,
                                               8,
                                               StopBits.Two);
                    Dispatcher = new CSTLoaderV2Dispatcher(Client);
                    Open();
                    Thread.Sleep(100);
                    // The handshake telegram is built once and written raw by HardReset_HandShake,
                    // bypassing the dispatcher; the CRC entity checks response headers there.
                    CSTLoaderV2Command hardResetCommand = new CSTLoaderV2Command(_masterAddress, _slaveAddress, 0x00);
                    CRCEntity crcEntity = new CRCEntity(CRCCoding.Standard);

                    // Power cycle: off, 100 ms, on, 10 ms, then the repeated handshake. PowerOn
                    // always returns true, so this branch is always taken.
                    PowerOff();
                    Thread.Sleep(100);
                    if (PowerOn()) {
                        Thread.Sleep(10);
                        if (HardReset_HandShake(hardResetCommand, crcEntity)) {
                            if (ChangeBaudRate(_loaderRunningBaudRate)) {
                                Close();
                                Thread.Sleep(100);
                                Client = new SerialClient("COM3",
                                                          _loaderRunningBaudRate,
                                                          Parity.None,
                                                          8,
                                                          StopBits.Two);
                                Dispatcher = new CSTLoaderV2Dispatcher(Client);
                                Open();
                                Log.WriteLine("Program", "BaudRate changed to 115200");
                            }
                            if (LoadStream(fileName)) return true;
                        }
                        else throw new IWareException(2,"hand shake failed");
                    }
                }
            }
            // Reached when the file does not exist; the failed reset and handshake steps above
            // throw IWareException codes 1 and 2.
            return false;
        }

        /// <summary>
        /// Always requests the type 0x00 parameter set, so only the vector table and inner flash
        /// images are written.
        /// </summary>
        private bool LoadStream(string fileName) {
            CSTLoaderParam param = null;
            if (!GetDownloadParams(0x00, out param)) throw new IWareException(3,"get parameters failed");
            FileStream inputStream = File.Open(fileName, FileMode.Open, FileAccess.Read);
            // The vector table image is the InterruptVectorTableLength bytes at
            // InterruptVectorTableOffset_bin in the file.
            byte[] ivt = new byte[param.InterruptVectorTableLength];
            inputStream.Seek(param.InterruptVectorTableOffset_bin, SeekOrigin.Begin);
            inputStream.Read(ivt, 0, ivt.Length);
            int flashLength = (int)param.InnerFlashLength;
            // A file shorter than the flash range is clamped. For example, offset 4096, length
            // 65536 and a 20000-byte file give flashLength 15904. A file shorter than the offset
            // gives a negative length, and the allocation below throws OverflowException.
            if (inputStream.Length < param.InnerFlashOffset_bin + param.InnerFlashLength) flashLength = (int)(inputStream.Length - param.InnerFlashOffset_bin);
            byte[] flash = new byte[flashLength];
            inputStream.Seek(param.InnerFlashOffset_bin, SeekOrigin.Begin);
            inputStream.Read(flash, 0, flash.Length);
            inputStream.Close();
            // Ceiling division, e.g. 1000 bytes with PackageLength 256 gives 999 / 256 + 1 = 4
            // packages, the last one 232 bytes long. An empty array still counts one package of
            // length zero, and a PackageLength of zero throws DivideByZeroException.
            int countIVT = (ivt.Length - 1) / param.PackageLength + 1;
            int countFlash = (flash.Length - 1) / param.PackageLength + 1;

            // Flash is erased once, before any package is sent.
            if (EraseFlash(param.FlashEraseResponseTimeMilliSecond)) {
                uint i = 0;
                for (; i < countIVT; i++) {
                    int start = (int)i * param.PackageLength;
                    int length = param.PackageLength;
                    if (start + param.PackageLength > ivt.Length) length = ivt.Length - start;
                    byte[] data = new byte[length];
                    Array.Copy(ivt, start, data, 0, length);
                    // The device address is the offset within the image plus the region's start
                    // address from the parameters.
                    start += (int)param.InterruptVectorTableStartAddress;
                    int j = 0;
                    // Each package gets up to three attempts; j reaching 3 means all of them
                    // failed.
                    for (; j < 3; j++) {
                        if (Download((uint)start, data, param.PackageResponseTimeMilliSecond)) {
                            // Progress over all packages, e.g. with 4 vector table and 12 flash
                            // packages, the second vector table package reports 2 / 16 * 100 =
                            // 12.5.
                            float percentage = ((float)i + 1) / (countIVT + countFlash) * 100;
                            if (OnPMLoadingProgressChanged != null) OnPMLoadingProgressChanged(percentage);
                            break;
                        }
                    }
                    if (j >= 3) throw new IWareException(5, "download ivt failed");
                }

                if (i == countIVT) {
                    i = 0;
                    for (; i < countFlash; i++) {
                        int start = (int)i * param.PackageLength;
                        int length = param.PackageLength;
                        if (start + param.PackageLength > flash.Length) length = flash.Length - start;
                        byte[] data = new byte[length];
                        Array.Copy(flash, start, data, 0, length);
                        start += (int)param.InnerFlashStartAddress;
                        int j = 0;
                        for (; j < 3; j++) {
                            if (Download((uint)start, data, param.PackageResponseTimeMilliSecond)) {
                                // Flash progress is offset by countIVT, e.g. the first flash
                                // package reports (1 + 4) / 16 * 100 = 31.25, and the last one
                                // reports 100.
                                float percentage = ((float)i + 1 + countIVT) / (countIVT + countFlash) * 100;
                                if (OnPMLoadingProgressChanged != null) OnPMLoadingProgressChanged(percentage);
                                break;
                            }
                        }
                        if (j >= 3) throw new IWareException(6, "download flash failed");
                    }

                    if (i == countFlash) {
                        UInt16 ivtCRC, flashCRC;
                        // The device computes CRCs over the ranges just written; because of the
                        // &&, the flash checksum is not requested if the vector table request
                        // fails.
                        if (GetFirmwareChecksum(param.InterruptVectorTableStartAddress, (uint)ivt.Length, out ivtCRC) &&
                            GetFirmwareChecksum(param.InnerFlashStartAddress, (uint)flash.Length, out flashCRC)) {
                            CRCEntity crcEntity = new CRCEntity(CRCCoding.Standard);
                            // Both device checksums must equal CRCs computed locally, with
                            // CRCCoding.Standard, over the exact bytes that were sent.
                            if (ivtCRC == crcEntity.Sum(ivt) && flashCRC == crcEntity.Sum(flash)) {
                                // Complete is sent before ExitLoader; if Complete fails,
                                // ExitLoader is not sent.
                                if (Complete() && ExitLoader()) return true;
                                else throw new IWareException(9, "complete failed");
                            }
                            else throw new IWareException(8, "crc failed");
                        }
                        else throw new IWareException(7, "get crc failed");
                    }
                }
            }
            else throw new IWareException(4, "erase flash failed");

            return false;
        }

        /// <summary>
        /// Loads the whole file into memory and decodes it as ASCII, so non-ASCII bytes cannot form
        /// part of a match.
        /// </summary>
        public static string GetServicePackVersion(string fileName) {
            iVersion version = new iVersion();

            byte[] data;
            using (FileStream fs = File.Open(fileName, FileMode.Open, FileAccess.Read)) {
                data = new byte[fs.Length];
                fs.Read(data, 0, data.Length);
                fs.Close();
            }

            var content = Encoding.ASCII.GetString(data, 0, data.Length);
            // Matches "DPS-EX V" followed by four two-digit groups; the dots are unescaped, so any
            // single character is accepted between the groups. The first match becomes the version
            // text, and otherwise the default iVersion is returned.
            Regex service = new Regex("DPS-EX V\\d{2}.\\d{2}.\\d{2}.\\d{2}");
            var match = service.Match(content);
            if (match.Success) version.Text = match.Value;
         
            return version.ToString();
        }
    }

    /// <summary>
    /// Plain holder for the parameters parsed by GetDownloadParams; which fields are set depends on
    /// the requested type, and the rest stay zero.
    /// </summary>
    public class CSTLoaderParam {
        private ushort _packageLength;
        public ushort PackageLength {
            get { return _packageLength; }
            set { _packageLength = value; }
        }

        private ushort _packageResponseTimeMilliSecond;
        public ushort PackageResponseTimeMilliSecond {
            get { return _packageResponseTimeMilliSecond; }
            set { _packageResponseTimeMilliSecond = value; }
        }

        private ushort _flashEraseResponseTimeMilliSecond;
        public ushort FlashEraseResponseTimeMilliSecond {
            get { return _flashEraseResponseTimeMilliSecond; }
            set { _flashEraseResponseTimeMilliSecond = value; }
        }

        private uint _interruptVectorTableStartAddress;
        public uint InterruptVectorTableStartAddress {
            get { return _interruptVectorTableStartAddress; }
            set { _interruptVectorTableStartAddress = value; }
        }

        private uint _interruptVectorTableLength;
        public uint InterruptVectorTableLength {
            get { return _interruptVectorTableLength; }
            set { _interruptVectorTableLength = value; }
        }

        private uint _interruptVectorTableOffset_bin;
        public uint InterruptVectorTableOffset_bin {
            get { return _interruptVectorTableOffset_bin; }
            set { _interruptVectorTableOffset_bin = value; }
        }

        private uint _innerFlashStartAddress;
        public uint InnerFlashStartAddress {
            get { return _innerFlashStartAddress; }
            set { _innerFlashStartAddress = value; }
        }

        private uint _innerFlashLength;
        public uint InnerFlashLength {
            get { return _innerFlashLength; }
            set { _innerFlashLength = value; }
        }

        private uint _innerFlashOffset_bin;
        public uint InnerFlashOffset_bin {
            get { return _innerFlashOffset_bin; }
            set { _innerFlashOffset_bin = value; }
        }

        private uint _extFlashStartAddress;
        public uint ExtFlashStartAddress {
            get { return _extFlashStartAddress; }
            set { _extFlashStartAddress = value; }
        }

        private uint _extFlashLength;
        public uint ExtFlashLength {
            get { return _extFlashLength; }
            set { _extFlashLength = value; }
        }

        private uint _extFlashOffset_bin;
        public uint ExtFlashOffset_bin {
            get { return _extFlashOffset_bin; }
            set { _extFlashOffset_bin = value; }
        }
    }
}
