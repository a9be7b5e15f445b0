/*
 * Collects the run settings for a pressure test of the task's instrument and then starts that
 * test. The settings are the set points, the repeat count and the stroke, plus the readout format
 * and tapping for dial gauges. The constructor styles the controls and calls InitialForm.
 * InitialForm fills the fields from the instrument's saved TestInfo when it has one; otherwise it
 * uses the per-category settings and a stored set-point profile, or evenly spaced points. Control
 * handlers copy each change back into the matching field. The OK handler checks the reference
 * pressure module against the needed range and loads the electrical channel, configuring HART when
 * needed. It then saves settings and TestInfo, builds the running point list, shows the test form
 * modally and takes over its DialogResult.
 */
#region Using Directives
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Text;

using SelreFen.Application.Core;
using SelreFen.OS;
using VALDENOR.Core;
using VALDENOR.Windows.Forms;
using VALDENOR.Windows.Controls;
using VALDENOR.Windows.Helper;
using VALDENOR.Resources;
using VALDENOR.Resources.Strings;
using VALDENOR.UI.Components;
using VALDENOR.UI.Components.PopupForms;
using VALDENOR.Documenting.Common;
using VALDENOR.Documenting.Base;
using VALDENOR.Documenting.DataAccess;
using VALDENOR.Documenting.Instruments;
using VALDENOR.Module.Common;
using VALDENOR.Module.Base;
using VALDENOR.Module.Channels;
using VALDENOR.Module.Electricity;
using VALDENOR.Module.Pressure;
using VALDENOR.Module.Electricity.Channels;
using VALDENOR.Module.Electricity.Hart;
using VALDENOR.UI.Documenting.Test;
using VALDENOR.FieldBus.HART.Device;
using VALDENOR.UI.Documenting.RunInfoProfile;
using VALDENOR.UI.HART;
#endregion

namespace VALDENOR.UI.Documenting.RunInfo
{
    public class RunInfoForm : ucForm
    {
        #region Instance Declaration

        VALDENOR.UI.Components.ucTitleBar titleBar;
        VALDENOR.Windows.Controls.ucListItem liSetPoints;
        VALDENOR.Windows.Controls.ucListOptionsItem liRepeats;
        VALDENOR.Windows.Controls.ucListOptionsItem liStroke;
        VALDENOR.Windows.Controls.ucLabel lblSetPoints;
        VALDENOR.Windows.Controls.ucLabel lblPointsCount;
        VALDENOR.Windows.Controls.ucListOptionsItem liReadoutFormat;
        VALDENOR.Windows.Controls.ucButton btnOK;
        VALDENOR.Windows.Controls.ucButton btnCancel;

        /// <summary>
        /// Scrolling container for every list item and both set-point labels; the designer places
        /// the items at y = 50, 170, 250, 330 and 410.
        /// </summary>
        protected VALDENOR.Windows.Controls.ucPanel pnl;

        /// <summary>
        /// Shown only for dial gauges; its switch state decides between TappingTestForm and
        /// TypicalTestForm when OK is tapped.
        /// </summary>
        VALDENOR.Windows.Controls.ucListOnOffItem liTapping;

        private System.ComponentModel.IContainer components = null;

        #endregion

        #region Properties

        //Background Image
        Image _background = ImagesManager.MainScreen.BackGround;

        /// <summary>
        /// Read through _task, so it can only be used once the constructor has assigned _task.
        /// </summary>
        VALDENOR.Documenting.Instruments.Instrument UUT { get { return _task.Instrument; } }


        /// <summary>
        /// The four category settings objects below are the static instances exposed by their
        /// classes. InitialForm loads only the one for the task's category, and btnOK_Tapped saves
        /// only that same one.
        /// </summary>
        DialGaugeRunInfoSettings _dialGaugeSettings = DialGaugeRunInfoSettings.DialGaugeRunInfo;
        DigitalGaugeRunInfoSettings _digitalGaugeSettings = DigitalGaugeRunInfoSettings.DigitalGaugeRunInfo;
        TransmitterRunInfoSettings _transmitterSettings = TransmitterRunInfoSettings.TransmitterRunInfo;
        SwitchRunInfoSettings _switchSettings = SwitchRunInfoSettings.SwitchRunInfo;

        /// <summary>
        /// Set once in the constructor. Category, Instrument and Name are read from it throughout.
        /// </summary>
        VALDENOR.Documenting.TTask _task = null;

        /// <summary>
        /// The default of 5 is always overwritten in the gauge and transmitter branches of
        /// InitialForm. The edit form's callback replaces it again, so it normally matches
        /// _setPoints.Count.
        /// </summary>
        int _setPointsCount = 5;
        /// <summary>
        /// Replaced by a new list from GetConfigTestPoints, GetTestPoints or the edit form. In the
        /// TestInfo branch it is cleared and refilled instead, so it never becomes the saved
        /// settings' own list.
        /// </summary>
        List<VALDENOR.Documenting.Base.TPoint> _setPoints = new List<VALDENOR.Documenting.Base.TPoint>();
        /// <summary>
        /// Kept 1-based. liRepeats offers "1", "2" and "3", so the option index is _repeat - 1
        /// (repeat 3 is index 2) and the handler adds 1 back.
        /// </summary>
        ushort _repeat = 1;
        /// <summary>
        /// The enum's integer value is used directly as liStroke's option index. Its order must
        /// therefore match the option order given in InitializeComponent.
        /// </summary>
        Stroke _stroke = Stroke.Oneway;
        /// <summary>
        /// Same index-to-enum cast as _stroke, against liReadoutFormat's two options; only dial
        /// gauges read or save it.
        /// </summary>
        ReadoutFormatType _readoutFormat = ReadoutFormatType.Value;
        /// <summary>
        /// Only dial gauges read or save this flag; it picks TappingTestForm over TypicalTestForm.
        /// </summary>
        bool _tapping = false;
        /// <summary>
        /// Read from the transmitter in InitialForm. Analog selects a current or voltage input
        /// channel, and any other type takes the HART path.
        /// </summary>
        TransmitterType _transmitterType = TransmitterType.Analog;
        /// <summary>
        /// Picks which HART item is processed and whether the transfer function must match the
        /// instrument.
        /// </summary>
        HARTProcessType _HARTProcessType = HARTProcessType.None;
        /// <summary>
        /// Starts unsignaled. Entity_OnHartDeviceConnected sets it and ConfigHART waits on it; an
        /// AutoResetEvent clears itself after releasing one wait.
        /// </summary>
        System.Threading.AutoResetEvent _hartConnectedEvent = new System.Threading.AutoResetEvent(false);
        #endregion

