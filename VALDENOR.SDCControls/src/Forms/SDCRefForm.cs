/*
 * Shows a full-screen dialog with two readings stacked. The upper block shows a tared value and
 * unit pushed from the static HartChannel, and the lower block shows the process value and unit of
 * ChInfo.IPM.Entity. The constructor places every control at fixed pixel positions, then
 * subscribes to each source's change event only if that source is available. Both handlers route
 * their label writes through UIHelper.UIThreadSafe. The Back and OK buttons detach both handlers
 * before setting DialogResult, so HartChannel must be assigned before construction and left
 * unchanged while the form is open.
 */
namespace VALDENOR.SDCControls.Forms
{
    using System;
    using System.Drawing;
    using VALDENOR.Resources;
    using VALDENOR.Windows.Forms;
    using VALDENOR.Windows.Helper;
    using ChInfo = VALDENOR.Module.Pressure;
    using Channel = VALDENOR.Module.Base;
    using ConstantsHelper = VALDENOR.Windows.Helper;
    using SelreFen.OS;
    using VALDENOR.Windows.Controls;
    using VALDENOR.Module.Base;
    using VALDENOR.Module.Common;
    using System.Windows.Forms;

    public class SDCRefForm : SDCBaseForm
    {
        /// <summary>
        /// Reads and writes go straight to lblTitle, which is null until the constructor creates
        /// it, so the property works only after that point.
        /// </summary>
        public override string Title
        {
            get { return this.lblTitle.Text; }
            set { this.lblTitle.Text = value; }
        }
        private VALDENOR.Windows.Controls.ucLabel lblTitle = null;
        private VALDENOR.Windows.Controls.ucIconButton lblPIcon = null;
        private VALDENOR.Windows.Controls.ucLabel lblPValue = null;
        private VALDENOR.Windows.Controls.ucLabel lblPUnit = null;
        private VALDENOR.Windows.Controls.ucIconButton lblEIcon = null;
        private VALDENOR.Windows.Controls.ucLabel lblEValue = null;
        private VALDENOR.Windows.Controls.ucLabel lblEUnit = null;
        private VALDENOR.Windows.Controls.ucIconButton btnBack = null;
        private VALDENOR.Windows.Controls.ucIconButton btnMenu = null;
        private VALDENOR.Windows.Controls.ucIconButton IconLine = null;
        /// <summary>
        /// Static, so one channel is shared by every instance. It is read only when the form is
        /// built and when a button is tapped.
        /// </summary>
        public static IChannel HartChannel = null;

