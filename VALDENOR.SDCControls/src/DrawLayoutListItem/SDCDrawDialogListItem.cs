/*
 * Opens a dialog-type draw item in a modal SDCDrawItemListForm when its list item is tapped. The
 * dialog's contents are built by FillSelf just before the form is shown. Destroy tears them down
 * before the form if items are left over, and again after the form closes, so each tap starts from
 * a freshly filled dialog.
 */
namespace VALDENOR.SDCControls.DrawLayoutListItem
{
    using SDCModule.SDCDrawClass;
    using System;
    using SDCModule;

    public class SDCDrawDialogListItem : SDCDrawLayoutListItem
    {
        protected SDCDrawDialogListItem() { }

        public SDCDrawDialogListItem(SDCDrawDialog ddData) :
            base(ddData)
        {
        }

        public override void SDCListItem_Tapped(object sender, EventArgs e)
        {
            if (ddDrawData != null && !ddDrawData.IsDisposed)
            {
                var sdcDrawData = ddDrawData as SDCDrawDialog;
                if (sdcDrawData != null)
                {
                    // 支持主菜单中保留已经显示的页面值
                    if (sdcDrawData.DrawList.Count > 0)
                    {
                        sdcDrawData.Destroy(sdcDrawData.SymbolID);
                    }

                    // Describes the context passed to FillSelf: a dialog in the path, not a popup
                    // menu or review. inMethDlg is set only when the dialog has extern buttons.
                    var menu = new menuHist
                    {
                        dlgInPath = true,
                        grpDepthHit = false,
                        inPopMenu = false,
                        inReview = false,
                        parentStyle = menuItemDrawingStyles.mds_dialog,

                        inMethDlg = (sdcDrawData.ExternButtonCount > 0) ? true : false,
                        expTblDlg = sdcDrawData.IsSingleMenuItem ? true : false // 如果 Dialog 中只有一个 菜单时，强制显示其窗口
                    };
                    sdcDrawData.FillSelf(sdcDrawData.SymbolID, menu, IntPtr.Zero);

                    using (var form = new Forms.SDCDrawItemListForm(ddDrawData, true))
                    {
                        if (form.InitialForm())
                        {
                            form.ShowDialog();
                        }
                    }

                    // Destroy runs only if the draw data is still undisposed after the modal form
                    // returns.
                    if (ddDrawData != null && !ddDrawData.IsDisposed) sdcDrawData.Destroy(sdcDrawData.SymbolID);
                }
            }
        }
    }
}
