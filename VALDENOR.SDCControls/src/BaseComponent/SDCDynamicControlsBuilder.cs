using SDCModule.SDCDrawClass;
using VALDENOR.SDCControls.DrawBaseListItem;
using VALDENOR.SDCControls.DrawLayoutListItem;

namespace VALDENOR.SDCControls.BaseComponent
{
    /// <summary>
    /// Builds the list entry that shows one draw object of a menu and adds it to the page grid.
    /// </summary>
    public static class SDCDynamicControlsBuilder
    {
        /// <summary>
        /// True when an entry was added; separators and draw objects without an entry type add
        /// nothing.
        /// </summary>
        public static bool CreateDynamicControl(ucSDCDrawBasePageGrid grid, SDCDrawBase item)
        {
            SDCDrawBaseListItem listItem = null;

            if (grid == null || item == null || item.IsDisposed)
            {
                return false;
            }
            // Derived draw classes are tested before the classes they derive from.
            if (item is SDCDrawVariable) listItem = new SDCDrawVariableListItem((SDCDrawVariable)item);
            else if (item is SDCDrawEnum) listItem = new SDCDrawEnumListItem((SDCDrawEnum)item);
            else if (item is SDCDrawBit) listItem = new SDCDrawBitListItem((SDCDrawBit)item);
            else if (item is SDCDrawBitEnum) listItem = new SDCDrawBitEnumListItem((SDCDrawBitEnum)item);
            else if (item is SDCDrawMethod) listItem = new SDCDrawMethodListItem((SDCDrawMethod)item);
            else if (item is SDCDrawImage) listItem = new SDCDrawImageListItem((SDCDrawImage)item);
            else if (item is SDCDrawScope) listItem = new SDCDrawScopeListItem((SDCDrawScope)item);
            else if (item is SDCDrawString) listItem = new SDCDrawStringListItem((SDCDrawString)item);
            else if (item is SDCDrawEditDisplay) listItem = new SDCDrawEditDisplayListItem((SDCDrawEditDisplay)item);
            else if (item is SDCDrawGrid) listItem = new SDCDrawGridListItem((SDCDrawGrid)item);
            else if (item is SDCDrawWindow) listItem = new SDCDrawWindowListItem((SDCDrawWindow)item);
            else if (item is SDCDrawDialog) listItem = new SDCDrawDialogListItem((SDCDrawDialog)item);
            else if (item is SDCDrawPage) listItem = new SDCDrawPageListItem((SDCDrawPage)item);
            else if (item is SDCDrawLayout) listItem = new SDCDrawLayoutListItem((SDCDrawLayout)item);

            if (listItem == null)
            {
                return false;
            }
            grid.AddItem(listItem);
            return true;
        }
    }
}
