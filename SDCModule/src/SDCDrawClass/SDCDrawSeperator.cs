/*
 * Represents a layout separator, drawn as blank space for a row break and as a horizontal rule
 * otherwise, with no symbol data or dynamic values of its own.
 */
using System;

namespace SDCModule.SDCDrawClass
{
    public class SDCDrawSeperator : SDCDrawBase
    {
        public bool IsRowBreak;

        public SDCDrawSeperator(bool isRowBreak, SDCDrawBase parentDrawBase) :
            base(isRowBreak ? menuItemDrawingStyles.mds_blank : menuItemDrawingStyles.mds_hruler, parentDrawBase)
        {
            this.IsRowBreak = isRowBreak;
        }

        public override int FillSelf(UInt32 selfSymbolID, menuHist parentHistory, IntPtr updateMenuTreePtr)
        {
            return 0;
        }

        public override void FillSize()
        {
            ControlPoint drawSize = this.ObjectLocation.DrawSize;
            drawSize.Clear();
        }

        public override void StaleDynamics()
        {
        }
    }
}
