/*
 * Reads a native frame's language code, size and image bytes once, in the constructor, and exposes
 * them through properties that only this class or a subclass can set.
 */
using System;
using SDCModule.SDCDataExchange;

namespace SDCModule.SDCDrawClass
{
    public class SDCImage
    {
        #region variable
        public string LanguageCode
        {
            get;
            protected set;
        }

        public uint ImageSize
        {
            get;
            protected set;
        }

        public byte[] ImageData
        {
            get;
            protected set;
        }

        /// <summary>
        /// Stored before the zero check, so it is kept even when it is IntPtr.Zero.
        /// </summary>
        public IntPtr hCframePtr
        {
            get;
            protected set;
        }
        #endregion

        /// <summary>
        /// With a zero handle no native call is made, so LanguageCode stays null and ImageSize
        /// stays 0.
        /// </summary>
        public SDCImage(IntPtr hcframePtr)
        {
            this.hCframePtr = hcframePtr;

            if (hcframePtr != IntPtr.Zero)
            {
                this.LanguageCode = SDChCimageItemInterface.GethCframeLangueCode(this.hCframePtr);
                this.ImageSize = SDChCimageItemInterface.SDChCframeGetSize(this.hCframePtr);
                // ImageData comes from its own native call, not from ImageSize, and stays null for
                // a zero handle.
                this.ImageData = SDChCimageItemInterface.GetImageData(this.hCframePtr);
            }
        }
    }
}
