/*
 * Checks Native's event and wait wrappers and a named MemoryMappedFile with its writer and reader.
 */
using System;
using SelreFen.OS;
using SelreFen.OS.IPC;
using Xunit;

namespace VALDENOR.Tests {
    public class NativeTests {
        [Fact]
        public void AutoResetEventWakesOneWaitThenTimesOut() {
            // The event is auto-reset, starts unset and has no name.
            IntPtr ev = Native.CreateEvent(IntPtr.Zero, false, false, null);
            Assert.NotEqual(IntPtr.Zero, ev);
            Assert.Equal(Native.WAIT_TIMEOUT, Native.WaitForSingleObject(ev, 0));
            Assert.True(Native.SetEvent(ev));
            Assert.Equal(Native.WAIT_OBJECT_0, Native.WaitForSingleObject(ev, 1000));
            // One successful wait resets the event, so the next wait times out.
            Assert.Equal(Native.WAIT_TIMEOUT, Native.WaitForSingleObject(ev, 10));
            Assert.True(Native.CloseHandle(ev));
        }

        [Fact]
        public void WriterAndReaderOfTheSameNameShareTheBytes() {
            string name = "VALDENOR_Test_Shared";
            // Two files opened under the same name see the same 16 bytes.
            using (MemoryMappedFile a = new MemoryMappedFile(name, 16))
            using (MemoryMappedFile b = new MemoryMappedFile(name, 16)) {
                // The writer at offset 4 with length 3 stores 1,2,3 in bytes 4 to 6 and drops the
                // fourth byte. The reader at offset 3 for 5 bytes therefore sees 0,1,2,3,0.
                new MemoryMappedWriter(a, 4, 3).Write(new byte[] { 1, 2, 3, 4 });
                Assert.Equal(new byte[] { 0, 1, 2, 3, 0 }, new MemoryMappedReader(b, 3, 5).Read());
            }
        }
    }
}