        #region Constructor
        /// <summary>
        /// Builds the controls, styles them and fills them from the task's instrument. Controls
        /// must exist before styling, and _task must be set before InitialForm reads it.
        /// </summary>
        public RunInfoForm(VALDENOR.Documenting.TTask task)
        {
            InitializeComponent();

            _task = task;

            // Layout is suspended while many visual properties change and resumed once at the end.
            SuspendLayout();

            titleBar.Title = StringsManager.GetString(StringKey.ExecutionInfo);
            titleBar.Style = TitleBarStyle.Task;

            // Tapping the title bar hands this form to the control-center callback; see
            // titleBar_Tapped.
            titleBar.Tapped += new EventHandler(titleBar_Tapped);
            pnl.BackColor = ThemesManager.Theme.MainScreenBackColor;
            pnl.Image = ImagesManager.MainScreen.TaskNewPanelBack;
            // Overrides the designer's false, so the panel uses the arc-style scroll bar.
            pnl.IsArcScrollBar = true;

            lblSetPoints.Alignment = Alignment.MiddleCenter;
            lblSetPoints.Transparent = false;
            lblSetPoints.BackColor = ThemesManager.Theme.MainScreenBackColor;
            lblPointsCount.Transparent = false;
            lblPointsCount.BackColor = ThemesManager.Theme.MainScreenBackColor;
            // Replaces default drawing of the set-point list with liSetpoints_OnDrawItem, which
            // shrinks the font until the point text fits.
            liSetPoints.OnDrawItem = new ucListItem.OnDrawItemHandler(liSetpoints_OnDrawItem);

            btnCancel.ActiveImage = ImagesManager.Control.Cancel_Active;
            btnCancel.Image = ImagesManager.Control.Cancel;
            btnOK.Image = ImagesManager.Control.Ok;
            btnOK.ActiveImage = ImagesManager.Control.Ok_Active;

            // Must run after the styling above so that the values it pushes into the controls are
            // shown.
            InitialForm();

            ResumeLayout(false);
        }
        #endregion

        #region Disponse

