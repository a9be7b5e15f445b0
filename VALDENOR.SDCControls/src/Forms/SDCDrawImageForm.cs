/*
 * A modal screen shows the picture of one SDCDrawImage element. A title label sits across the top,
 * a 550 by 500 panel holding the picture box sits in the middle, and Back and Menu buttons sit
 * along the bottom. Callers construct it with the element, then call InitialForm, and show the
 * dialog only if that returns true. InitialForm sets the title, decides whether Help appears in
 * the menu, and decodes the image into the picture box. When the element has a linked item,
 * tapping the picture opens or runs that item according to its display type, and the item is
 * disposed afterward.
 */
using System;
using System.Collections.Generic;
using System.IO;

using System.Drawing;
using System.Windows.Forms;

using VALDENOR.Resources;
using VALDENOR.Windows.Helper;
using VALDENOR.Windows.Controls;

using SDCModule;
using SDCModule.SDCDrawClass;

namespace VALDENOR.SDCControls.Forms
{
    /// <summary>
    /// SDCDrawImageForm
    /// !! not alowed to change the Name characteristic and location
    /// [Template_FormDD24-Function-all.vsdx :p53 f17]
    /// </summary>
    public class SDCDrawImageForm : SDCBaseForm
    {
        /// <summary>
        /// sdcImage shows the contain of Image.
        /// !! not alowed to change the Name characteristic and location
        /// </summary>
        private ucPictureBox sdcPictureBox;


        #region Properties

        /// <summary>
        /// The Title property reads and writes this label's text, so Title must not be used before
        /// the constructor has created it.
        /// </summary>
        private ucLabel lblTitle = null;
        /// <summary>
        /// Title text
        /// </summary>
        public override string Title { get { return lblTitle.Text; } set { lblTitle.Text = value; } }

        #endregion

        private ucIconButton btnBack = null;
        private ucIconButton btnMenu = null;
        private ucPanel panel = null;

        /// <summary>
        /// helpVisible is set by InitialForm from whether the element has help text. It is read
        /// each time the Menu button builds its list.
        /// </summary>
        private bool helpVisible = false;
        private SDCDrawImage mainDrawData = null;

        /// <summary>
        /// constructor
        /// </summary>
        protected SDCDrawImageForm() : base()
        {
            // Layout is suspended while all child controls are created and placed, then resumed
            // without an immediate layout pass.
            this.SuspendLayout();
            //!! not alowed to change the Name characteristic and location
            ////[Template_FormDD24-Function-all.vsdx :p54 f18]
            // Initialize the Title Label
            lblTitle = new ucLabel();
            // Along an 800 pixel wide screen, the title takes rows 0 to 136, the panel rows 150 to
            // 650, and both buttons rows 664 to 800.
            lblTitle.Location = new System.Drawing.Point(0, 0);
            lblTitle.Size = new System.Drawing.Size(800, 136);
            lblTitle.Transparent = false;
            lblTitle.Font = new Font("Arial", 24.0f, FontStyle.Bold);
            lblTitle.IsDrawParentBackGround = true;
            lblTitle.ParentImage = ImagesManager.MainScreen.Top;
            lblTitle.TextRect = new Rectangle(0, 30, 800, 106);
            lblTitle.Parent = this;
            lblTitle.Tapped += new EventHandler(lblTitle_Tapped);

            panel = new ucPanel();
            panel.Location = new System.Drawing.Point(125, 150);
            panel.Size = new System.Drawing.Size(550, 500);
            panel.Parent = this;

            //!! not alowed to change the Name characteristic and location
            //[Template_FormDD24-Function-all.vsdx :p54 f21]
            // Initialize the sdcImage
            sdcPictureBox = new ucPictureBox();
            // The picture box only gets its parent here. Its size, location and size mode are set
            // later by InitialPictureBox relative to the panel.
            sdcPictureBox.Parent = panel;

            //!! not alowed to change the Name characteristic and location
            //[Template_FormDD24-Function-all.vsdx :p54 f22]
            // Initialize the btnBack
            btnBack = new ucIconButton();
            btnBack.Location = new System.Drawing.Point(0, 664);
            // 800 / 2 - 5 is 395, so Back spans x 0 to 395 and Menu spans 405 to 800, leaving a 10
            // pixel gap between them.
            btnBack.Size = new System.Drawing.Size(800 / 2 - 5, 136);
            btnBack.TransParent = false;
            btnBack.Image = ImagesManager.General.Back;
            btnBack.BackgroundImage = ImagesManager.General.LeftButtonBackGround;
            btnBack.BackgroundImageActive = ImagesManager.General.LeftButtonBackGroundActive;
            btnBack.IsUseLocationDrawBackbmp = false;
            btnBack.ImageRec = new System.Drawing.Rectangle(290, 35, 40, 40);
            btnBack.Parent = this;
            btnBack.Tapped += new EventHandler(btnBack_Tapped);

            //!! not alowed to change the Name characteristic and location
            //[Template_FormDD24-Function-all.vsdx :p54 f23]
            // Initialize the btnMenu
            btnMenu = new ucIconButton();
            btnMenu.Location = new System.Drawing.Point(405, 664);
            btnMenu.Size = new System.Drawing.Size(395, 136);
            btnMenu.TransParent = false;
            btnMenu.Image = ImagesManager.General.More;
            btnMenu.BackgroundImage = ImagesManager.General.RightButtonBackGround;
            btnMenu.BackgroundImageActive = ImagesManager.General.RightButtonBackGroundActive;
            btnMenu.IsUseLocationDrawBackbmp = false;
            btnMenu.ImageRec = new System.Drawing.Rectangle(65, 35, 40, 40);
            btnMenu.Parent = this;
            btnMenu.Tapped += new EventHandler(btnMenu_Tapped);

            this.ResumeLayout(false);

        }

