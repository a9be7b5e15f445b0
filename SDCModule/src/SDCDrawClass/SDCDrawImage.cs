/*
 * Draws an image item. FillSelf resolves the symbol and caches the image index in DDItemIndex.
 * RetrieveImage uses that index, the current device and the language to load a frame into
 * ImageInfo. Update compares the live index with the cache and reloads when it changes. An image
 * may link either to a string or to another item. Linked items are wrapped once in ImageLink as a
 * window, dialog, edit-display or method draw object, which is released by DisposeImageLink or
 * Dispose.
 */
using System;
using SDCModule.SDCDataExchange;

namespace SDCModule.SDCDrawClass
{
    public class SDCDrawImage : SDCDrawBase
    {
        /// <summary>
        /// Set lazily by GetImageLinkItem and kept until DisposeImageLink or Dispose clears it.
        /// </summary>
        public SDCDrawBase ImageLink;

        public SDCImage ImageInfo
        {
            get;
            protected set;
        }

        public SDCDrawImage(SDCDrawBase parentDrawBase)
            : base(menuItemDrawingStyles.mds_image, parentDrawBase)
        {
            ImageLink = null;
            ImageInfo = null;
        }

        public override int FillSelf(uint selfSymbolID, menuHist parentHistory, IntPtr updateMenuTreePtr)
        {
            // A zero argument means "reuse the stored SymbolID". If both are zero, it returns 0
            // without touching DDItemIndex.
            if (selfSymbolID == 0)
            {
                if (SymbolID == 0)
                    return 0;
                else
                    selfSymbolID = SymbolID;
            }
            SymbolID = selfSymbolID;
            // Resetting to -1 first means a missing native item leaves the index invalid, so the
            // method returns 0. For example, a native index of 2 returns 1, and no item returns 0.
            DDItemIndex = -1;
            IntPtr itemPtr = GetItem();
            if (itemPtr != IntPtr.Zero)
                DDItemIndex = SDChCimageItemInterface.SDChCimageItemGetImageIndex(itemPtr);

            if (DDItemIndex >= 0)
                return 1;
            else
                return 0;
        }

        public RETURNCODE RetrieveImage()
        {
            RETURNCODE ret = RETURNCODE.FAILURE;
            IntPtr imageFramePtr = IntPtr.Zero;
            // An invalid cached index triggers a fill first, using a fresh history built from
            // mds_do_not_use. If the index is still negative, the result stays FAILURE.
            if (DDItemIndex < 0)
                FillSelf(SymbolID, new menuHist(menuItemDrawingStyles.mds_do_not_use), IntPtr.Zero);

            // Any non-negative index loads a frame, matching what FillSelf counts as valid.
            if (DDItemIndex >= 0)
            {
                SDCDLL currentSDCDLL = SDCModule.SDCInstance.CurrentSDCDLL;
                ret = SDChCimageItemInterface.SDCGethCframe(SDCModule.SDCInstance.CurrentSDCDLL.CurrentDevice, DDItemIndex,
                                                            SDCModule.SDCInstance.SDCLanguage, out imageFramePtr);
                // ImageInfo is replaced only on success with a non-null frame. Otherwise the
                // previously loaded image is kept.
                if (ret == RETURNCODE.SUCCESS && imageFramePtr != IntPtr.Zero)
                    ImageInfo = new SDCImage(imageFramePtr);
            }
            return ret;
        }

        public override void FillSize()
        {
        }

        public override void StaleDynamics()
        {
        }

        /// <summary>
        /// True when the native link-item query returns SUCCESS. The returned linked pointer itself
        /// is not inspected.
        /// </summary>
        public bool IsImageLinkToItem()
        {
            bool retValue = false;
            IntPtr imagePtr = GetItem();
            IntPtr linkedItem = IntPtr.Zero;
            if (imagePtr != IntPtr.Zero)
                retValue = SDChCimageItemInterface.SDChCimageItemGetLinkItem(imagePtr, ref linkedItem) == RETURNCODE.SUCCESS;

            return retValue;

        }

        public bool IsImageLinkToString()
        {
            bool retValue = false;
            IntPtr imagePtr = GetItem();
            if (imagePtr != IntPtr.Zero)
                retValue = SDChCimageItemInterface.SDChCimageItemIsLinkString(imagePtr);

            return retValue;
        }
        