        public SDCRefForm() : base()
        {
            // Layout stays suspended while the controls are created and is resumed with false at
            // the end, so no layout pass runs per property change.
            this.SuspendLayout();

            this.lblTitle = new VALDENOR.Windows.Controls.ucLabel();
            this.lblTitle.Location = new System.Drawing.Point(0, 0);
            this.lblTitle.Size = new System.Drawing.Size(800, 136);
            this.lblTitle.Transparent = false;
            this.lblTitle.Font = new System.Drawing.Font("Arial", 24, FontStyle.Bold);
            this.lblTitle.IsDrawParentBackGround = true;
            this.lblTitle.ParentImage = ImagesManager.MainScreen.Top;
            // The text is drawn in the lower part of the title bar: 30 + 106 = 136 pixels, the
            // full label height.
            this.lblTitle.TextRect = new Rectangle(0, 30, 800, 106);
            this.lblTitle.Parent = this;
            this.lblTitle.Tapped += new EventHandler(this.lblTitle_Tapped);

            //上壓力標
            this.lblEIcon = new VALDENOR.Windows.Controls.ucIconButton();
            // The upper block spans y 160 to 380: the icon covers 160–220 and the value label
            // starts below it at 230.
            this.lblEIcon.Location = new System.Drawing.Point(109, 160);
            this.lblEIcon.Size = new System.Drawing.Size(60, 60);
            this.lblEIcon.BackColor = ThemesManager.Theme.MainScreenBackColor;
            this.lblEIcon.AutoAdjustmentFont = true;
            this.lblEIcon.Parent = this;
            this.lblEIcon.Image = ImagesManager.Channel.mAIn_Large;
            this.lblEIcon.Image = ImagesManager.Channel.mAIn_Large;

            //上壓力數值
            this.lblEValue = new VALDENOR.Windows.Controls.ucLabel();
            this.lblEValue.Location = new System.Drawing.Point(109, 230);
            this.lblEValue.Size = new System.Drawing.Size(583, 150);
            this.lblEValue.Transparent = false;
            this.lblEValue.Font = new System.Drawing.Font("Arial Narrow", 118, FontStyle.Bold);
            this.lblEValue.IsDrawParentBackGround = true;
            this.lblEValue.BackColor = ThemesManager.Theme.MainScreenBackColor;
            this.lblEValue.Alignment = Alignment.BottomCenter;
            this.lblEValue.AutoAdjustmentFont = true;
            this.lblEValue.Wrapped = false;
            this.lblEValue.Parent = this;

            //上壓力單位
            this.lblEUnit = new VALDENOR.Windows.Controls.ucLabel();
            // The unit label ends at x 462 + 230 = 692, matching the value label's right edge at
            // 109 + 583 = 692, so the unit is right-aligned over the number on the icon's row.
            this.lblEUnit.Location = new System.Drawing.Point(462, 165);
            this.lblEUnit.Size = new System.Drawing.Size(230, 50);
            this.lblEUnit.Transparent = false;
            this.lblEUnit.IsDrawParentBackGround = true;
            this.lblEUnit.BackColor = ThemesManager.Theme.MainScreenBackColor;
            this.lblEUnit.Font = new System.Drawing.Font("Arial", 36, FontStyle.Bold);
            this.lblEUnit.ForeColor = ThemesManager.Theme.MainScreenUnitClr;
            this.lblEUnit.AutoAdjustmentFont = true;
            this.lblEUnit.Wrapped = false;
            this.lblEUnit.Parent = this;
            this.lblEUnit.Alignment = Alignment.BottomCenter;

            this.IconLine = new VALDENOR.Windows.Controls.ucIconButton();
            this.IconLine.Size = new System.Drawing.Size(598, 8);
            // This divider at y 396 separates the upper block, which ends at 380, from the lower
            // block, which starts at 412.
            this.IconLine.Location = new System.Drawing.Point(100, 396);
            this.IconLine.Image = ImagesManager.MainScreen.SplitLine;
            this.IconLine.BackgroundImage = this._background;
            this.IconLine.Parent = this;

            //下壓力標
            this.lblPIcon = new VALDENOR.Windows.Controls.ucIconButton();
            // The lower block repeats the upper layout shifted down: icon and unit at 412, value
            // label from 477 to 627.
            this.lblPIcon.Location = new System.Drawing.Point(109, 412);
            this.lblPIcon.Size = new System.Drawing.Size(60, 60);
            this.lblPIcon.BackColor = ThemesManager.Theme.MainScreenBackColor;
            this.lblPIcon.AutoAdjustmentFont = true;
            this.lblPIcon.Parent = this;
            this.lblPIcon.Image = ImagesManager.Channel.Pressure_Large;
            this.lblPIcon.ActiveImage = ImagesManager.Channel.Pressure_Large;

            //下壓力數值
            this.lblPValue = new VALDENOR.Windows.Controls.ucLabel();
            this.lblPValue.Location = new System.Drawing.Point(109, 477);
            this.lblPValue.Size = new System.Drawing.Size(583, 150);
            this.lblPValue.Transparent = false;
            this.lblPValue.Font = new System.Drawing.Font("Arial Narrow", 118, FontStyle.Bold);
            this.lblPValue.IsDrawParentBackGround = true;
            this.lblPValue.BackColor = ThemesManager.Theme.MainScreenBackColor;
            this.lblPValue.Alignment = Alignment.BottomCenter;
            this.lblPValue.AutoAdjustmentFont = true;
            this.lblPValue.Wrapped = false;
            this.lblPValue.Parent = this;

            //下壓力單位
            this.lblPUnit = new VALDENOR.Windows.Controls.ucLabel();
            this.lblPUnit.Location = new System.Drawing.Point(462, 412);
            this.lblPUnit.Size = new System.Drawing.Size(230, 50);
            this.lblPUnit.Transparent = false;
            this.lblPUnit.IsDrawParentBackGround = true;
            this.lblPUnit.BackColor = ThemesManager.Theme.MainScreenBackColor;
            this.lblPUnit.Font = new System.Drawing.Font("Arial", 36, FontStyle.Bold);
            this.lblPUnit.ForeColor = ThemesManager.Theme.MainScreenUnitClr;
            this.lblPUnit.AutoAdjustmentFont = true;
            this.lblPUnit.Wrapped = false;
            this.lblPUnit.Parent = this;
            this.lblPUnit.Alignment = Alignment.BottomCenter;

            this.btnBack = new VALDENOR.Windows.Controls.ucIconButton();
            // Both buttons end at y 664 + 136 = 800. They split the 800-pixel width with a
            // 10-pixel gap: 0–395 for Back and 405–800 for this OK button below.
            this.btnBack.Location = new System.Drawing.Point(0, 664);
            this.btnBack.Size = new System.Drawing.Size(395, 136);
            this.btnBack.TransParent = false;
            this.btnBack.Image = ImagesManager.General.Back;
            this.btnBack.BackgroundImage = ImagesManager.General.LeftButtonBackGround;
            this.btnBack.BackgroundImageActive = ImagesManager.General.LeftButtonBackGroundActive;
            this.btnBack.IsUseLocationDrawBackbmp = false;
            this.btnBack.ImageRec = new Rectangle(290, 35, 40, 40);
            this.btnBack.Parent = this;
            this.btnBack.Tapped += new System.EventHandler(this.btnBack_Tapped);

            this.btnMenu = new VALDENOR.Windows.Controls.ucIconButton();
            this.btnMenu.Location = new System.Drawing.Point(405, 664);
            this.btnMenu.Size = new System.Drawing.Size(395, 136);
            this.btnMenu.TransParent = false;
            this.btnMenu.Image = ImagesManager.General.Ok;
            this.btnMenu.BackgroundImage = ImagesManager.General.RightButtonBackGround;
            this.btnMenu.BackgroundImageActive = ImagesManager.General.RightButtonBackGroundActive;
            this.btnMenu.IsUseLocationDrawBackbmp = false;
            this.btnMenu.ImageRec = new Rectangle(65, 35, 40, 40);
            this.btnMenu.Parent = this;
            this.btnMenu.Tapped += new System.EventHandler(this.btnMenu_Tapped);

            this.Title = StringsManager.GetString("Menu_HART_RefValue");

            // When the entity is online, the unit is filled at once but the value label stays
            // empty until the first process-value event. When it is offline, neither label is set
            // and no handler is attached.
            if (ChInfo.IPM.Entity.IsOnline)
            {
                this.lblPUnit.Text = ChInfo.IPM.Entity.UnitName;
                // Removing before adding leaves exactly one subscription from this form even if
                // the handler was already attached, so each change is applied once.
                ChInfo.IPM.Entity.OnProcessValueChanged -= IBM_Entity_OnProcessValueChanged;
                ChInfo.IPM.Entity.OnProcessValueChanged += IBM_Entity_OnProcessValueChanged;
            }

            if (HartChannel != null)
            {
                // The upper labels start empty and are filled only by the first tared-value event
                // after this subscription.
                HartChannel.OnTaredVarChanged -= HartChannel_OnTaredVarChanged;
                HartChannel.OnTaredVarChanged += HartChannel_OnTaredVarChanged;
            }
            this.ResumeLayout(false);
        }

