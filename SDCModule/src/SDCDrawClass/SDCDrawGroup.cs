/*
 * A layout drawing for a group. It sizes itself one row taller than MenuSize computes, so a height
 * of 2 becomes 3, and its Rebuild returns false without doing anything.
 */
using System;
using System.Windows;
using SDCModule.SDCDataExchange;

namespace SDCModule.SDCDrawClass
{
    public class SDCDrawGroup : SDCDrawLayout
    {
        #region Public Fields
        public UInt32 PixelOffset;

        #endregion

        #region Constructors
        public SDCDrawGroup(SDCDrawBase parentDrawBase)
            : base(menuItemDrawingStyles.mds_group, parentDrawBase)
        {
            this.PixelOffset = 0;
        }
        #endregion

        #region Methods
        public override void FillSize()
        {
            MenuSize();
            LeafData objectLocation = this.ObjectLocation;
            objectLocation.DrawSize.yPoint = objectLocation.DrawSize.yPoint + 1;
            this.ObjectLocation = objectLocation;
        }

        public override bool Rebuild(int symbolID)
        {
            return false;
        }
        #endregion
    }
}
