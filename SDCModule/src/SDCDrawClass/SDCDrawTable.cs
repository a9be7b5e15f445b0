/*
 * A table layout with a placeholder size of 1x1 that never rebuilds itself. Update hands off
 * directly to UpdateTable. FillSubMainTableSymbolID sets the symbol for root tables and ignores
 * zero.
 */
using SDCModule.SDCDataExchange;


namespace SDCModule.SDCDrawClass
{
    public class SDCDrawTable : SDCDrawLayout
    {
        public SDCDrawTable(SDCDrawBase parentDrawBase) 
            : base (menuItemDrawingStyles.mds_table, parentDrawBase)
        {}

        public override void FillSize()
        {
            LeafData ld = ObjectLocation;
            ld.DrawSize.xPoint = 1; // dummy value
            ld.DrawSize.yPoint = 1; // dummy value
            ObjectLocation = ld;
        }

        public override bool Rebuild(int symbolID)
        {
            return false;
        }

        public override bool Update(UpdateType updateType, int symbolID)
        {
            return UpdateTable(updateType, symbolID);
        }

        /// <summary>
        /// Called by the main table right after creation to give a root table its menu symbol.
        /// </summary>
        public void FillSubMainTableSymbolID(uint symbolID)
        {
            if (symbolID != 0)
                SymbolID = symbolID;
        }
    }
}