        /// <summary>
        /// The value and unit come from the event's TVar argument, not from the channel. The writes
        /// run inside one UIThreadSafe delegate targeting this form, so both labels change together
        /// on the form's thread.
        /// </summary>
        private void HartChannel_OnTaredVarChanged(Channel.IChannel sender, VALDENOR.Module.Common.TVar value)
        {
            SelreFen.OS.UIHelper.UIThreadSafe(this, () =>
                {
                    this.lblEValue.Text = value.ValueText;
                    this.lblEUnit.Text = value.UnitName;
                });
        }

        /// <summary>
        /// Unlike the tared handler, this ignores its sender and re-reads PVText and UnitName from
        /// the shared entity inside the delegate. It shows the entity's values as they are when the
        /// delegate runs.
        /// </summary>
        private void IBM_Entity_OnProcessValueChanged(IChannel sender)
        {
            SelreFen.OS.UIHelper.UIThreadSafe(this, () =>
            {
                this.lblPValue.Text = ChInfo.IPM.Entity.PVText;
                this.lblPUnit.Text = ChInfo.IPM.Entity.UnitName;
            });
        }

        private void lblTitle_Tapped(object sender, EventArgs e)
        {
            this.TitleBarTapped(this);
        }

        /// <summary>
        /// Detaching first stops the static channel and the entity from keeping references to this
        /// form and calling into it after it closes. The entity is detached without checking
        /// IsOnline, which does nothing if it was never attached. A Cancel result then ends the
        /// modal dialog.
        /// </summary>
        private void btnBack_Tapped(object sender, EventArgs e)
        {
            if (HartChannel != null)
                HartChannel.OnTaredVarChanged -= HartChannel_OnTaredVarChanged;
            ChInfo.IPM.Entity.OnProcessValueChanged -= IBM_Entity_OnProcessValueChanged;
            this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        }
        /// <summary>
        /// The cleanup here is the same as for Back. Nothing is written to either source; the
        /// caller only learns that the result was OK.
        /// </summary>
        private void btnMenu_Tapped(object sender, EventArgs e)
        {
            if (HartChannel != null)
                HartChannel.OnTaredVarChanged -= HartChannel_OnTaredVarChanged;
            ChInfo.IPM.Entity.OnProcessValueChanged -= IBM_Entity_OnProcessValueChanged;
            this.DialogResult = System.Windows.Forms.DialogResult.OK;
        }
    }
}
