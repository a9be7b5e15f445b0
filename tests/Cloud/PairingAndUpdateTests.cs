/*
 * Checks three cloud-side paths. A pairing QR code must still decode with a logo in its middle. A
 * protobuf RPC reply must deserialize to its request id and result, in order. The remote updater
 * must accept or refuse a downloaded package by comparing it with the offered MD5 hash.
 */
using System;
using System.Drawing;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using VALDENOR.CloudClient;
using VALDENOR.CloudClient.LinkToServer;
using VALDENOR.CloudClient.MqttR.Serialization;
using VALDENOR.Core;
using VALDENOR.Core.Settings;
using VALDENOR.RemoteUpdater;
using Xunit;

namespace VALDENOR.Tests
{
    public class PairingAndUpdateTests
    {
        [Fact]
        public void PairingQrCodeWithLogoDecodesBackToTheDeviceLink()
        {
            // Built as the cloud link page builds it: the device's serial number, the logo in the middle.
            string contents = "/p?Id=" + VALDENORHost.SerialNumber;
            // The code is drawn on a near-white background with a blank 64 × 64 logo, and ZXing
            // must still read back the whole link.
            using (Bitmap logo = new Bitmap(64, 64))
            using (Bitmap code = ClientWrapper.GenerateQRcode(contents, Color.FromArgb(250, 250, 250), Color.Black, true, logo))
            {
                var result = new ZXing.BarcodeReader().Decode(code);
                Assert.NotNull(result);
                Assert.Equal(contents, result.Text);
            }
        }

        [Fact]
        public void RpcReplyDecodesToItsRequestIdAndResult()
        {
            // The reply a request waits for: [request id, result], written element by element.
            var serializer = new ProtobufSerializer();
            byte[] reply = serializer.Serialize("Zk3-req", new MQResponse<bool>(true));
            // Deserialize takes the element types in the order they were written.
            object[] values = serializer.Deserialize(reply, new Type[] { typeof(string), typeof(MQResponse<bool>) });
            Assert.Equal("Zk3-req", values[0]);
            Assert.Equal(ResponseCode._200, ((MQResponse<bool>)values[1]).ResponseCode);
            Assert.True(((MQResponse<bool>)values[1]).ResponseData);
        }

        [Fact]
        public void OfferedPackageIsTakenWhenItsHashMatchesAndRefusedWhenDamaged()
        {
            // Removing the update folder first means the first check finds no package.
            if (Directory.Exists(FilePath.RemoteUpdate)) Directory.Delete(FilePath.RemoteUpdate, true);
            Updater updater = Updater.Entity;
            string packPath = updater.DownloadFileFolderPath + "\\VALDENOR.VALDENORUpdate";
            byte[] package = Encoding.UTF8.GetBytes("VALDENOR update package");
            string hash;
            using (MD5 md5 = MD5.Create())
                hash = BitConverter.ToString(md5.ComputeHash(package)).Replace("-", "").ToLower();
            var offer = new UpdateInfo { VersionCode = "99.0.0", HashCode = hash, Size = package.Length };

            // With no file yet the offer waits to start; once the file's bytes match the hash it
            // is Downloaded at 100 percent.
            Assert.Equal(RemoteDownloadState.WaitingToStart, updater.CheckVersion(offer));
            File.WriteAllBytes(packPath, package);
            Assert.Equal(RemoteDownloadState.Downloaded, updater.CheckVersion(offer));
            Assert.Equal(100f, updater.DownloadedPercent);

            package[0] ^= 0xFF;
            // Flipping the first byte changes the hash, so the same offer no longer counts as
            // Downloaded.
            File.WriteAllBytes(packPath, package);
            Assert.NotEqual(RemoteDownloadState.Downloaded, updater.CheckVersion(offer));
        }
    }
}
