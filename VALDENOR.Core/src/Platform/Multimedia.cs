/*
 * Reads and sets the wave-output volume through Native.WaveOut calls and mirrors it in the
 * registry value HKCU\ControlPanel\Volume\Volume. SetAudioRegister persists that value through
 * PlatformHelper.SaveRegistry. Raw levels are 16-bit values, and the percent methods map 0 to 100
 * linearly onto the range from WAV_VOLUME_MIN to VALDENORConfiguration.VolumeMax. InitializeVolume
 * only pulls the current level down to VolumeMax.
 */
using System;
using SelreFen.OS;
using VALDENOR.Core.Platform.TdxAllLibraries;
using Microsoft.Win32;
using VALDENOR.Core.Settings;

namespace VALDENOR.Core.Platform
{
    public static class Multimedia
    {
        public const UInt32 WAV_VOLUME_MIN = 0x6666;

        public static void InitializeVolume()
        {
            // A level above VolumeMax is lowered, but a level below WAV_VOLUME_MIN is left as it
            // is.
            ushort VolumeValue = GetWaveOutVolume();
           

            if (VolumeValue > VALDENORConfiguration.VolumeMax)
            {
                VolumeValue = VALDENORConfiguration.VolumeMax;
                SetWaveOutVolume(VolumeValue);
                // The registry copy is written here whether or not SetWaveOutVolume succeeded.
                RefreshAudioRegister(VolumeValue);
            }
        }

        /// <summary>
        /// 從Regestry取得WaveOut音量
        /// </summary>
        /// <returns>音量值</returns>
        private static ushort GetWaveOutVolume()
        {
            UInt32 vol = 0;
            int ret = Native.WaveOutGetVolume(IntPtr.Zero, out vol);

            // Keeps only the low 16 bits of the packed value and ignores the high word.
            return (ushort)(vol & 0xFFFF);
        }

        /// <summary>
        /// 設置WaveOut音量存入Regestry
        /// </summary>
        /// <param name="volume">音量值</param>
        /// <returns></returns>
        private static bool SetWaveOutVolume(ushort volume)
        {
            // The high word is forced to 0xFFFF and the low word carries the level. A zero return
            // counts as success, and only then is the registry updated.
            if (Native.WaveOutSetVolume(IntPtr.Zero, volume | 0xFFFF0000) == 0)
            {
                RefreshAudioRegister(volume);
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// 取得WaveOut系統音量百分比
        /// </summary>
        /// <returns>音量百分比</returns>
        public static UInt32 GetWaveOutVolumePercent()
        {
            ushort vol = GetWaveOutVolume();
            // For example, with VolumeMax 0xFFFF, a raw level of 0xB332 gives 50. A level below
            // the minimum is reported as 0, and the result is capped at 100.
            if (vol < WAV_VOLUME_MIN)
                return 0;
            UInt32 temp = (UInt32)Math.Round(((vol - WAV_VOLUME_MIN) * 100) / ((double)(VALDENORConfiguration.VolumeMax - WAV_VOLUME_MIN)), 0);
            return temp > 100 ? 100 : temp;
        }

        /// <summary>
        /// 設置WaveOut音量 (設定值同時存入Registry)
        /// </summary>
        /// <param name="percentValue">音量百分比 0~100</param>
        /// <returns></returns>
        public static bool SetWaveOutVolumePercent(float percentValue)
        {
            // Inverse of GetWaveOutVolumePercent: 0 gives WAV_VOLUME_MIN and 100 gives VolumeMax.
            // With VolumeMax 0xFFFF, 50 gives 0x6666 + 19660.5, which the cast truncates to 45874
            // (0xB332).
            ushort vol = (ushort)((percentValue * (VALDENORConfiguration.VolumeMax - WAV_VOLUME_MIN)) / 100 + WAV_VOLUME_MIN);
            return SetWaveOutVolume(vol);
        }

        /// <summary>
        /// 設置WaveOut音量 (僅設定本次值，不會存入Registry)
        /// </summary>
        /// <param name="percentValue">音量百分比 0~100</param>
        /// <returns></returns>
        public static bool SetWaveOutVolumePercentWithoutSaveRegistry(float percentValue)
        {
            ushort vol = (ushort)((percentValue * (VALDENORConfiguration.VolumeMax - WAV_VOLUME_MIN)) / 100 + WAV_VOLUME_MIN);
            // Same mapping and packing as SetWaveOutVolume, but the registry is not touched.
            if (Native.WaveOutSetVolume(IntPtr.Zero, vol | 0xFFFF0000) == 0)
            {
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// 更新AudioRegister音量值存檔 (百分比)
        /// </summary>
        /// <param name="percentValue">音量百分比 0~100</param>
        public static void RefreshAudioRegister(float percentValue)
        {
            ushort vol = (ushort)((percentValue * (VALDENORConfiguration.VolumeMax - WAV_VOLUME_MIN)) / 100 + WAV_VOLUME_MIN);
            // vol is a ushort, so this calls the ushort overload below. Overload choice follows
            // the argument's static type: a ushort argument is taken as a raw level and a float as
            // a percent.
            RefreshAudioRegister(vol);
        }

        /// <summary>
        /// 更新AudioRegister音量值存檔 (指定音量值)
        /// </summary>
        /// <param name="volume">音量值</param>
        public static void RefreshAudioRegister(ushort volume)
        {
            SetAudioRegister(volume | 0xFFFF0000);
        }

        public static void SetAudioRegister(uint vol)
        {
            // The key is opened writable. If it is missing, nothing is written, but SaveRegistry
            // still runs.
            RegistryKey AudioKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"ControlPanel\Volume", true);
            if (AudioKey != null)
            {
                // Stored as an int, so a value with the high bit set, such as any level packed
                // with 0xFFFF0000, is saved as a negative number.
                AudioKey.SetValue("Volume", (int)vol);
                AudioKey.Close();
            }
            PlatformHelper.SaveRegistry();
        }

        public static uint GetAudioRegister()
        {
            uint value = UInt32.MaxValue;
            RegistryKey AudioKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"ControlPanel\Volume", true);
            if (AudioKey != null)
            {
                Object objVol = AudioKey.GetValue("Volume");
                AudioKey.Close();
                // The unbox expects the value to exist and to be stored as an int, as
                // SetAudioRegister writes it. UInt32.MaxValue is returned only when the key is
                // missing.
                int intVol = (int)objVol;
                value = (uint)intVol;
            }

            return value;
        }
    }
}