        /// <summary>
        /// The constructor only stores the element. Nothing is read from it until InitialForm is
        /// called.
        /// </summary>
        public SDCDrawImageForm(SDCDrawImage mainDDItem) : this()
        {
            this.mainDrawData = mainDDItem;
        }

        /// <summary>
        /// Tapped Event for Title bar label
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void lblTitle_Tapped(object sender, EventArgs e)
        {
            TitleBarTapped(this);
        }

        /// <summary>
        /// Tapped Event for ButtonBack
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnBack_Tapped(object sender, EventArgs e)
        {
            // Setting DialogResult on a form shown with ShowDialog closes it, so Back ends the
            // dialog with Cancel.
            DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// Tapped Event for btnMenu
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnMenu_Tapped(object sender, EventArgs e)
        {
            // The three fixed entries always appear, each tagged with its FunctionCode so the
            // callback can tell which one was picked.
            List<VALDENOR.UI.Components.PopMenuItem> menuItems = new List<VALDENOR.UI.Components.PopMenuItem>()
            {
                new VALDENOR.UI.Components.PopMenuItem("Menu_HART_CommStatus",ImagesManager.Control.Menu.SDC_CommStatus,(int)FunctionCode.CommStatus),
                new VALDENOR.UI.Components.PopMenuItem("Menu_HART_DeviceStatus",ImagesManager.Control.Menu.SDC_DeviceStatus,(int)FunctionCode.DeviceStatus),
                new VALDENOR.UI.Components.PopMenuItem("Menu_HART_RefValue",ImagesManager.Control.Menu.SDC_Ref,(int)FunctionCode.StandardSource),
            };
            // Help is offered only if InitialForm found non-empty help text.
            if (helpVisible) menuItems.Add(new VALDENOR.UI.Components.PopMenuItem("Menu_HART_Help",ImagesManager.Control.Menu.SDC_Help,(int)FunctionCode.Help) );

            VALDENOR.UI.Components.MenuForm.Entity.Initial(menuItems);
            // The callback is assigned on the shared MenuForm.Entity on every tap, so the handler
            // from this form replaces any earlier one. It acts only when result is true.
            VALDENOR.UI.Components.MenuForm.Entity.ModalessFormResult = (entity, result) =>
            {
                
                if (result)
                {
                    switch ((entity as VALDENOR.UI.Components.MenuForm).FuncCode)
                    {
                        case (int)FunctionCode.CommStatus:
                            CommStatusTapped();
                            break;
                        case (int)FunctionCode.DeviceStatus:
                            DeviceStatusTapped();
                            break;
                        case (int)FunctionCode.StandardSource:
                            StandardSourceTapped();
                            break;
                        case (int)FunctionCode.Help:
                            // The element may have been disposed while the menu was open, so it is
                            // checked again before its help and label are read.
                            if (mainDrawData != null && !mainDrawData.IsDisposed)
                                HelpTapped(mainDrawData.GetHelp(), mainDrawData.GetLabel());
                            break;
                        default:
                            break;
                    }
                }
            };
            VALDENOR.UI.Components.MenuForm.Entity.Show();
        }

        /// <summary>
        /// Initializes the form from the image item
        /// </summary>
        /// <returns>
        ///		bool : true if it no error occurred
        ///		            false if there is an error while processing
        /// </returns>
        public virtual bool InitialForm()
        {
            // InitialForm returns false when no element was given or when InitialPictureBox fails.
            // The title and helpVisible are still set in the second case.
            bool retValue = false;
            if (mainDrawData != null)
            {
                this.Title = mainDrawData.GetLabel();
                
                if (!string.IsNullOrEmpty(mainDrawData.GetHelp()))
                    helpVisible = true;
                else
                    helpVisible = false;

                retValue = InitialPictureBox();
            }
            return retValue;
        }

        protected bool InitialPictureBox()
        {
            // The result is true only when retrieval returns SUCCESS, ImageInfo and ImageData are
            // both non-null, and decoding succeeds. Any exception ends with false and leaves the
            // picture box as far as it got.
            bool retValue = false;
            try
            {
                if (mainDrawData.RetrieveImage() == RETURNCODE.SUCCESS)
                {
                    if (mainDrawData.ImageInfo != null)
                    {
                        byte[] imageData = mainDrawData.ImageInfo.ImageData;

                        if (imageData != null)
                        {
                            // The picture box gets a copy of the decoded Bitmap, which does not
                            // need the stream, so the stream is disposed once this block ends.
                            using (MemoryStream mstTemp = new MemoryStream(imageData))
                            {
                                Image image;
                                // The stream-backed bitmap is disposed right after it is copied.
                                // Only the independent copy is kept and later disposed in Dispose.
                                using (Bitmap streamImage = new Bitmap(mstTemp))
                                    image = new Bitmap(streamImage);
                                sdcPictureBox.Image = image;

                                // A ratio above 1 means the image is larger than the panel in that
                                // direction. The larger of the two decides the scale so that the
                                // whole image fits.
                                double wRatio = (double)image.Width / (double)panel.Width;
                                double hRatio = (double)image.Height / (double)panel.Height;

                                double maxRatio = Math.Max(wRatio, hRatio);
                               
                                // For example, a 1100 by 500 image gives ratios 2.0 and 1.0. The
                                // box becomes 550 by 250 at (0, 125), with Zoom. A 400 by 300
                                // image gives at most 0.8, so the box fills the panel and centres
                                // the image unscaled.
                                if (maxRatio > 1)
                                {
                                    sdcPictureBox.SizeMode = PictureBoxSizeMode.Zoom;
                                    sdcPictureBox.Size = new System.Drawing.Size((int)(image.Width / maxRatio), (int)(image.Height / maxRatio));
                                    sdcPictureBox.Location = new System.Drawing.Point((panel.Width - sdcPictureBox.Width) / 2, (panel.Height - sdcPictureBox.Height) / 2);
                                }
                                else
                                {
                                    sdcPictureBox.Size = new System.Drawing.Size(panel.Width, panel.Height);
                                    sdcPictureBox.SizeMode = PictureBoxSizeMode.CenterImage;
                                    sdcPictureBox.Location = new System.Drawing.Point(0, 0);
                                }
                                
                            }


                            // Removing the handler before adding it keeps one subscription even if
                            // InitialPictureBox runs more than once. Without a linked item the box
                            // is disabled, so taps do nothing.
                            if (mainDrawData.GetImageLinkItem() != null)
                            {
                                sdcPictureBox.Tapped -= sdcPictureBox_Tapped;
                                sdcPictureBox.Tapped += sdcPictureBox_Tapped;
                            }
                            else
                            {
                                sdcPictureBox.Enabled = false;
                            }
                            // Success does not depend on a linked item. Only the decoded image is
                            // required.
                            retValue = true;
                        }
                    }
                }

            }
            catch (Exception)
            {
            }
            return retValue;
        }

        private void sdcPictureBox_Tapped(object sender, EventArgs e)
        {
            // The linked item is fetched anew on every tap and disposed at the end of this
            // handler.
            if (mainDrawData != null && !mainDrawData.IsDisposed)
            {
                SDCDrawImage dfOfImage = mainDrawData as SDCDrawImage;
                if (dfOfImage != null)
                {
                    // Links to a string have no action here, so the tap is ignored.
                    if (dfOfImage.IsImageLinkToString())
                        return;
                    SDCDrawBase tempRITEMdB = dfOfImage.GetImageLinkItem();
                    if (tempRITEMdB != null)
                    {
                        switch (tempRITEMdB.DisplayType)
                        {
                            case menuItemDrawingStyles.mds_dialog:
                            case menuItemDrawingStyles.mds_window:
                                {
                                    // A layout whose draw list already has entries is destroyed
                                    // first, so FillSelfForTable builds its contents from empty.
                                    if (tempRITEMdB.DrawList.Count > 0)
                                    {
                                        tempRITEMdB.Destroy(tempRITEMdB.SymbolID);
                                    }
                                    // The history flags describe how the layout is reached, with
                                    // the parent style set to image, before the layout is filled
                                    // as a table.
                                    menuHist hist = new menuHist();
                                    hist.dlgInPath = true;
                                    hist.grpDepthHit = false;
                                    hist.inMethDlg = false;
                                    hist.inPopMenu = false;
                                    hist.inReview = false;
                                    hist.expTblDlg = true;
                                    hist.parentStyle = menuItemDrawingStyles.mds_image;
                                    (tempRITEMdB as SDCDrawLayout).FillSelfForTable(tempRITEMdB.SymbolID, hist);
                                    using (SDCDrawItemListForm frm = new SDCDrawItemListForm(tempRITEMdB,true))
                                    {
                                        if (frm.InitialForm())
                                            frm.ShowDialog();
                                    }
                                    // The layout contents built for this dialog are destroyed
                                    // again after the dialog closes, unless the item was disposed
                                    // meanwhile.
                                    if (tempRITEMdB != null && !tempRITEMdB.IsDisposed)
                                        tempRITEMdB.Destroy(tempRITEMdB.SymbolID);
                                }
                                break;

                            case menuItemDrawingStyles.mds_edDisp:
                                {
                                    // An edit display is shown only when the linked item really is
                                    // an SDCDrawEditDisplay. Otherwise the tap passes straight to
                                    // the dispose below.
                                    SDCDrawEditDisplay edDisp = tempRITEMdB as SDCDrawEditDisplay;
                                    if (edDisp != null)
                                    {
                                        using (SDCDrawEditDisplayForm edForm = new SDCDrawEditDisplayForm(edDisp))
                                        {
                                            if (edForm.InitialForm())
                                                edForm.ShowDialog();
                                        }
                                    }
                                }
                                break;

                            case menuItemDrawingStyles.mds_method:
                                {
                                    // A method item runs directly without opening any form, and
                                    // only when the cast to SDCDrawMethod succeeds.
                                    SDCDrawMethod tempDF = tempRITEMdB as SDCDrawMethod;
                                    if (tempDF != null)
                                        tempDF.ExecuteMethod();
                                }
                                break;

                            default:
                                break;
                        }
                        // The linked item is disposed after every display type, including those
                        // the switch does not handle.
                        tempRITEMdB.Dispose();
                        tempRITEMdB = null;
                    }
                }
            }
        }

        protected virtual void ButtonHelp_Tapped(object sender, EventArgs e)
        {
            // The help form receives the element's help text and label. Unlike the menu path, this
            // check does not test whether the element is disposed.
            if (mainDrawData != null)
            {
                using (SDCHelpForm frm = new SDCHelpForm(mainDrawData.GetHelp(), mainDrawData.GetLabel()))
                {
                    frm.ShowDialog();
                }
            }
        }

        /// <summary>
        /// Releases the resources used by the control
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The element is only dereferenced here, not disposed.
                mainDrawData = null;

                // The picture box holds the Bitmap copy made in InitialPictureBox, so that copy is
                // disposed here before the base dispose releases the controls.
                if (sdcPictureBox.Image != null)
                {
                    sdcPictureBox.Image.Dispose();
                    sdcPictureBox.Image = null;    
                }
                
            }
            base.Dispose(disposing);
        }
    }
}
