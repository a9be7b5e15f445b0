/*
 * A tab layout whose children are pages. AddPage turns a native menu-tree node into a page in a
 * fixed order: create the object, copy the location, read the history, fill the relative
 * reference, copy the bool attributes, fill the page, then add it. A page with no children is
 * dropped. FillSize makes the tab as large as its largest page plus one row. Rebuild regenerates
 * pages marked as rebuilding and raises SDCTabRebuildEvent for each of them.
 */
using System;
using SDCModule.SDCDataExchange;

namespace SDCModule.SDCDrawClass
{
    public class SDCDrawTab : SDCDrawLayout
    {
        /// <summary>
        /// Raised with the tab's own SymbolID each time a page under it is regenerated during
        /// Rebuild.
        /// </summary>
        public event SDCContainerRebuildEventHandler SDCTabRebuildEvent;

        public SDCDrawTab(SDCDrawBase parentDrawBase)
            : base(menuItemDrawingStyles.mds_tab, parentDrawBase)
        {
            PageNumber = 0;
        }

        /// <summary>
        /// The tab fills nothing from a symbol and returns 0. Its pages arrive only through
        /// AddPage.
        /// </summary>
        public override int FillSelf(uint selfSymbolID, menuHist parentHistory,IntPtr updateMenuTreePtr)
        {
            return 0;
        }
        
        public RETURNCODE AddPage(IntPtr hCmenuTreePtr)
        {
            RETURNCODE ret = RETURNCODE.SUCCESS;
            menuItemDrawingStyles drawAs;
            drawAs = SDChCmenuInterface.SDChCmenuItemGetDrawAs(hCmenuTreePtr);
           
            // 01 Create the draw object
            SDCDrawBase newDrawObject = NewDraw(menuItemDrawingStyles.mds_page);
            if (newDrawObject != null)
            {
                LeafData newDrawLocation = newDrawObject.ObjectLocation;
                menuHist newDrawHistory = newDrawObject.ObjectHistory;

                // 02 Fill the Location and History
                SDChCmenuInterface.SDCCopyMenuTreeToLeafData(out newDrawLocation, hCmenuTreePtr);
                // The location is copied out, filled from the tree node and then written back
                // through the property.
                newDrawObject.ObjectLocation = newDrawLocation;
                SDChCmenuInterface.SDChCmenuItemGetHistory(hCmenuTreePtr, out newDrawHistory);

                // 03 Fill the relative information
                if (newDrawObject.FillRelative(SDChCmenuInterface.hCmenuItemGetRef(hCmenuTreePtr)) > 0)
                {
                    // 04 Fill the Bool Attribute Status
                    newDrawObject.CopyMenuObjectBoolAttribute(hCmenuTreePtr);
                
                    // 05 Fill self
                    newDrawObject.FillSelf(0, newDrawHistory, hCmenuTreePtr);
                    // FillSelf works on the local history copy, so the history is stored on the
                    // page only afterwards.
                    newDrawObject.ObjectHistory = newDrawHistory;

                    DrawList.Add(newDrawObject);
                }
                else
                {
                    // The page has no chid
                    newDrawObject.Dispose();
                    newDrawObject = null;
                }
            }
            else
            {
                ret = RETURNCODE.FAILURE;
            }
            // SUCCESS is also returned when an empty page is discarded. FAILURE means only that
            // NewDraw gave null.
            return ret;
        }
        
        public override void FillSize()
        {
            // Each page is sized first, then the maximum width and height are taken. For example,
            // pages of 40x10 and 30x12 give a tab of 40x13, with the extra row added to the
            // height.
            int maxWidth = 0;
            int maxHeight = 0;
            foreach (SDCDrawBase drawObj in DrawList)
            {
                drawObj.FillSize();
                if (drawObj.ObjectLocation.DrawSize.xPoint > maxWidth)
                {
                    maxWidth = drawObj.ObjectLocation.DrawSize.xPoint;
                }
                if (drawObj.ObjectLocation.DrawSize.yPoint > maxHeight)
                {
                    maxHeight = drawObj.ObjectLocation.DrawSize.yPoint;
                }
            }
            LeafData ld = ObjectLocation;
            ld.DrawSize.xPoint = maxWidth;
            ld.DrawSize.yPoint = maxHeight+1;
            ObjectLocation = ld;
        }

        public override bool Rebuild(int symbolID)
        {

            bool retValue = false;
            ControlPoint realSize = new ControlPoint { xPoint = 1, yPoint = 1 };
            ControlPoint sizePosition;
            SDCDrawPage currentPage = null;

            realSize.xPoint += ObjectLocation.LeftTopPosition.xPoint - 1;
            realSize.yPoint += ObjectLocation.LeftTopPosition.yPoint - 1;
            sizePosition = realSize;
            sizePosition.yPoint += 1;
            // When the tab itself is marked as rebuilding, no page is visited.
            if (!IsRebuilding)
            {
                foreach (SDCDrawBase drawObject in DrawList)
                {
                    // Children with enum values below 6, or mds_tab, are treated as pages here and
                    // cast to SDCDrawPage.
                    if ((int)(drawObject.DisplayType) < 6 || drawObject.DisplayType == menuItemDrawingStyles.mds_tab)
                    {
                        currentPage = drawObject as SDCDrawPage;
                        
                        // A flagged page is regenerated in this order: its content is destroyed,
                        // rebuilt from StartTreePtr using the page's own history, the updated
                        // history is stored back, the rebuild is triggered, and the tab event is
                        // raised.
                        if (currentPage.IsRebuilding)
                        {
                            currentPage.Destroy(currentPage.SymbolID);
                            menuHist parentHistory = currentPage.ObjectHistory;
                            currentPage.MenuTree2DrawList(currentPage.StartTreePtr, ref parentHistory);
                            currentPage.ObjectHistory = parentHistory;
                            currentPage.TriggerRebuild((int)currentPage.SymbolID);
                            if (SDCTabRebuildEvent != null)
                                SDCTabRebuildEvent((int)SymbolID);
                        }
                        else
                        {
                            // Unflagged pages rebuild themselves, and their results are combined.
                            // The method still returns false.
                            retValue = currentPage.Rebuild(symbolID) || retValue;
                        }
                    }
                }
            }
            return false;
        }

    }
}
