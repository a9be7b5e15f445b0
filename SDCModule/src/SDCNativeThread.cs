/*
 * Starts native threads through CreateThread. The entry point is taken from coredll.dll when the
 * runtime check says so, and from kernel32.dll otherwise. That check compares the core library's
 * assembly identity with a fixed suffix. It runs once and its result is stored in a static field,
 * which CreateThread then uses to choose between the two bindings.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;


namespace SDCModule
{
    public class SDCNativeThread
    {
        const string Kernel32 = "kernel32.dll";
        const string Coredll = "coredll.dll";
        const string User32 = "user32.dll";

        /// <summary>
        /// Flag for fdwCreate that makes cbStack a reservation size.
        /// </summary>
        public const uint STACK_SIZE_PARAM_IS_A_RESERVATION = 0x00010000;

        /// <summary>
        /// Flag for fdwCreate that creates the thread in a suspended state.
        /// </summary>
        public const uint CREATE_SUSPENDED = 0x00000004;

        // this is the create thread for Windows CE as it has no CreateThread in kernel32.dll
        [DllImport(Coredll, SetLastError = true, EntryPoint = "CreateThread")]
        public static extern IntPtr CreateThreadCE(
           IntPtr lpsa,
           uint cbStack,
           [MarshalAs(UnmanagedType.FunctionPtr)]
           ThreadProc lpStartAddr,
           IntPtr lpvThreadParam,
           uint fdwCreate,
           out uint lpIDThread);

        // this is the create thread for Windows after CE so it can be done from the proper DLL
        [DllImport(Kernel32, SetLastError = true, EntryPoint = "CreateThread")]
        public static extern IntPtr CreateThreadWin(
           IntPtr lpsa,
           uint cbStack,
           [MarshalAs(UnmanagedType.FunctionPtr)]
           ThreadProc lpStartAddr,
           IntPtr lpvThreadParam,
           uint fdwCreate,
           out uint lpIDThread);


         /// <summary>
         /// Set once during static initialization, so the choice between the two bindings stays
         /// fixed for the process.
         /// </summary>
         public static readonly bool UsingWinCE = SDCNativeThread.IsRunTime;
 
         public static bool IsRunTime
         {
             get
             {
                 Assembly coreAssembly = typeof(Int32).Assembly;
                 // Assembly FullName ends with the public key token, so this compares that
                 // uppercased tail against the fixed hex value.
                 if (coreAssembly != null && coreAssembly.FullName.ToUpper().EndsWith("969DB8053D3322AC"))
                 {
                     return true;
                 }
                 return false;
             }
         }

        /// <summary>
        /// Passes every argument unchanged to whichever binding UsingWinCE selects and returns the
        /// native thread handle.
        /// </summary>
        public static IntPtr CreateThread(IntPtr lpsa, uint cbStack, ThreadProc lpStartAddr,
           IntPtr lpvThreadParam, uint fdwCreate, out uint lpIDThread)
        {
            if (UsingWinCE == true)
            {
                return CreateThreadCE(lpsa, cbStack, lpStartAddr, lpvThreadParam, fdwCreate, out lpIDThread);
            }
            else
            {
                return CreateThreadWin(lpsa, cbStack, lpStartAddr, lpvThreadParam, fdwCreate, out lpIDThread);
            }
        }
    }
}