        /// <summary>
        /// Disposes the designer container when disposing is true, then lets the base form release
        /// its own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Creates and lays out the controls. Headings and option texts are given as localization
        /// keys, and liReadoutFormat and liTapping start hidden until InitialForm shows them for
        /// dial gauges.
        /// </summary>
        private void InitializeComponent()
        {
            this.titleBar = new VALDENOR.UI.Components.ucTitleBar();
            this.liSetPoints = new VALDENOR.Windows.Controls.ucListItem();
            this.liRepeats = new VALDENOR.Windows.Controls.ucListOptionsItem();
            this.liStroke = new VALDENOR.Windows.Controls.ucListOptionsItem();
            this.lblSetPoints = new VALDENOR.Windows.Controls.ucLabel();
            this.lblPointsCount = new VALDENOR.Windows.Controls.ucLabel();
            this.liReadoutFormat = new VALDENOR.Windows.Controls.ucListOptionsItem();
            this.btnOK = new VALDENOR.Windows.Controls.ucButton();
            this.btnCancel = new VALDENOR.Windows.Controls.ucButton();
            this.pnl = new VALDENOR.Windows.Controls.ucPanel();
            this.liTapping = new VALDENOR.Windows.Controls.ucListOnOffItem();
            this.pnl.SuspendLayout();
            this.SuspendLayout();
            // 
            // titleBar
            // 
            this.titleBar.Location = new System.Drawing.Point(0, 0);
            this.titleBar.Name = "titleBar";
            this.titleBar.TabIndex = 0;
            this.titleBar.Title = "";
            // 
            // liSetPoints
            // 
            this.liSetPoints.LocalizableHeadTextKeyword = "";
            this.liSetPoints.Location = new System.Drawing.Point(0, 50);
            this.liSetPoints.Name = "liSetPoints";
            this.liSetPoints.Size = new System.Drawing.Size(550, 120);
            this.liSetPoints.TabIndex = 1;
            this.liSetPoints.Tapped += new System.EventHandler(this.liSetPoints_Tapped);
            // 
            // liRepeats
            // 
            this.liRepeats.Border = true;
            this.liRepeats.BorderColor = System.Drawing.Color.FromArgb(0, 69, 144);
            this.liRepeats.HeadText = "AutoStep_CycleCount";
            this.liRepeats.LocalizableHeadTextKeyword = "AutoStep_CycleCount";
            this.liRepeats.LocalizeableOptionsTextKeywords = null;
            this.liRepeats.Location = new System.Drawing.Point(0, 170);
            this.liRepeats.Name = "liRepeats";
            this.liRepeats.OptionCount = 3;
            this.liRepeats.OptionsTexts = new string[] {
                "1",
                "2",
                "3"};
            this.liRepeats.ParentBackground = null;
            this.liRepeats.Size = new System.Drawing.Size(550, 80);
            this.liRepeats.TabIndex = 2;
            this.liRepeats.OnOptionsSelectedChanged += new VALDENOR.Windows.Controls.OnOptionsSelectedChangedHandler(this.liRepeats_OnOptionsSelectedChanged);
            // 
            // liStroke
            // 
            this.liStroke.Border = true;
            this.liStroke.BorderColor = System.Drawing.Color.FromArgb(0, 69, 144);
            this.liStroke.HeadText = "AutoStep_Stroke";
            this.liStroke.LocalizableHeadTextKeyword = "AutoStep_Stroke";
            this.liStroke.LocalizeableOptionsTextKeywords = new string[] {
                "Stroke_RoundTrip",
                "Stroke_Oneway"};
            this.liStroke.Location = new System.Drawing.Point(0, 250);
            this.liStroke.Name = "liStroke";
            this.liStroke.OptionsTexts = new string[] {
                "Stroke_RoundTrip",
                "Stroke_Oneway"};
            this.liStroke.ParentBackground = null;
            this.liStroke.Size = new System.Drawing.Size(550, 80);
            this.liStroke.TabIndex = 3;
            this.liStroke.OnOptionsSelectedChanged += new VALDENOR.Windows.Controls.OnOptionsSelectedChangedHandler(this.liStroke_OnOptionsSelectedChanged);
            // 
            // lblSetPoints
            // 
            this.lblSetPoints.LocalizableTextKeyword = "SetPoints";
            this.lblSetPoints.Location = new System.Drawing.Point(0, 0);
            this.lblSetPoints.Name = "lblSetPoints";
            this.lblSetPoints.Size = new System.Drawing.Size(300, 50);
            this.lblSetPoints.TabIndex = 4;
            this.lblSetPoints.Text = "SetPoints";
            this.lblSetPoints.TextImageRelationStyle = VALDENOR.Windows.Helper.TextImageRelationStyle.ImageBeforeText;
            this.lblSetPoints.Transparent = false;
            // 
            // lblPointsCount
            // 
            this.lblPointsCount.Location = new System.Drawing.Point(350, 0);
            this.lblPointsCount.Name = "lblPointsCount";
            this.lblPointsCount.Size = new System.Drawing.Size(200, 50);
            this.lblPointsCount.TabIndex = 5;
            this.lblPointsCount.TextImageRelationStyle = VALDENOR.Windows.Helper.TextImageRelationStyle.ImageBeforeText;
            this.lblPointsCount.Transparent = false;
            // 
            // liReadoutFormat
            // 
            this.liReadoutFormat.Border = true;
            this.liReadoutFormat.BorderColor = System.Drawing.Color.FromArgb(0, 69, 144);
            this.liReadoutFormat.HeadText = "ReadoutFormat";
            this.liReadoutFormat.LocalizableHeadTextKeyword = "ReadoutFormat";
            this.liReadoutFormat.LocalizeableOptionsTextKeywords = new string[] {
                "ReadoutFormat_Value",
                "ReadoutFormat_Scale"};
            this.liReadoutFormat.Location = new System.Drawing.Point(0, 330);
            this.liReadoutFormat.Name = "liReadoutFormat";
            this.liReadoutFormat.OptionsTexts = new string[] {
                "ReadoutFormat_Value",
                "ReadoutFormat_Scale"};
            this.liReadoutFormat.ParentBackground = null;
            this.liReadoutFormat.Size = new System.Drawing.Size(550, 80);
            this.liReadoutFormat.TabIndex = 7;
            this.liReadoutFormat.Visible = false;
            this.liReadoutFormat.OnOptionsSelectedChanged += new VALDENOR.Windows.Controls.OnOptionsSelectedChangedHandler(this.liReadoutFormat_OnOptionsSelectedChanged);
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(400, 679);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(400, 121);
            this.btnOK.TabIndex = 28;
            this.btnOK.TransParent = false;
            this.btnOK.Tapped += new System.EventHandler(this.btnOK_Tapped);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(0, 679);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(400, 121);
            this.btnCancel.TabIndex = 27;
            this.btnCancel.TransParent = false;
            this.btnCancel.Tapped += new System.EventHandler(this.btnCancel_Tapped);
            // 
            // pnl
            // 
            this.pnl.AutoScroll = true;
            this.pnl.Controls.Add(this.liTapping);
            this.pnl.Controls.Add(this.liSetPoints);
            this.pnl.Controls.Add(this.liRepeats);
            this.pnl.Controls.Add(this.liStroke);
            this.pnl.Controls.Add(this.liReadoutFormat);
            this.pnl.Controls.Add(this.lblSetPoints);
            this.pnl.Controls.Add(this.lblPointsCount);
            this.pnl.IsArcScrollBar = false;
            this.pnl.Location = new System.Drawing.Point(125, 150);
            this.pnl.Name = "pnl";
            this.pnl.Size = new System.Drawing.Size(675, 500);
            // 
            // liTapping
            // 
            this.liTapping.HeadText = "Tapping";
            this.liTapping.LocalizableHeadTextKeyword = "Tapping";
            this.liTapping.Location = new System.Drawing.Point(0, 410);
            this.liTapping.Name = "liTapping";
            this.liTapping.Size = new System.Drawing.Size(550, 80);
            this.liTapping.SwitchState = false;
            this.liTapping.TabIndex = 8;
            this.liTapping.Visible = false;
            this.liTapping.Tapped += new System.EventHandler(this.liTapping_Tapped);
            // 
            // RunInfoForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(800, 800);
            this.Controls.Add(this.pnl);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.titleBar);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "RunInfoForm";
            this.Text = "RunInfoForm";
            this.pnl.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Fills the fields and controls for the task's category, which must be one of the four
        /// handled cases. Saved TestInfo on the instrument takes precedence over the remembered
        /// category settings.
        /// </summary>
        private void InitialForm()
        {
            switch (_task.Category)
            {
                case VALDENOR.Documenting.Common.InstrumentCategory.PressureDialGauge:
                    // Only dial gauges show the readout-format and tapping items.
                    liReadoutFormat.Visible = liTapping.Visible = true;
                    // Loaded before either branch, because the else branch reads from it and OK
                    // later saves it.
                    _dialGaugeSettings.Load();
                    if (_task.Instrument.TestInfo != null)
                    {
                        // Relies on a dial gauge's ProcessSetting being the dial-specific type,
                        // which also carries the readout format and tapping.
                        TDialGaugeProcessTestSettings dialSetting = _task.Instrument.TestInfo.ProcessSetting as TDialGaugeProcessTestSettings;

                        _setPointsCount = dialSetting.TestPointList.Count;

                        _setPoints.Clear();
                        _setPoints.AddRange(dialSetting.TestPointList);
                        _repeat = dialSetting.Repeats;
                        _stroke = dialSetting.ProcessMode;
                        _readoutFormat = dialSetting.ReadoutFormat;
                        _tapping = dialSetting.TapEnable;
                    }
                    else
                    {
                        // Only a provisional value: whichever list is chosen next sets the final
                        // count a few lines below.
                        _setPointsCount = _dialGaugeSettings.SetPointsCount;
                        // A stored profile for the same category, unit, pressure type and range
                        // wins. GetConfigTestPoints always assigns a new list, empty on a miss,
                        // and the fallback then replaces it with evenly spaced points. Example:
                        // range 0 to 10 with 5 points gives 0, 2.5, 5, 7.5 and 10.
                        if (!this.GetConfigTestPoints(this.UUT as VALDENOR.Documenting.Instruments.PressureInstrument, out _setPoints))
                            _setPoints = this.GetTestPoints(_task.Instrument.InputRange, _dialGaugeSettings.SetPointsCount);
                        // Takes the count from the list actually chosen, since a profile may hold
                        // a different number of points than the settings.
                        _setPointsCount = _setPoints.Count;
                        _repeat = _dialGaugeSettings.Repeat;
                        _stroke = _dialGaugeSettings.Stroke;
                        _readoutFormat = _dialGaugeSettings.ReadoutFormat;
                        _tapping = _dialGaugeSettings.Tapping;
                    }
                    // Pushes the fields into the controls. Enum values become option indices
                    // directly, and repeats shift from 1-based to 0-based.
                    liReadoutFormat.SelectedIndex = (int)_readoutFormat;
                    liTapping.SwitchState = _tapping;
                    lblPointsCount.Text = _setPointsCount.ToString();
                    liSetPoints.HeadText = this.ConvertToText(_setPoints);
                    liRepeats.SelectedIndex = _repeat - 1;
                    liStroke.SelectedIndex = (int)_stroke;
                    break;
                case VALDENOR.Documenting.Common.InstrumentCategory.PressureDigitalGauge:
                    // Digital gauges keep the readout format and tapping at their field defaults;
                    // neither is saved for them.
                    liReadoutFormat.Visible = liTapping.Visible = false;
                    _digitalGaugeSettings.Load();
                    if (_task.Instrument.TestInfo != null)
                    {
                        TProcessTestSettings setting = _task.Instrument.TestInfo.ProcessSetting;

                        _setPointsCount = setting.TestPointList.Count;

                        _setPoints.Clear();
                        _setPoints.AddRange(setting.TestPointList);
                        _repeat = setting.Repeats;
                        _stroke = setting.ProcessMode;
                    }
                    else
                    {
                        _setPointsCount = _digitalGaugeSettings.SetPointsCount;
                        if (!this.GetConfigTestPoints(this.UUT as VALDENOR.Documenting.Instruments.PressureInstrument, out _setPoints))
                            _setPoints = this.GetTestPoints(_task.Instrument.InputRange, _digitalGaugeSettings.SetPointsCount);
                        _setPointsCount = _setPoints.Count;
                        _repeat = _digitalGaugeSettings.Repeat;
                        _stroke = _digitalGaugeSettings.Stroke;
                    }

                    lblPointsCount.Text = _setPointsCount.ToString();
                    liSetPoints.HeadText = this.ConvertToText(_setPoints);
                    liRepeats.SelectedIndex = _repeat - 1;
                    liStroke.SelectedIndex = (int)_stroke;
                    break;
                case VALDENOR.Documenting.Common.InstrumentCategory.PressureTransmitter:
                    liReadoutFormat.Visible = liTapping.Visible = false;
                    _transmitterSettings.Load();
                    // Both values come from the instrument as a PressureTransmitter and are read
                    // only when OK is tapped.
                    _transmitterType = (this.UUT as VALDENOR.Documenting.Instruments.PressureTransmitter).TransmitterType;
                    _HARTProcessType = (this.UUT as VALDENOR.Documenting.Instruments.PressureTransmitter).HartProcessType;
                    if (_task.Instrument.TestInfo != null)
                    {
                        TProcessTestSettings setting = _task.Instrument.TestInfo.ProcessSetting;

                        _setPointsCount = setting.TestPointList.Count;

                        _setPoints.Clear();
                        _setPoints.AddRange(setting.TestPointList);
                        _repeat = setting.Repeats;
                        _stroke = setting.ProcessMode;
                    }
                    else
                    {
                        _setPointsCount = _transmitterSettings.SetPointsCount;
                        if (!this.GetConfigTestPoints(this.UUT as VALDENOR.Documenting.Instruments.PressureInstrument, out _setPoints))
                            _setPoints = this.GetTestPoints(_task.Instrument.InputRange, _transmitterSettings.SetPointsCount);
                        _setPointsCount = _setPoints.Count;
                        _repeat = _transmitterSettings.Repeat;
                        _stroke = _transmitterSettings.Stroke;
                    }


                    lblPointsCount.Text = _setPointsCount.ToString();
                    liSetPoints.HeadText = this.ConvertToText(_setPoints);
                    liRepeats.SelectedIndex = _repeat - 1;
                    liStroke.SelectedIndex = (int)_stroke;
                    break;
                case VALDENOR.Documenting.Common.InstrumentCategory.PressureSwitch:
                    // A switch test uses only the repeat count. Every other item is hidden and
                    // liRepeats moves to the top of the panel.
                    lblPointsCount.Visible = lblSetPoints.Visible = liSetPoints.Visible = liStroke.Visible = liReadoutFormat.Visible = liTapping.Visible = false;
                    liRepeats.Location = new Point(0, 0);
                    _switchSettings.Load();
                    if (_task.Instrument.TestInfo != null)
                    {
                        TProcessTestSettings setting = _task.Instrument.TestInfo.ProcessSetting;
                        // Set points, stroke, readout and tapping are not loaded for switches;
                        // _stroke keeps its default and is passed on unchanged at OK.
                        _repeat = setting.Repeats;
                    }
                    else
                    {
                        _repeat = _switchSettings.Repeat;
                    }
                    liRepeats.SelectedIndex = _repeat - 1;
                    break;
            }

        }

