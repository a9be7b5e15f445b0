/*
 * Pushes a state byte array into a 9-byte named shared memory region. The region is opened once,
 * when the class is first used, for other processes to read.
 */
using SelreFen.OS.IPC;

namespace Tools.ScreenCheck
{
    public class MappedMemoryWriter
    {
        static string ScreenAudioCheckMemoryMappedFileName = @"APC_Screen_Audio_Check_Memory";
        static MemoryMappedFile memFile = new MemoryMappedFile(ScreenAudioCheckMemoryMappedFileName, 9);
        static MemoryMappedWriter stateValueWriter = new MemoryMappedWriter(memFile, 0, 9);

        public static void Write(byte[] state)
        {
            stateValueWriter.Write(state);
        }
    }
}
