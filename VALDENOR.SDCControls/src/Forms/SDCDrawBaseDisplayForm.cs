/*
 * Shows a single SDC draw item on a fixed 800×800 layout: a title band at the top, a value label
 * in the middle, and Back and Menu buttons along the bottom. The protected constructor builds the
 * controls, the public one also stores the item, and InitialForm must then be called to fill the
 * title and value and to decide whether Help is offered. The Menu button opens the shared pop-up
 * menu, and the selected function code is routed to the base-class handlers once the menu reports
 * a result.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Windows.Forms;
using VALDENOR.Windows.Forms;
using VALDENOR.Windows.Controls;
using VALDENOR.UI.Components;
using VALDENOR.Resources;
using SDCModule;
using SDCModule.SDCDrawClass;

namespace VALDENOR.SDCControls.Forms
{
    /// <summary>
    /// SDC_DD Base Display Form used for display
    /// </summary> 
    public class SDCDrawBaseDisplayForm : Forms.SDCBaseForm
    {

        #region ** properties **

        /// <summary>
        /// Reads and writes the title label directly, so setting Title before the constructor has
        /// built lblTitle would fail.
        /// </summary>
        public override string Title
        {
            get { return lblTitle.Text; }
            set { lblTitle.Text = value; }
        }

        #endregion

        #region ** protected UI members **

        protected ucLabel lblTitle = null;
        protected ucLabel lblDisplay = null;
        protected ucIconButton btnBack = null;
        protected ucIconButton btnMenu = null;

        #endregion

        #region ** protected member **

        /// <summary>
        /// The item being displayed; it is null when the data-less constructor is used, and in that
        /// case InitialForm returns false.
        /// </summary>
        protected SDCDrawBase mainDrawData = null;
        /// <summary>
        /// Set only by InitialForm; it decides whether the pop-up menu includes the Help entry.
        /// </summary>
        protected bool helpVisible = false;

        #endregion

        #region ** constructor and destructor **

        protected SDCDrawBaseDisplayForm()
        {
            this.SuspendLayout();

            // Titile
            lblTitle = new ucLabel();
            lblTitle.Location = new Point(0, 0);
            // The title band covers the full 800-pixel width; its text rectangle starts 30 pixels
            // down, so the text sits below the top edge.
            lblTitle.Size = new Size(800, 136);
            lblTitle.Transparent = false;
            lblTitle.Font = new Font("Arial", 24.0f, FontStyle.Bold);
            lblTitle.IsDrawParentBackGround = true;
            lblTitle.ParentImage = ImagesManager.MainScreen.Top;
            lblTitle.TextRect = new Rectangle(0, 30, 800, 106);
            lblTitle.Parent = this;
            lblTitle.Tapped += new EventHandler(lblTitle_Tapped);

            // display Text
            lblDisplay = new ucLabel();
            lblDisplay.Location = new Point(150, 150);
            lblDisplay.Size = new Size(500, 500);
            lblDisplay.BackColor = VALDENOR.Resources.ThemesManager.Theme.MainScreenBackColor;
            lblDisplay.Transparent = false;
            lblDisplay.Parent = this;

            // Left Button    
            btnBack = new ucIconButton();
            // Both buttons start at y = 664 and are 136 high, ending at 800; Back spans x 0–395
            // and Menu spans x 405–800, which leaves a 10-pixel gap.
            btnBack.Location = new Point(0, 664);
            btnBack.Size = new Size(395, 136);
            btnBack.TransParent = false;
            btnBack.Image = ImagesManager.General.Back;
            btnBack.BackgroundImage = ImagesManager.General.LeftButtonBackGround;
            btnBack.BackgroundImageActive = ImagesManager.General.LeftButtonBackGroundActive;
            btnBack.IsUseLocationDrawBackbmp = false;
            btnBack.ImageRec = new Rectangle(290, 35, 40, 40);
            btnBack.Parent = this;
            btnBack.Tapped += new EventHandler(btnBack_Tapped);

            // Right Button    
            btnMenu = new ucIconButton();
            btnMenu.Location = new Point(405, 664);
            btnMenu.Size = new Size(395, 136);
            btnMenu.TransParent = false;
            btnMenu.Image = ImagesManager.General.More;
            btnMenu.BackgroundImage = ImagesManager.General.RightButtonBackGround;
            btnMenu.BackgroundImageActive = ImagesManager.General.RightButtonBackGroundActive;
            btnMenu.IsUseLocationDrawBackbmp = false;
            btnMenu.ImageRec = new Rectangle(65, 35, 40, 40);
            btnMenu.Parent = this;
            btnMenu.Tapped += new EventHandler(btnMenu_Tapped);

            // false: the controls are placed by absolute coordinates, so no layout pass is forced
            // here.
            this.ResumeLayout(false);
        }

        public SDCDrawBaseDisplayForm(SDCDrawBase mainDDItem)
            : this()
        {
            mainDrawData = mainDDItem;
        }

        #endregion

        #region ** public functions **

        /// <summary>
        /// Use For Form Initial
        /// </summary>
        /// <returns></returns>
        public virtual bool InitialForm()
        {
            bool result = false;
            if (mainDrawData != null)
            {
                // The title, help availability and value are all read from the item; help counts
                // as available only when its text is non-empty.
                this.Title = mainDrawData.GetLabel();
                if (!string.IsNullOrEmpty(mainDrawData.GetHelp()))
                    helpVisible = true;
                else
                    helpVisible = false;
                lblDisplay.Text = mainDrawData.GetDisplayValue();
                result = true;
            }

            return result;
        }

        #endregion Public functions

        #region ** handle UI event **

        protected virtual void lblTitle_Tapped(object sender, EventArgs e)
        {
            TitleBarTapped(this);
        }

        protected virtual void btnBack_Tapped(object sender, EventArgs e)
        {
            // Cancel ends the modal loop that was started by ShowDialog.
            this.DialogResult = DialogResult.Cancel;
        }

        protected virtual void btnMenu_Tapped(object sender, EventArgs e)
        {
            // Three entries are always present; each one carries its function code, which comes
            // back in FuncCode after a selection.
            List<PopMenuItem> popList = new List<PopMenuItem>() 
            {
                new PopMenuItem("Menu_HART_CommStatus", ImagesManager.Control.Menu.SDC_CommStatus, (int)FunctionCode.CommStatus),
                new PopMenuItem("Menu_HART_DeviceStatus", ImagesManager.Control.Menu.SDC_DeviceStatus, (int)FunctionCode.DeviceStatus),
                new PopMenuItem("Menu_HART_RefValue", ImagesManager.Control.Menu.SDC_Ref, (int)FunctionCode.StandardSource),
            };
            if (helpVisible)
                popList.Add(new PopMenuItem("Menu_HART_Help", ImagesManager.Control.Menu.SDC_Help, (int)FunctionCode.Help));
            MenuForm.Entity.Initial(popList);
            // The callback runs after the menu closes; result false means the menu was dismissed
            // without a choice, and nothing happens.
            MenuForm.Entity.ModalessFormResult = delegate(object entity, bool result)
            {
                if (result)
                {
                    switch ((entity as MenuForm).FuncCode)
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
                            // Checked again at selection time, because the item may have been
                            // cleared or disposed while the menu was open.
                            if ((mainDrawData != null) && (!mainDrawData.IsDisposed))
                                HelpTapped(mainDrawData.GetHelp(), mainDrawData.GetLabel());
                            break;
                        default:
                            break;
                    }
                }
            };
            MenuForm.Entity.Show();
        }
        #endregion

        // Dispose resource
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Only the reference is dropped; the item itself is not disposed here.
                mainDrawData = null;
            }

            base.Dispose(disposing);
        }
    }
}