        /// <summary>
        /// Draws the comma-separated point text centred in the item. It steps the font down by one
        /// point while the measured height exceeds 95% of the item height, and stops once the size
        /// is below 9.
        /// </summary>
        private void liSetpoints_OnDrawItem(ucListItem listItem, Graphics g)
        {
            string text = listItem.HeadText;
            Rectangle bounds = listItem.ClientRectangle;

            if (!string.IsNullOrEmpty(text))
            {
                Font font = listItem.Font;
                Size size = Native.MeasureString(listItem.Handle, text, bounds, font);

                // Marks whether the current font was created here. The item's own Font is never
                // disposed; each font created here is disposed once it is replaced or the drawing
                // ends. Example from 14 pt needing three steps: 13 and 12 are disposed in the loop
                // and 11 after drawing.
                bool fontChanged = false;
                Font backFont = null;
                while (size.Height > listItem.Height * 0.95f)
                {
                    if (font.Size < 9)
                    {
                        size = Native.MeasureString(listItem.Handle, text, bounds, font);
                        break;
                    }

                    backFont = font;
                    font = new Font(backFont.Name, backFont.Size - 1, backFont.Style);

                    if (fontChanged)
                    {
                        backFont.Dispose();
                        backFont = null;
                    }
                    else
                    {
                        fontChanged = true;
                    }
                    size = Native.MeasureString(listItem.Handle, text, bounds, font);
                }

                // Centres the measured block. Example: bounds of 550 by 120 and text of 300 by 40
                // give an offset of (125, 40) and a 300 by 40 rectangle.
                int x = (bounds.Width - size.Width) / 2;
                int y = (bounds.Height - size.Height) / 2;
                bounds = new Rectangle(bounds.Left + x, bounds.Top + y, bounds.Width > size.Width ? size.Width : bounds.Width, size.Height);

                StringFormat format = new StringFormat();
                // NoClip lets text that still overflows at the smallest font be drawn past the
                // rectangle rather than cut off.
                format.FormatFlags = StringFormatFlags.NoClip;
                format.Alignment = StringAlignment.Near;
                format.LineAlignment = StringAlignment.Near;

                SolidBrush brush = new SolidBrush(listItem.ForeColor);
                g.DrawString(text, font, brush, new RectangleF(bounds.X, bounds.Y, bounds.Width, bounds.Height), format);
                brush.Dispose();
                if (fontChanged) { font.Dispose(); font = null; }
            }
        }

