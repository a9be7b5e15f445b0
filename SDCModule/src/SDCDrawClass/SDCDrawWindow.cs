/*
 * A window layout with a placeholder size of 1x1. Rebuild asks its layout children to rebuild. If
 * the window is flagged itself, or a child reports that it needs a rebuild, the window clears its
 * content, refills from SymbolID with a fresh history and triggers a rebuild notice.
 */
using System;
using SDCModule.SDCDataExchange;

namespace SDCModule.SDCDrawClass
{
    public class SDCDrawWindow : SDCDrawLayout
    {
        public SDCDrawWindow(SDCDrawBase parentDrawBase)
            : base(menuItemDrawingStyles.mds_window, parentDrawBase)
        { }
        
        public override void FillSize()
        {
            LeafData ld = ObjectLocation;
            ld.DrawSize.xPoint = 1; // dummy value
            ld.DrawSize.yPoint = 1; // dummy value
            ObjectLocation = ld;
        }

        public override bool Rebuild(int symbolID)
        {
            bool childNeedRebuild = false;

            SDCDrawLayout drawLayout = null;

            if (!IsRebuilding)
            {
                foreach (SDCDrawBase drawObject in DrawList)
                {
                    if ((int)(drawObject.DisplayType) < 6 || drawObject.DisplayType == menuItemDrawingStyles.mds_tab)
                    {
                        drawLayout = drawObject as SDCDrawLayout;
                        // Because of the short-circuit ||, once one child returns true, the
                        // remaining children's Rebuild is not called.
                        childNeedRebuild = childNeedRebuild || drawLayout.Rebuild(symbolID);
                    }
                }
            }
            if (IsRebuilding || childNeedRebuild)
            {
                Destroy(SymbolID);
                // Only parentStyle is set, to mds_do_not_use. All other history fields keep their
                // default values.
                menuHist ParentHistory = new menuHist { parentStyle = menuItemDrawingStyles.mds_do_not_use };
                FillSelf(SymbolID, ParentHistory, IntPtr.Zero);
                TriggerRebuild((int)SymbolID);
            }
            // Returns false even when the window itself was rebuilt.
            return false;
        }
    }
}
