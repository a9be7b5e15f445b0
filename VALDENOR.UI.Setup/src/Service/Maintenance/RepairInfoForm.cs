/*
 * Shows a repair record form in one of two modes, picked in the constructor by whether the record
 * passed in is null. In entry mode, each of the four rows opens a keypad or a date picker. A
 * confirmed value from that popup is written into Info and shown on the row. OK and Cancel then
 * set the DialogResult that the caller checks before reading Info. In display mode the rows show
 * the stored values and the back bar returns Cancel. Painting draws a background image and then
 * has ArcForm.Entity redraw its bitmaps.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Drawing;

using VALDENOR.Windows.Forms;
using VALDENOR.Windows.Controls;
using VALDENOR.UI.Components;
using VALDENOR.Windows.Helper;
using VALDENOR.Resources;
using VALDENOR.Core;

using SelreFen.Application.Core;
using SelreFen.OS;

namespace VALDENOR.UI.Setup.Service.Maintenance
{
    public class RepairInfoForm : ucForm
    {
        /// <summary>
        /// Created in the constructor rather than in InitializeComponent, and its Visible flag
        /// follows the form's mode.
        /// </summary>
        private ucMainMenuBar _menuBar;
        private ucTitleBar titleBar;
        private ucListItem liBriefInfo;
        private ucListItem liOperator;
        private ucListItem liDate;
        private ucListItem liContent;
        private ucButton btnCancel;
        private ucButton btnOK;

        /// <summary>
        /// Set only in the constructor and never null after it. After an OK result the caller reads
        /// the entered values here. Fields that were never tapped keep their RepairInfo defaults.
        /// </summary>
        public RepairInfo Info
        {
            get;
            private set;
        }

        /// <summary>
        /// Read once when the form is constructed and drawn across the whole client area in
        /// OnPaint.
        /// </summary>
        private Image _background = VALDENOR.Resources.ImagesManager.MainScreen.BackGround;
        private System.ComponentModel.IContainer components = null;

        #region "Ctor"

        /// <summary>
        /// Pass null to start a new entry or an existing record to view it. InitializeComponent
        /// must run first because the body sets properties on the controls it creates.
        /// </summary>
        public RepairInfoForm(RepairInfo info)
        {
            InitializeComponent();

            // Layout is held until all visibility and style changes below are applied.
            this.SuspendLayout();

            Info = info;

            this.titleBar.Title = StringsManager.GetString("Maintenance_RepairInfo");
            titleBar.Style = TitleBarStyle.TitleTextAndControlMenu;
            titleBar.Tapped += new EventHandler(titleBar_Tapped);

            // Setting Parent adds the bar to this form's Controls, and a tap on it calls btnMenu.
            _menuBar = new ucMainMenuBar(ImagesManager.General.Back);
            _menuBar.OnbtnMenuTapped = new ucMainMenuBar.OnbtnMenuTappedHandler(this.btnMenu);
            _menuBar.Parent = this;

            btnCancel.ActiveImage = ImagesManager.Control.Cancel_Active;
            btnCancel.Image = ImagesManager.Control.Cancel;
            btnOK.Image = ImagesManager.Control.Ok;
            btnOK.ActiveImage = ImagesManager.Control.Ok_Active;

            // A null record means a new entry. OK and Cancel are shown, the back bar is hidden,
            // and Info becomes an empty RepairInfo for the tap handlers to fill. Otherwise the
            // record is only displayed, and the back bar is the only exit.
            if (Info == null)
            {
                _menuBar.Visible = false;

                btnCancel.Visible = btnOK.Visible = true;
                Info = new RepairInfo();
            }
            else
            {
                _menuBar.Visible = true;

                btnCancel.Visible = btnOK.Visible = false;

                liContent.ItemStyle = liDate.ItemStyle = liOperator.ItemStyle = liBriefInfo.ItemStyle = ListItemStyle.None;

                liBriefInfo.TailText = Info.BriefInfo;
                liContent.TailText = Info.RepairContent;
                // Shows four-digit year, two-digit month and two-digit day joined by hyphens, the
                // same text the date handler writes.
                liDate.TailText = Info.RepairDate.ToString("yyyy-MM-dd");
                liOperator.TailText = Info.Operator;
            }
            this.ResumeLayout(false);
        }

        #endregion
        #region "Event Handlers"

        private void liBriefInfo_Tapped(object sender, EventArgs e)
        {

            // The record changes only inside the ModalessFormResult callback below, not when Show
            // returns.
            VALDENOR.UI.Components.KeypadBox keypad = new KeypadBox(true, false);
            keypad.Title = liBriefInfo.HeadText;
            // The keypad always opens blank rather than with the current value, so a second entry
            // replaces the field instead of editing it.
            keypad.PadText = string.Empty;
            // All three text rows use this same limit of 63.
            keypad.MaxLength = 63;
            keypad.ModalessFormResult = (entity, result) =>
            {
                // Only a confirmed entry changes the record and the row. Cancelling leaves both
                // untouched.
                if (result)
                {
                    // The lambda captures keypad, so PadText is read when the callback fires,
                    // after the user has typed.
                    Info.BriefInfo = keypad.PadText;
                    liBriefInfo.TailText = keypad.PadText;
                }
            };
            keypad.Show();
        }

        /// <summary>
        /// Works the same way as liBriefInfo_Tapped but writes Operator.
        /// </summary>
        private void liOperator_Tapped(object sender, EventArgs e)
        {

            VALDENOR.UI.Components.KeypadBox keypad = new KeypadBox(true, false);
            keypad.Title = liOperator.HeadText;
            keypad.PadText = string.Empty;
            keypad.MaxLength = 63;
            keypad.ModalessFormResult = (entity, result) =>
            {
                if (result)
                {
                    Info.Operator = keypad.PadText;
                    liOperator.TailText = keypad.PadText;
                }
            };
            keypad.Show();
        }

        private void liDate_Tapped(object sender, EventArgs e)
        {

            // The picker starts at the current time, not at a date already chosen for this record.
            EditDateForm dateForm = new EditDateForm(DateTimeEx.Now, false);
            // Only CurrentDate is taken from the picker, so the stored date is whatever the picker
            // holds at confirmation.
            dateForm.ModalessFormResult = (entity, result) => {
                if (result)
                {
                    Info.RepairDate = dateForm.CurrentDate;
                    // Uses the same yyyy-MM-dd format as the read-only display in the constructor.
                    liDate.TailText = Info.RepairDate.ToString("yyyy-MM-dd");
                }
            };
            dateForm.Show();
        }

        /// <summary>
        /// Works the same way as the other text rows but writes RepairContent. The row is 160 tall
        /// against 80 for the others, yet the keypad limit is still 63.
        /// </summary>
        private void liContent_Tapped(object sender, EventArgs e)
        {

            VALDENOR.UI.Components.KeypadBox keypad = new KeypadBox(true, false);
            keypad.Title = liContent.HeadText;
            keypad.PadText = string.Empty;
            keypad.MaxLength = 63;
            keypad.ModalessFormResult = (entity, result) =>
            {
                if (result)
                {
                    Info.RepairContent = keypad.PadText;
                    liContent.TailText = keypad.PadText;
                }
            };
            keypad.Show();
        }

        private void btnCancel_Tapped(object sender, EventArgs e)
        {
            // The caller tells confirm from cancel by this DialogResult value. Setting it closes
            // the form when it was shown with ShowDialog.
            this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        }

        private void btnOK_Tapped(object sender, EventArgs e)
        {
            // OK is visible only in entry mode, so an OK result means Info is the fresh RepairInfo
            // filled by the tap handlers.
            this.DialogResult = System.Windows.Forms.DialogResult.OK;
        }

        /// <summary>
        /// The back bar is visible only for existing records, where nothing can be entered, so it
        /// reports Cancel.
        /// </summary>
        private void btnMenu()
        {
            this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        }

        private void titleBar_Tapped(object sender, EventArgs e)
        {
            // The hook is static and may have no subscriber, which is why it is checked for null.
            if (VALDENOR.UI.Components.ucTitleBar.OnCallControlCenter != null) VALDENOR.UI.Components.ucTitleBar.OnCallControlCenter(this);
        }

        /// <summary>
        /// Passes the client rectangle for both rectangle arguments and black as the key color,
        /// then ArcForm.Entity draws its bitmaps over the background.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            GraphicsHelper.DrawImageWithDefaultColorKey(
                e.Graphics,
                _background,
                this.ClientRectangle,
                this.ClientRectangle,
                Color.Black);
            ArcForm.Entity.DrawAllBmp();
        }

        #endregion

        #region Designer

        /// <summary>
        /// Releases components only when disposing is true, then lets the base form release the
        /// rest.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out an 800 by 800 client area with the title bar at the origin. The four rows sit
        /// at x 150 from y 150, each starting 80 below the last, and content runs from 390 to 550.
        /// Cancel and OK share the bottom strip, each 400 wide, from y 679 to 800 (679 + 121).
        /// HeadText holds resource keys that LocalizableHeadTextKeyword repeats.
        /// </summary>
        private void InitializeComponent()
        {
            this.titleBar = new VALDENOR.UI.Components.ucTitleBar();
            this.liBriefInfo = new VALDENOR.Windows.Controls.ucListItem();
            this.liOperator = new VALDENOR.Windows.Controls.ucListItem();
            this.liDate = new VALDENOR.Windows.Controls.ucListItem();
            this.liContent = new VALDENOR.Windows.Controls.ucListItem();
            this.btnCancel = new VALDENOR.Windows.Controls.ucButton();
            this.btnOK = new VALDENOR.Windows.Controls.ucButton();
            this.SuspendLayout();
            // 
            // titleBar
            // 
            this.titleBar.Location = new System.Drawing.Point(0, 0);
            this.titleBar.Name = "titleBar";
            this.titleBar.TabIndex = 0;
            this.titleBar.Title = "";
            // 
            // liBriefInfo
            // 
            this.liBriefInfo.HeadText = "Maintenance_RepairBriefInfo";
            this.liBriefInfo.LocalizableHeadTextKeyword = "Maintenance_RepairBriefInfo";
            this.liBriefInfo.Location = new System.Drawing.Point(150, 150);
            this.liBriefInfo.Name = "liBriefInfo";
            this.liBriefInfo.Size = new System.Drawing.Size(500, 80);
            this.liBriefInfo.TabIndex = 2;
            this.liBriefInfo.Text = "ucListItem1";
            this.liBriefInfo.Tapped += new System.EventHandler(this.liBriefInfo_Tapped);
            // 
            // liOperator
            // 
            this.liOperator.HeadText = "Maintenance_RepairOperator";
            this.liOperator.LocalizableHeadTextKeyword = "Maintenance_RepairOperator";
            this.liOperator.Location = new System.Drawing.Point(150, 230);
            this.liOperator.Name = "liOperator";
            this.liOperator.Size = new System.Drawing.Size(500, 80);
            this.liOperator.TabIndex = 3;
            this.liOperator.Text = "ucListItem1";
            this.liOperator.Tapped += new System.EventHandler(this.liOperator_Tapped);
            // 
            // liDate
            // 
            this.liDate.HeadText = "Maintenance_RepairDate";
            this.liDate.LocalizableHeadTextKeyword = "Maintenance_RepairDate";
            this.liDate.Location = new System.Drawing.Point(150, 310);
            this.liDate.Name = "liDate";
            this.liDate.Size = new System.Drawing.Size(500, 80);
            this.liDate.TabIndex = 4;
            this.liDate.Text = "ucListItem2";
            this.liDate.Tapped += new System.EventHandler(this.liDate_Tapped);
            // 
            // liContent
            // 
            this.liContent.HeadText = "Maintenance_RepairContent";
            this.liContent.LocalizableHeadTextKeyword = "Maintenance_RepairContent";
            this.liContent.Location = new System.Drawing.Point(150, 390);
            this.liContent.Name = "liContent";
            this.liContent.Size = new System.Drawing.Size(500, 160);
            this.liContent.TabIndex = 5;
            this.liContent.Text = "ucListItem3";
            this.liContent.Tapped += new System.EventHandler(this.liContent_Tapped);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(0, 679);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(400, 121);
            this.btnCancel.TabIndex = 13;
            this.btnCancel.TransParent = false;
            this.btnCancel.Tapped += new System.EventHandler(this.btnCancel_Tapped);
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(400, 679);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(400, 121);
            this.btnOK.TabIndex = 14;
            this.btnOK.TransParent = false;
            this.btnOK.Tapped += new System.EventHandler(this.btnOK_Tapped);
            // 
            // RepairInfoForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(800, 800);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.liContent);
            this.Controls.Add(this.liDate);
            this.Controls.Add(this.liOperator);
            this.Controls.Add(this.liBriefInfo);
            this.Controls.Add(this.titleBar);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "RepairInfoForm";
            this.Text = "RepairInfoForm";
            this.ResumeLayout(false);
        }

        #endregion
    }
}