        /// <summary>
        /// Opens the point editor modelessly with the range limits, decimals, unit and current
        /// values. The callback replaces the list only when the editor reports success; rebuilt
        /// points use range.Decimals, one fewer than generated or profile points.
        /// </summary>
        private void liSetPoints_Tapped(object sender, EventArgs e)
        {
            TRange range = _task.Instrument.InputRange;
            var pointsEditForm = new PointListEditForm(range.LRV, range.URV, range.Decimals, range.Unit, this._setPoints.ConvertAll<double>(x => x.SetValue.ToDouble()));
            pointsEditForm.ModalessFormResult = delegate(object entity, bool result)
            {
                if (result)
                {
                    _setPointsCount = pointsEditForm.PointsCount;
                    _setPoints = pointsEditForm.PointList.ConvertAll<VALDENOR.Documenting.Base.TPoint>(x => new VALDENOR.Documenting.Base.TPoint(x, range.Decimals));
                    lblPointsCount.Text = this._setPointsCount.ToString();
                    liSetPoints.HeadText = ConvertToText(_setPoints);
                }
            };

            pointsEditForm.Show();
        }

        private void liRepeats_OnOptionsSelectedChanged(object sender, EventArgs e)
        {
            // Option index 0 means one repeat, so "3" at index 2 gives 3.
            _repeat = (ushort)(liRepeats.SelectedIndex + 1);
        }

        private void liStroke_OnOptionsSelectedChanged(object sender, EventArgs e)
        {
            _stroke = (Stroke)liStroke.SelectedIndex;
        }

        private void liReadoutFormat_OnOptionsSelectedChanged(object sender, EventArgs e)
        {
            this._readoutFormat = (ReadoutFormatType)liReadoutFormat.SelectedIndex;
        }

        private void liTapping_Tapped(object sender, EventArgs e)
        {
            // The item has already toggled its switch state when Tapped fires, so the new state is
            // copied.
            _tapping = liTapping.SwitchState;
        }