        /// <summary>
        /// Reads the index straight from the native item on every call without updating
        /// DDItemIndex. It gives -1 when there is no item.
        /// </summary>
        public int GetImageIndexRealTime()
        {
            IntPtr imagePtr = GetItem();
            int ddItemIndex = -1;
            if (imagePtr != IntPtr.Zero)
            {
                ddItemIndex = SDChCimageItemInterface.SDChCimageItemGetImageIndex(imagePtr);
            }
            return ddItemIndex;
        }

        /// <summary>
        /// Returns null for string links and for link types other than menu, edit-display and
        /// method. If the link query fails, the currently cached ImageLink, which may be null, is
        /// returned.
        /// </summary>
        public SDCDrawBase GetImageLinkItem()
        {
            IntPtr imageBasePtr = GetItem();
            IntPtr linkItemPtr = IntPtr.Zero;
            itemType linkedItemType;
            menuItemDrawingStyles drawAs;
            if (SDChCimageItemInterface.SDChCimageItemIsLinkString(imageBasePtr) == true)
                return null;
           
            if (SDChCimageItemInterface.SDChCimageItemGetLinkItem(imageBasePtr, ref linkItemPtr) == RETURNCODE.SUCCESS &&
                linkItemPtr != IntPtr.Zero)
            {
                linkedItemType = SDChCitemBaseInterface.SDChCitemBaseGetType(linkItemPtr);
                switch (linkedItemType)
                {
                    case itemType.iT_Menu:
                        // A menu drawn in window style becomes mds_window. Every other menu style
                        // is drawn as a dialog.
                        if (SDChCmenuInterface.SDChCmenuGetStyle(linkItemPtr) == menuStyleType.menuStyleWindow)
                            drawAs = menuItemDrawingStyles.mds_window;
                        else
                            drawAs = menuItemDrawingStyles.mds_dialog;
                        break;
                    case itemType.iT_EditDisplay:
                        drawAs = menuItemDrawingStyles.mds_edDisp;
                        break;
                    case itemType.iT_Method:
                        drawAs = menuItemDrawingStyles.mds_method;
                        break;
                    default:
                        return null;
                }

                // The link object is built and filled only once. Later calls return the cached
                // object without querying its symbol again.
                if (ImageLink == null)
                {
                    ImageLink = NewDraw(drawAs);
                    if (drawAs == menuItemDrawingStyles.mds_do_not_use)
                        ImageLink.IsAButton = true;
                    
                    ImageLink.FillSelf(SDChCitemBaseInterface.SDChCitemBaseGetID(linkItemPtr), new menuHist(menuItemDrawingStyles.mds_do_not_use),
                                       IntPtr.Zero);
                }
            }

            return ImageLink;
        }
        
        public string GetImageLinkString()
        {
            string linkString = string.Empty;
            IntPtr imageBasePtr = GetItem();
            if (SDChCimageItemInterface.SDChCimageItemIsLinkString(imageBasePtr) == true)
                linkString = SDChCimageItemInterface.GetLinkString(imageBasePtr);
            return linkString;
        }

        public void DisposeImageLink()
        {
            // A link whose DisplayType is mds_do_not_use is neither disposed nor cleared here.
            // Dispose releases it in every case.
            if (ImageLink != null && ImageLink.DisplayType != menuItemDrawingStyles.mds_do_not_use)
            {
                ImageLink.Dispose();
                ImageLink = null;
            }
        }

        public override bool Update(UpdateType updateType, int symbolID)
        {
            IntPtr imagePtr = IntPtr.Zero;
            int ddItemIndex = -1;
            bool retValue = false;
            // A symbolID of -1 matches any image. For example, with SymbolID 42, an update for 7
            // returns false, while updates for 42 or -1 proceed.
            if (symbolID != SymbolID && symbolID != -1)
                return false;
            
            imagePtr = GetItem();
            if (imagePtr != IntPtr.Zero)
                ddItemIndex = SDChCimageItemInterface.SDChCimageItemGetImageIndex(imagePtr);

            // Reloads only for a valid, changed index. With 3 cached and 5 live, DDItemIndex
            // becomes 5 and frame 5 is loaded. A live value of -1 keeps index 3 and the old image.
            if (ddItemIndex >= 0 && ddItemIndex != DDItemIndex)
            {
                DDItemIndex = ddItemIndex;
                RetrieveImage();
            }

            retValue = TriggerUpdate(updateType, symbolID);
            return retValue;
        }

        protected override void Dispose(bool disposing)
        {
            if (IsDisposed)
                return;
            if (disposing)
            {
                if (ImageLink != null)
                {
                    ImageLink.Dispose();
                    ImageLink = null;
                }
            }
            base.Dispose(disposing);
        }
    }
}
