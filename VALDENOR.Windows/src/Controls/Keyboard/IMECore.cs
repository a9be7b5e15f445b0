/*
 * Wraps the exported functions of a native input-method library, loaded from a fixed FlashDisk
 * path, as public static methods. A handle from ImeCreateContext is passed to every per-context
 * call, and each such wrapper skips the native call when the handle is IntPtr.Zero, returning a
 * neutral value instead: 0, IntPtr.Zero, false, or -1 for ImeSaveResources. Only
 * ImeSetWordLibraryRootDirectory and ImeCreateContext catch exceptions from the native layer; the
 * other wrappers let them propagate.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using VALDENOR.Windows.Helper;

namespace VALDENOR.Windows.Controls.Keyboard
{
    public static class IMECore
    {
        //构建PGC文件的时候，ime.dll 放置在pgc/system/ime文件夹中
        private const string IMEDll = @"FlashDisk\VALDENOR\system\IME\ImeCore.dll";

        // ime core exported functions
        [DllImport(IMEDll, EntryPoint = "ImeSetWordLibraryRootDirectory")]
        static extern void _ImeSetWordLibraryRootDirectory(string rootDirectory);


        [DllImport(IMEDll, EntryPoint = "ImeCreateContext")]
        static extern IntPtr _ImeCreateContext();
        [DllImport(IMEDll, EntryPoint = "ImeResetContext")]
        static extern void _ImeResetContext(IntPtr imeContext);

        [DllImport(IMEDll, EntryPoint = "ImeProcessKeyEx")]
        static extern void _ImeProcessKeyEx(IntPtr imeContext, int key_flag, int virtual_key, char ch);

        [DllImport(IMEDll, EntryPoint = "ImeGetInputStringLength")]
        static extern int _ImeGetInputStringLength(IntPtr imeContext);

        /// <summary>
        /// The string getters return a raw pointer, so CharSet does not marshal the return value
        /// here and callers have to convert it to a string themselves.
        /// </summary>
        [DllImport(IMEDll, EntryPoint = "ImeGetInputString", CharSet = CharSet.Unicode)]
        static extern IntPtr _ImeGetInputString(IntPtr imeContext);

        [DllImport(IMEDll, EntryPoint = "ImeGetCandidateCount")]
        static extern int _ImeGetCandidateCount(IntPtr imeContext);

        [DllImport(IMEDll, EntryPoint = "ImeGetCandidateString")]
        static extern int _ImeGetCandidateString(IntPtr imeContext, int index, char[] buffer, int length);

        [DllImport(IMEDll, EntryPoint = "ImeSelectCandidate")]
        static extern bool _ImeSelectCandidate(IntPtr imeContext, int index, int candidatePageCount);

        [DllImport(IMEDll, EntryPoint = "ImeGetComposeString", CharSet = CharSet.Unicode)]
        static extern IntPtr _ImeGetComposeString(IntPtr imeContext);

        [DllImport(IMEDll, EntryPoint = "ImeGetResultString", CharSet = CharSet.Unicode)]
        static extern IntPtr _ImeGetResultString(IntPtr imeContext);

        [DllImport(IMEDll, EntryPoint = "ImeLoadResources", CharSet = CharSet.Unicode)]
        static extern void _ImeLoadResources(bool bForceLoad);
        [DllImport(IMEDll, EntryPoint = "ImeFreeResources", CharSet = CharSet.Unicode)]
        static extern void _ImeFreeResources();
        [DllImport(IMEDll, EntryPoint = "ImeSaveResources", CharSet = CharSet.Unicode)]
        static extern int _ImeSaveResources(IntPtr imeContext);

        public static void ImeSetWordLibraryRootDirectory(string rootDirectory)
        {
            // Any failure, such as the library failing to load, is swallowed, so the caller gets
            // no sign whether the directory was set.
            try { _ImeSetWordLibraryRootDirectory(rootDirectory); }
            catch { }
        }

        public static IntPtr ImeCreateContext()
        {
            try
            {
                // IntPtr.Zero on failure; since every per-context wrapper treats a zero handle as
                // a no-op, later calls then return defaults instead of throwing.
                return _ImeCreateContext();
            }
            catch { return IntPtr.Zero; }
        }

        public static void ImeResetContext(IntPtr imeContext)
        {
            if (imeContext != IntPtr.Zero)
                _ImeResetContext(imeContext);
        }

        public static void ImeProcessKeyEx(IntPtr imeContext, int key_flag, int virtual_key, char ch)
        {
            if (imeContext != IntPtr.Zero)
                _ImeProcessKeyEx(imeContext, key_flag, virtual_key, ch);
        }

        public static int ImeGetInputStringLength(IntPtr imeContext)
        {
            // A zero context reads as length 0.
            int res = 0;
            if (imeContext != IntPtr.Zero)
                res = _ImeGetInputStringLength(imeContext);
            return res;
        }

        public static IntPtr ImeGetInputString(IntPtr imeContext)
        {
            IntPtr res = IntPtr.Zero;
            if (imeContext != IntPtr.Zero)
                res = _ImeGetInputString(imeContext);
            return res;
        }

        public static int ImeGetCandidateCount(IntPtr imeContext)
        {
            int res = 0;
            if (imeContext != IntPtr.Zero) res = _ImeGetCandidateCount(imeContext);
            return res;
        }

        public static int ImeGetCandidateString(IntPtr imeContext, int index, char[] buffer, int length)
        {
            int res = 0;
            // The caller's buffer and length go straight through; with a zero context the buffer
            // is left untouched and 0 is returned.
            if (imeContext != IntPtr.Zero) res = _ImeGetCandidateString(imeContext, index, buffer, length);
            return res;
        }

        public static bool ImeSelectCandidate(IntPtr imeContext, int index, int candidatePageCount)
        {
            bool res = false;
            // index and candidatePageCount are passed through unchecked; false also comes back for
            // a zero context.
            if (imeContext != IntPtr.Zero) res = _ImeSelectCandidate(imeContext, index, candidatePageCount);
            return res;
        }

        public static IntPtr ImeGetComposeString(IntPtr imeContext)
        {
            IntPtr res = IntPtr.Zero;
            if (imeContext != IntPtr.Zero) res = _ImeGetComposeString(imeContext);
            return res;
        }

        public static IntPtr ImeGetResultString(IntPtr imeContext)
        {
            IntPtr res = IntPtr.Zero;
            if (imeContext != IntPtr.Zero) res = _ImeGetResultString(imeContext);
            return res;
        }

        public static void ImeLoadResources()
        {
            // Always passes false as bForceLoad; this wrapper offers no way to pass true.
            _ImeLoadResources(false);
        }

        public static void ImeFreeResources()
        {
            // Takes no context and has no try block, so, as with ImeLoadResources, a library that
            // can't be loaded throws here.
            _ImeFreeResources();
        }

        public static int ImeSaveResources(IntPtr imeContext)
        {
            // -1 without calling native code when the context is zero; otherwise the native result
            // is returned as is.
            int res = -1;
            if (imeContext != IntPtr.Zero) res = _ImeSaveResources(imeContext);
            return res;
        }

    }
}