        private void btnCancel_Tapped(object sender, EventArgs e)
        {
            // Setting DialogResult closes the form when it is shown modally, without saving
            // anything.
            DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// Starts the test. An unfit reference module, a channel that fails to load or a declined
        /// HART step returns early with this form still open. Otherwise everything is saved, the
        /// test form runs modally and its result becomes this form's result.
        /// </summary>
        private void btnOK_Tapped(object sender, EventArgs e)
        {
            // Points are written to the set-point profile before validation, so they are kept even
            // when the run is refused below.
            if (this.UUT.InputRange.Unit is PressureUnit && UUT.InstrumentCategory != InstrumentCategory.PressureSwitch)
                SaveConfigTestPoints(this.UUT as VALDENOR.Documenting.Instruments.PressureInstrument, this._setPoints);

            IChannel pmm = null;
            IChannel emm = null;


            TRunningPointList runningList;
            TRunningInfo runningInfo;
            TestForm testform = null;

            #region IPM Compatibility Validation

            PressureType pType = (this.UUT as VALDENOR.Documenting.Instruments.PressureInstrument).PType;
            PressureUnit pUnit = this.UUT.InputRange.Unit as PressureUnit;
            TValue min = 0;
            TValue max = 0;
            // A switch needs the reference to cover its whole input range; the other categories
            // need only the span of their set points.
            if (this._task.Category == VALDENOR.Documenting.Common.InstrumentCategory.PressureSwitch)
            {
                min = this._task.Instrument.InputRange.LRV;
                max = this._task.Instrument.InputRange.URV;
            }
            else
            {
                // Scans the set points for their extremes, comparing as float. Example: 0, 2.5 and
                // 10 give min 0 and max 10. With no points, both stay 0.
                for (int i = 0; i < _setPoints.Count; i++)
                {
                    if (i == 0)
                    {
                        min = max = _setPoints[0].SetValue;
                    }
                    else
                    {
                        if ((float)_setPoints[i].SetValue < (float)min) min = _setPoints[i].SetValue;
                        if ((float)_setPoints[i].SetValue > (float)max) max = _setPoints[i].SetValue;
                    }
                }
            }
            // On failure a warning is shown and the method returns before any channel is loaded or
            // settings saved.
            if (!IsIPMFit(min.Value, max.Value, pType, pUnit))
            {
                GlobalPopupManager.ShowMessagePopup(StringsManager.GetString(StringKey.NoSuitableRef), 
                    StringsManager.GetString(StringKey.Task_Title), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            #endregion

            pmm = IPM.Entity;

            if (_task.Category == VALDENOR.Documenting.Common.InstrumentCategory.PressureTransmitter)
            {
                if (_transmitterType == TransmitterType.Analog)
                {
                    // An analog transmitter with an output in mA is measured on the current input;
                    // any other output unit uses the voltage input.
                    if (this.UUT.OutputRange.Unit == ElectricUnit.mA)
                    {
                        if (!Electricity.Entity.LoadChannel(Electricity.MeasurementChannelDic[ChannelFunctionType.AIcI])) return;
                        emm = Electricity.MeasurementChannelDic[ChannelFunctionType.AIcI];
                    }
                    else
                    {
                        if (!Electricity.Entity.LoadChannel(Electricity.MeasurementChannelDic[ChannelFunctionType.AIcV])) return;
                        emm = Electricity.MeasurementChannelDic[ChannelFunctionType.AIcV];
                    }
                }
                else
                {
                    // The HART channel is loaded before ConfigHART talks to the device; a load
                    // failure gives the error sound, unlike the analog paths.
                    if (!Electricity.Entity.LoadChannel(Electricity.MeasurementChannelDic[ChannelFunctionType.HartPv]))
                    {
                        Sound.Error();
                        return;
                    }
                    if (!ConfigHART()) return;
                    emm = Electricity.MeasurementChannelDic[ChannelFunctionType.HartPv];
                }
            }
            else if (_task.Category == VALDENOR.Documenting.Common.InstrumentCategory.PressureSwitch)
            {
                // The switch channel's range depends on the switch category: NPN and PNP have
                // their own ranges, and every other category uses SwitchNormal.
                EMSwitchChannel ec = (Electricity.MeasurementChannelDic[ChannelFunctionType.SWT] as EMSwitchChannel);
                TRange range = ec.SwitchNormal;
                if ((_task.Instrument as PressureSwitch).SwitchCategory == SwitchCategory.NPN)
                    range = ec.SwitchNPN;
                else if ((_task.Instrument as PressureSwitch).SwitchCategory == SwitchCategory.PNP)
                    range = ec.SwitchPNP;
                if (!Electricity.Entity.LoadChannel(ec, range)) return;
                emm = ec;
            }
            else
            {
                // Gauges have no electrical output, so the reading side is an IndicationChannel
                // built from the task name and input range.
                emm = new IndicationChannel(this._task.Name, this._task.Instrument.InputRange);
            }

            // Each branch saves the category settings, stores new TestInfo on the instrument
            // through InstrumentTableManager, and builds the running list and test form.
            TTestInfo setStageInfo = null;
            switch (this._task.Category)
            {
                case VALDENOR.Documenting.Common.InstrumentCategory.PressureDialGauge:
                    _dialGaugeSettings.SetPointsCount = this._setPointsCount;
                    _dialGaugeSettings.Repeat = _repeat;
                    _dialGaugeSettings.Stroke = _stroke;
                    _dialGaugeSettings.ReadoutFormat = _readoutFormat;
                    _dialGaugeSettings.Tapping = _tapping;
                    _dialGaugeSettings.Save();

                    PressureDialGauge dial = this._task.Instrument as PressureDialGauge;
                    setStageInfo = new TTestInfo(new TDialGaugeProcessTestSettings(_repeat, _stroke, 1, 1, 1, _readoutFormat, _tapping, _setPoints));
                    dial.TestInfo = setStageInfo;
                    InstrumentTableManager.Update(dial);

                    // The point list is bounded by the full double range.
                    runningList = new TRunningPointList(this._setPoints, _stroke, _repeat, 1, 1, 1, double.MinValue, double.MaxValue);
                    runningInfo = new TRunningInfo(null, _task, runningList, pmm, emm);
                    if (this._tapping)
                        testform = new TappingTestForm(runningInfo);
                    else
                        testform = new TypicalTestForm(runningInfo);
                    break;
                case VALDENOR.Documenting.Common.InstrumentCategory.PressureDigitalGauge:
                    _digitalGaugeSettings.SetPointsCount = this._setPointsCount;
                    _digitalGaugeSettings.Repeat = _repeat;
                    _digitalGaugeSettings.Stroke = _stroke;
                    _digitalGaugeSettings.Save();

                    PressureDigitalGauge digital = this._task.Instrument as PressureDigitalGauge;
                    setStageInfo = new TTestInfo(new TProcessTestSettings(_repeat, _stroke, 1, 1, 1, _setPoints));
                    digital.TestInfo = setStageInfo;
                    InstrumentTableManager.Update(digital);

                    runningList = new TRunningPointList(this._setPoints, _stroke, _repeat, 1, 1, 1, double.MinValue, double.MaxValue);
                    runningInfo = new TRunningInfo(null, _task, runningList, pmm, emm);
                    testform = new TypicalTestForm(runningInfo);
                    break;
                case VALDENOR.Documenting.Common.InstrumentCategory.PressureTransmitter:
                    _transmitterSettings.SetPointsCount = this._setPointsCount;
                    _transmitterSettings.Repeat = _repeat;
                    _transmitterSettings.Stroke = _stroke;
                    _transmitterSettings.Save();

                    PressureTransmitter transmitter = this._task.Instrument as PressureTransmitter;
                    setStageInfo = new TTestInfo(new TProcessTestSettings(_repeat, _stroke, 1, 1, 1, _setPoints));
                    transmitter.TestInfo = setStageInfo;
                    InstrumentTableManager.Update(transmitter);

                    runningList = new TRunningPointList(this._setPoints, _stroke, _repeat, 1, 1, 1, double.MinValue, double.MaxValue);
                    runningInfo = new TRunningInfo(null, _task, runningList, pmm, emm);
                    testform = new TypicalTestForm(runningInfo);
                    break;
                case VALDENOR.Documenting.Common.InstrumentCategory.PressureSwitch:
                    _switchSettings.Repeat = _repeat;
                    _switchSettings.Save();

                    PressureSwitch pressureSwitch = this._task.Instrument as PressureSwitch;
                    // The switch's TestInfo carries no points, only the repeat count and the
                    // default stroke.
                    setStageInfo = new TTestInfo(new TProcessTestSettings(_repeat, _stroke, 1, 1, 1, null));
                    pressureSwitch.TestInfo = setStageInfo;
                    InstrumentTableManager.Update(pressureSwitch);

                    // A switch runs a single contact point built from the instrument's SetPoint,
                    // moving upward within its input range.
                    TContactRunningPoint spRunningPoint = new TContactRunningPoint(pressureSwitch.SetPoint, 0, ProcessDirection.UP, 0, false, pressureSwitch.InputRange.LRV, pressureSwitch.InputRange.URV, 5);
                    runningList = new TRunningPointList(spRunningPoint);
                    runningInfo = new TRunningInfo(null, _task, runningList, pmm, emm);
                    testform = new SwitchTestForm(runningInfo);
                    break;
            }

            // Blocks until the test form closes. Its result is copied to this form, which closes
            // it with the same outcome the test reported.
            DialogResult r = testform.ShowDialog();
            testform.Dispose();
            DialogResult = r;
        }

        /// <summary>
        /// Makes sure a HART device is connected, offers to align its unit, range and transfer
        /// function with the instrument, then selects the value to process. Returns false if the
        /// user declines any step, no device connects or a write fails.
        /// </summary>
        bool ConfigHART()
        {
            // The connection steps run only when no HART device is connected yet; a connected
            // device goes straight to the range check.
            if (!HartService.Entity.IsHartConnected)
            {
                if (GlobalPopupManager.ShowMessagePopup(StringsManager.GetString(StringKey.AskToConnectHART), "HART", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    // The handler is attached before polling and reading start, so a connection
                    // reported during either still sets the event.
                    HartService.Entity.OnHartDeviceConnected += new OnDeviceConnectedEventHandler(Entity_OnHartDeviceConnected);
                    PollingForm pf = new PollingForm();
                    if (pf.ShowDialog() != DialogResult.OK)
                    {
                        pf.Dispose();
                        return false;
                    }
                    pf.Dispose();
                }
                else
                {
                    return false;
                }
                // Starts reading from the device; the wait below relies on this raising the
                // connected event.
                HartService.Entity.StartToReadHart(false);

                Guid popupID = GlobalPopupManager.ShowSplashingPopup(StringsManager.GetString(StringKey.HARTConnectting), "HART");
                // Waits at most 10 000 ms, as the quick test does, for the handler to report a
                // connected device. The splash popup stays up until then.
                bool connected = _hartConnectedEvent.WaitOne(10000, false);
                GlobalPopupManager.CloseSplashingPopup(popupID);

                // A newly created delegate for the same method and target removes the one added
                // above.
                HartService.Entity.OnHartDeviceConnected -= new OnDeviceConnectedEventHandler(Entity_OnHartDeviceConnected);
                // A device that never connects aborts the run, with the HART path's error sound.
                if (!connected)
                {
                    Sound.Error();
                    return false;
                }
            }
            // Short pause before the range is read from the device; the same pause precedes the
            // writes below.
            System.Threading.Thread.Sleep(200);
            float lrv;
            float urv;
            Unit unit;
            HartService.Entity.GetHartRange(out lrv, out urv, out unit);
            // Device limits are rounded to the instrument's decimals before comparing. Example:
            // with 2 decimals, a device URV of 9.9999 becomes 10.00 and matches 10. The transfer
            // function is compared only when the process type is not None.
            if (UUT.InputRange.Unit != unit ||
                UUT.InputRange.LRV != Math.Round(lrv, this.UUT.InputRange.Decimals) || UUT.InputRange.URV != Math.Round(urv, this.UUT.InputRange.Decimals) ||
                this._HARTProcessType != HARTProcessType.None && (int)this.UUT.XferFunction.FunType != (int)HartService.Entity.TransferFunction
                )
            {
                if (DialogResult.Yes == GlobalPopupManager.ShowMessagePopup(VALDENOR.Resources.StringsManager.GetString(StringKey.AskToChangeHART), "HART", MessageBoxButtons.YesNo, MessageBoxIcon.Question))
                {
                    // Only the last failure message survives. Any failure still leads to a warning
                    // and a false return after all three steps are tried.
                    string errMsg = string.Empty;
                    bool unitChanged = false;
                    System.Threading.Thread.Sleep(200);
                    Guid popupID = GlobalPopupManager.ShowSplashingPopup(StringsManager.GetString(StringKey.HARTInfoChanging), "HART");

                    #region Unit

                    // The unit is written first and parameters are refreshed in that unit. The
                    // range write then states the instrument's unit.
                    if (UUT.InputRange.Unit != unit)
                    {
                        if (!HartService.Entity.SetPVUnit(UUT.InputRange.Unit)) errMsg = StringsManager.GetString(StringKey.ChangeHARTUnitFailed);
                        unitChanged = true;
                        if (!HartService.Entity.RefreshParam(UUT.InputRange.Unit)) errMsg = StringsManager.GetString(StringKey.ChangeHARTUnitFailed);
                    }

                    #endregion 

                    #region Range

                    // Gives the device a pause after a unit change before the range is written.
                    if (unitChanged) System.Threading.Thread.Sleep(200);
                    if (UUT.InputRange.LRV != Math.Round(lrv, this.UUT.InputRange.Decimals) || UUT.InputRange.URV != Math.Round(urv, this.UUT.InputRange.Decimals)
                        )
                    {
                        if (!HartService.Entity.SetHartRange((float)UUT.InputRange.LRV, (float)UUT.InputRange.URV, UUT.InputRange.Unit)) errMsg = StringsManager.GetString(StringKey.ChangeHARTRangeFailed);
                    }

                    #endregion

                    #region Transfer Function

                    if (this._HARTProcessType != HARTProcessType.None && (int)this.UUT.XferFunction.FunType != (int)HartService.Entity.TransferFunction)
                    {
                        if (!HartService.Entity.SetTransferFunction((TransferFunctionType)(int)UUT.XferFunction.FunType)) errMsg = StringsManager.GetString(StringKey.ChangeHARTXFuncFailed);
                    }

                    #endregion

                    GlobalPopupManager.CloseSplashingPopup(popupID);
                    if (!string.IsNullOrEmpty(errMsg))
                    {
                        GlobalPopupManager.ShowMessagePopup(errMsg, "HART", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
            // Selects the value to process: None and PV both use PV, AI uses loop current and DI
            // uses percent of range.
            switch (this._HARTProcessType)
            {
                case HARTProcessType.None:
                    HartService.Entity.SetProccessItem(HartProcessItem.PV, false);
                    break;
                case HARTProcessType.AI:
                    HartService.Entity.SetProccessItem(HartProcessItem.LoopCurrent, false);
                    break;
                case HARTProcessType.DI:
                    HartService.Entity.SetProccessItem(HartProcessItem.PercentOfRange, false);
                    break;
                case HARTProcessType.PV:
                    HartService.Entity.SetProccessItem(HartProcessItem.PV, false);
                    break;
            }
            return true;
        }

        /// <summary>
        /// Only a connect report sets the event; a disconnect is ignored, so the wait in ConfigHART
        /// runs until its timeout.
        /// </summary>
        void Entity_OnHartDeviceConnected(HartUniversalDevice sender, bool connected)
        {
            if (connected)
                _hartConnectedEvent.Set();
        }

        /// <summary>
        /// Converts the reference module's range into the requested pressure type and unit, rounded
        /// to its decimals. It then tests whether that range covers lrv to urv. On success only,
        /// the module is switched to that type and unit.
        /// </summary>
        public static bool IsIPMFit(double lrv, double urv, PressureType pType, PressureUnit pUnit)
        {
            int digits = 0;
            TValue minValue = new TValue(Unit.Convert(VALDENOR.Core.Helper.PTypeConvert(
                IPM.Entity.PRange.LRV, IPM.Entity.PUnit, IPM.Entity.PType, pType),
                IPM.Entity.PUnit, pUnit), IPM.Entity.Decimals);
            TValue maxValue = new TValue(Unit.Convert(VALDENOR.Core.Helper.PTypeConvert(
                IPM.Entity.PRange.URV, IPM.Entity.PUnit, IPM.Entity.PType, pType),
                IPM.Entity.PUnit, pUnit), IPM.Entity.Decimals);

            // Decimals come from the module's Digits minus the Integerbits count for the larger
            // bound magnitude, floored at 0. Example: Digits 6 with a count of 3 gives 3; a count
            // of 7 gives -1, clamped to 0.
            int bits = SelreFen.Conversion.TextConverter.Integerbits((long)Math.Max(Math.Abs((float)minValue), Math.Abs((float)maxValue)));
            digits = IPM.Entity.Digits - bits;

            // Conversion can leave the bounds in reverse order, so they are swapped before the
            // coverage test.
            if ((float)minValue > (float)maxValue)
            {
                double temp = minValue.Value;
                minValue.Value = maxValue.Value;
                maxValue.Value = temp;
            }

            if (digits < 0) digits = 0;
            minValue.Decimals = digits;
            maxValue.Decimals = digits;

            // Both ends must be covered inclusively. Example: a converted range of -1 to 10 fits
            // points from 0 to 10, but not points up to 10.5.
            if (minValue.Value <= lrv && maxValue.Value >= urv)
            {
                IPM.Entity.PType = pType;
                IPM.Entity.PUnit = pUnit;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Joins the points' string forms with ", ". An empty list gives an empty string.
        /// </summary>
        string ConvertToText(List<VALDENOR.Documenting.Base.TPoint> pointList)
        {
            StringBuilder builder = new StringBuilder();
            int count = pointList.Count;
            int index = 0;
            foreach (VALDENOR.Documenting.Base.TPoint point in pointList)
            {
                builder.Append(point);
                // The separator is added after every point but the last. With 3 points, index 0
                // and 1 pass 0 <= 1 and 1 <= 1, and index 2 fails 2 <= 1.
                if (index++ <= count - 2)
                {
                    builder.Append(", ");
                }
            }
            return builder.ToString();
        }

        /// <summary>
        /// A count of 0 or 1 yields a single point at LRV. Otherwise the points step evenly by Span
        /// / (count - 1) from LRV; example: LRV 0, Span 10, count 5 gives steps of 2.5. Each point
        /// gets one more decimal than the range.
        /// </summary>
        List<VALDENOR.Documenting.Base.TPoint> GetTestPoints(VALDENOR.Module.Common.TRange range, int count)
        {
            List<VALDENOR.Documenting.Base.TPoint> result = new List<VALDENOR.Documenting.Base.TPoint>(count);
            if (count <= 1)
            {
                result.Add(new VALDENOR.Documenting.Base.TPoint(range.LRV, range.Decimals + 1));
            }
            else
            {
                double step = range.Span / (count - 1);

                for (int i = 0; i < count; i++)
                {
                    double setPoint = range.LRV + i * step;
                    result.Add(new VALDENOR.Documenting.Base.TPoint(setPoint, range.Decimals + 1));
                }
            }

            return result;
        }

        /// <summary>
        /// Looks up the stored profile entry with the same category, unit id, pressure type and
        /// exact LRV and URV. It returns true only when that entry has at least one point. points
        /// is always assigned, and is empty whenever false is returned.
        /// </summary>
        bool GetConfigTestPoints(VALDENOR.Documenting.Instruments.PressureInstrument uut, out List<VALDENOR.Documenting.Base.TPoint> points)
        {
            points = new List<VALDENOR.Documenting.Base.TPoint>();
            SetpointsConfig config = null;
            if (SetpointsConfig.LoadProfile(out config))
            {
                int index = config.SetpointsList.FindIndex(x => x.Category == uut.InstrumentCategory && x.UnitID == uut.InputRange.Unit.Id && x.PType == uut.PType
                && x.RangeLrv == uut.InputRange.LRV && x.RangeUrv == uut.InputRange.URV);
                if (index >= 0 && config.SetpointsList[index].Points != null && config.SetpointsList[index].Points.Count > 0)
                {
                    for (int i = 0; i < config.SetpointsList[index].Points.Count; i++)
                        points.Add(new VALDENOR.Documenting.Base.TPoint(config.SetpointsList[index].Points[i], uut.InputRange.Decimals + 1));
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Writes the points into the profile entry keyed like GetConfigTestPoints, adding an entry
        /// when none matches. Nothing is saved if the profile cannot be loaded.
        /// </summary>
        void SaveConfigTestPoints(VALDENOR.Documenting.Instruments.PressureInstrument uut, List<VALDENOR.Documenting.Base.TPoint> points)
        {
            SetpointsConfig config = null;
            if (!SetpointsConfig.LoadProfile(out config)) return;

            int index = config.SetpointsList.FindIndex(x => x.Category == uut.InstrumentCategory && x.UnitID == uut.InputRange.Unit.Id && x.PType == uut.PType 
                && x.RangeLrv == uut.InputRange.LRV && x.RangeUrv == uut.InputRange.URV);
            if (index >= 0)
            {
                config.SetpointsList[index].Points.Clear();
                config.SetpointsList[index].Points.AddRange(points.ConvertAll<double>(x => x.SetValue.ToDouble()));
            }
            else
            {
                // The oldest entry is dropped once the list holds more than 100. Example: with 101
                // entries, the first is removed before the add, so the count stays at 101.
                if (config.SetpointsList.Count > 100) config.SetpointsList.RemoveAt(0);
                // A new entry also stores the range decimals and the tolerance of the instrument's
                // first error entry.
                config.SetpointsList.Add(new SetPoints(
                    uut.InstrumentCategory, uut.InputRange.Unit.Id, uut.PType, uut.InputRange.Decimals, uut.InputRange.LRV, uut.InputRange.URV,
                    (double)uut.TError.Errors[0].Tolerace.GetTolerange(), points.ConvertAll<double>(x => x.SetValue.ToDouble())));
            }
            SetpointsConfig.SaveProfile(config);
        }

        private void titleBar_Tapped(object sender, EventArgs e)
        {
            // The callback is a static hook on the title bar; nothing happens when it is unset.
            if (ucTitleBar.OnCallControlCenter != null)
                ucTitleBar.OnCallControlCenter(this);
        }

        #endregion

        #region Override Methods

        /// <summary>
        /// Paints the background image with black as the color key, then has the shared ArcForm
        /// redraw its bitmaps.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            //Draw Background
            GraphicsHelper.DrawImageWithDefaultColorKey(e.Graphics, _background, ClientRectangle, ClientRectangle, Color.Black);
            ArcForm.Entity.DrawAllBmp();
        }

        #endregion
    }
}
