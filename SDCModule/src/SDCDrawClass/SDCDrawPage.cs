/*
 * Page layout built with mds_page; sizing uses MenuSize, and Rebuild always returns false.
 */
namespace SDCModule.SDCDrawClass
{
    public class SDCDrawPage : SDCDrawLayout
    {
        public SDCDrawPage(SDCDrawBase parentDrawBase)
            : base(menuItemDrawingStyles.mds_page ,parentDrawBase)
        {
        }

        public override void FillSize()
        {
            MenuSize();
        }

        public override bool Rebuild(int symbolID)
        {
            return false;
        }
    }
}
