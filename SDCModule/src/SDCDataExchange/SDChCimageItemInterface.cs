/*
 * Reads image frames for a device through native SDCDll calls. It can look up a frame by image
 * index and language, list the frame pointers of an image, and copy a frame's language code, a
 * frame's raw bytes and an item's link text into managed values. Frame and item handles come from
 * the native side and are passed back to it; the temporary pointer array and the link text buffer
 * are freed here.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace SDCModule.SDCDataExchange
{
    class SDChCimageItemInterface
    {
        #region Import dll functions


        [DllImport("SDCDll.dll")]
        public static extern RETURNCODE SDCGethCframeList(IntPtr currentDevice, int imageIndex
                                                                        , out IntPtr hCFramePtrArray, out int hCFramePtrArraySize);

        [DllImport("SDCDll.dll")]
        public static extern RETURNCODE SDCGethCframe(IntPtr currentDevice, int hCimageIndex, [MarshalAs(UnmanagedType.LPWStr)] string languageCode
                                                                                        , out IntPtr targethCframePtr);

        [DllImport("SDCDll.dll")]
        public static extern int SDCGethCimageListCount(IntPtr currentDevice);

        [DllImport("SDCDll.dll")]
        public static extern RETURNCODE SDChCimageItemGetLinkItem(IntPtr hCImageItemPtr, ref IntPtr imageLinkItem);

        [DllImport("SDCDll.dll")]
        protected static extern RETURNCODE
            SDChCimageItemGetLinkString(IntPtr hCimageItemPtr, out IntPtr linkString);

        [DllImport("SDCDll.dll")]
        public static extern int SDChCimageItemGetImageIndex(IntPtr hCimageItemPtr);

        [DllImport("SDCDll.dll")]
        public static extern bool SDChCimageItemIsLinkString(IntPtr hCimageItemPtr);

        [DllImport("SDCDll.dll")]

        protected static extern IntPtr SDChCframeGetLanguageCode(IntPtr hCframePtr, out String holdCstringPtr);

        [DllImport("SDCDll.dll")]
        public static extern uint SDChCframeGetSize(IntPtr hCframePtr);

        [DllImport("SDCDll.dll")]
        public static extern IntPtr SDChCframeGetData(IntPtr hCframePtr);
        #endregion

        /// <summary>
        /// Returns FAILURE and a zero frame for a zero device or a negative index. Any language
        /// code other than the five pipe-wrapped codes, null included, is replaced by "|en|", so
        /// "|pt|" requests the "|en|" frame.
        /// </summary>
        public static RETURNCODE GethCframe(IntPtr currentDevice, int hCimageIndex, string languageCode, out IntPtr targethCframePtr)
        {
            targethCframePtr = IntPtr.Zero;
            if (currentDevice == IntPtr.Zero || hCimageIndex < 0)
            {
                return RETURNCODE.FAILURE;
            }
            if (languageCode != "|en|"
                && languageCode != "|es|"
                && languageCode != "|fr|"
                && languageCode != "|de|"
                && languageCode != "|it|")
            {
                languageCode = "|en|";
            }

            return SDCGethCframe(currentDevice, hCimageIndex, languageCode, out targethCframePtr);
        }

        /// <summary>
        /// A zero device or a negative index gives FAILURE, and a successful call with no frames
        /// gives SUCCESS with a null list. Past that check, the temporary native array is freed on
        /// every path, after its pointers have been copied.
        /// </summary>
        public static RETURNCODE GethCframeList(IntPtr currentDevice, int hCimageIndex, out List<IntPtr> imageList)
        {
            imageList = null;
            if (currentDevice == IntPtr.Zero || hCimageIndex < 0)
            {
                return RETURNCODE.FAILURE;
            }

            RETURNCODE returnCode = RETURNCODE.SUCCESS;
            IntPtr holdTempArrayPtr = IntPtr.Zero;
            int arraySize = 0;

            returnCode = SDCGethCframeList(currentDevice, hCimageIndex, out holdTempArrayPtr, out arraySize);
            if (returnCode == RETURNCODE.SUCCESS && arraySize > 0)
            {
                returnCode = SDCGeneralInterface.CopyPtrArrayToPtrList(out imageList, holdTempArrayPtr, arraySize);
            }

            SDCGeneralInterface.SDCDeleteTempPtrArray(holdTempArrayPtr);

            return returnCode;
        }

        /// <summary>
        /// Returns the language code read from the pointer the native call returns, or an empty
        /// string for a zero handle or a zero result.
        /// </summary>
        public static string GethCframeLangueCode(IntPtr hCframePtr)
        {
            if (hCframePtr == IntPtr.Zero)
                return string.Empty;

            string langueCode = string.Empty;
            string tempStr;

            IntPtr stringPtr = SDChCframeGetLanguageCode(hCframePtr, out tempStr);
            if (stringPtr != IntPtr.Zero)
                langueCode = Marshal.PtrToStringUni(stringPtr);

            return langueCode;
        }

        /// <summary>
        /// Copies the frame's native bytes into a new managed array of the frame's size. It returns
        /// null for a zero handle, a zero data pointer or a size of 0.
        /// </summary>
        public static byte[] GetImageData(IntPtr hCframePtr)
        {
            byte[] imageData = null;
            IntPtr dataPtr = IntPtr.Zero;
            uint size = 0;

            if (hCframePtr != IntPtr.Zero)
            {
                dataPtr = SDChCframeGetData(hCframePtr);
                size = SDChCframeGetSize(hCframePtr);
                if (dataPtr != IntPtr.Zero && size > 0)
                {
                    imageData = new byte[size];
                    // Marshal.Copy takes an int count, so the unsigned size is cast to int here.
                    Marshal.Copy(dataPtr, imageData, 0, (int)size);
                }
            }

            return imageData;
        }

        /// <summary>
        /// Reads an item's link text with SDChCimageItemGetLinkString and returns an empty string
        /// on failure or a zero text pointer. For a non-zero handle, the buffer is passed to
        /// SDCDeleteWchartArray after the copy, on success and failure alike.
        /// </summary>
        public static string GetLinkString(IntPtr hCframePtr)
        {
            string linkString = string.Empty;
            IntPtr tempCharWStringPtr = IntPtr.Zero;

            if (hCframePtr != IntPtr.Zero)
            {
                if (SDChCimageItemGetLinkString(hCframePtr, out tempCharWStringPtr) == RETURNCODE.SUCCESS
                                                        && tempCharWStringPtr != IntPtr.Zero)
                {
                    linkString = Marshal.PtrToStringUni(tempCharWStringPtr);
                }
                else
                {
                    linkString = string.Empty;
                }

                SDCGeneralInterface.SDCDeleteWchartArray(tempCharWStringPtr);
            }
            return linkString;
        }
    }
}
