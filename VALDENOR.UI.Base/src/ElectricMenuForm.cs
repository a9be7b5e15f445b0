/*
 * Builds a two-row touch menu for the electric measurement channel and keeps the lower row in step
 * with whichever channel Electricity.Entity.MeasurementChannel currently holds. Each top-row tap
 * goes through LoadFunction, which loads the channel, persists the choice only on success, and
 * then calls ShowFunctionItems to swap the visible lower-row set. The three lower-row arrays sit
 * on the same row-1 slots and are told apart only by visibility, chosen from the runtime type of
 * the loaded channel. Item handlers reach the channel through the static Channel property, and the
 * HART screens also go through DeviceMenu.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using VALDENOR.Core;
using VALDENOR.FieldBus.HARTDD.Parser.Common;
using VALDENOR.Module.Base;
using VALDENOR.Module.ChannelSettings;
using VALDENOR.Module.Channels;
using VALDENOR.Module.Common;
using VALDENOR.Module.Electricity;
using VALDENOR.Module.Electricity.Channels;
using VALDENOR.Module.Electricity.Hart;
using VALDENOR.Module.Functions;
using VALDENOR.Resources;
using VALDENOR.UI.Base.SettingForms.Electric;
using VALDENOR.UI.Components;
using VALDENOR.UI.HART;
using VALDENOR.Windows.Controls;
using VALDENOR.Windows.Forms;
using VALDENOR.Windows.Helper;

namespace VALDENOR.UI.Base
{
    /// <summary>
    /// Menu of the electric channel, the counterpart of PressureMenuForm. The top row selects the
    /// function (mA, V, HART, switch): the channel is loaded and the choice saved as
    /// ChannelGeneralSettings.EMeasureType, which the start reads. The row below holds the current
    /// function's items: zero, resolution, filter, peak and scaling for mA and V; search, process
    /// variables, settings and service for HART; switch type, reset and wiring diagram for the
    /// switch. The channel's buttons do nothing while it is offline, the HART screens while no
    /// device is connected.
    /// </summary>
    public class ElectricMenuForm : ucModalessForm
    {
        private ucButton btnCurrent;
        private ucButton btnVoltage;
        private ucButton btnHart;
        private ucButton btnSwitchFunc;
        /// <summary>
        /// Three lower-row sets laid over the same row-1 positions; ShowFunctionItems decides which
        /// one is visible, so they must never be shown together by other code.
        /// </summary>
        private ucButton[] btnMeasureItems;
        private ucButton[] btnHartItems;
        private ucButton[] btnSwitchItems;
        private System.ComponentModel.IContainer components = null;

        public ElectricMenuForm()
        {
            // InitializeComponent runs first so the form already has its 800 by 264 client area
            // and position when the buttons are parented to it.
            InitializeComponent();
            BackColor = ThemesManager.Theme.MainScreenBackColor;
            // Layout stays suspended while all 18 buttons (4 functions plus 5, 4 and 5 items) are
            // created and parented, so the form is laid out once.
            SuspendLayout();
            // Each top-row button is 200 wide, so the four functions fill 4 × 200 = 800 pixels,
            // the full client width.
            btnCurrent = NewButton(0, 0, 200, "mA", ImagesManager.MainScreen.ElectricSettings.mA, ImagesManager.MainScreen.ElectricSettings.mAActive, btnCurrent_Tapped);
            btnVoltage = NewButton(0, 1, 200, "V", ImagesManager.MainScreen.ElectricSettings.V, ImagesManager.MainScreen.ElectricSettings.VActive, btnVoltage_Tapped);
            btnHart = NewButton(0, 2, 200, "HART", ImagesManager.MainScreen.ElectricSettings.Hart, ImagesManager.MainScreen.ElectricSettings.HartActive, btnHart_Tapped);
            btnSwitchFunc = NewButton(0, 3, 200, "Measure_Switch", ImagesManager.MainScreen.ElectricSettings.Switch, ImagesManager.MainScreen.ElectricSettings.SwitchActive, btnSwitchFunc_Tapped);
            // The mA/V items are 160 wide, so five of them fill 5 × 160 = 800 pixels of row 1.
            btnMeasureItems = new ucButton[]
            {
                NewButton(1, 0, 160, "Zero", ImagesManager.MainScreen.ElectricSettings.Zero, ImagesManager.MainScreen.ElectricSettings.ZeroActive, btnZero_Tapped),
                NewButton(1, 1, 160, "Resolution", ImagesManager.MainScreen.ElectricSettings.Resolution, ImagesManager.MainScreen.ElectricSettings.ResolutionActive, btnResolution_Tapped),
                NewButton(1, 2, 160, "Filter", ImagesManager.MainScreen.ElectricSettings.Filter, ImagesManager.MainScreen.ElectricSettings.FilterActive, btnFilter_Tapped),
                NewButton(1, 3, 160, "Peak", ImagesManager.MainScreen.ElectricSettings.Peak, ImagesManager.MainScreen.ElectricSettings.PeakActive, btnPeak_Tapped),
                NewButton(1, 4, 160, "Scale", ImagesManager.MainScreen.ElectricSettings.Scale, ImagesManager.MainScreen.ElectricSettings.ScaleActive, btnScale_Tapped)
            };
            // The HART items are 200 wide, so four of them fill the same 800 pixels as the five
            // 160-wide items they replace.
            btnHartItems = new ucButton[]
            {
                NewButton(1, 0, 200, "HART_Search", ImagesManager.MainScreen.ElectricSettings.Search, ImagesManager.MainScreen.ElectricSettings.SearchActive, btnSearch_Tapped),
                NewButton(1, 1, 200, "HART_Process", ImagesManager.MainScreen.ElectricSettings.Process, ImagesManager.MainScreen.ElectricSettings.ProcessActive, btnProcess_Tapped),
                NewButton(1, 2, 200, "HART_Settings", ImagesManager.MainScreen.ElectricSettings.Settings, ImagesManager.MainScreen.ElectricSettings.SettingsActive, btnSettings_Tapped),
                NewButton(1, 3, 200, "HART_Service", ImagesManager.MainScreen.ElectricSettings.Service, ImagesManager.MainScreen.ElectricSettings.ServiceActive, btnService_Tapped)
            };
            // The first three items reload the switch channel with one of its ranges. The last
            // item reuses the top-row switch images.
            btnSwitchItems = new ucButton[]
            {
                NewButton(1, 0, 160, "Switch_Mechanical", ImagesManager.MainScreen.ElectricSettings.Mec, ImagesManager.MainScreen.ElectricSettings.MecActive, btnMec_Tapped),
                NewButton(1, 1, 160, "Switch_NPN", ImagesManager.MainScreen.ElectricSettings.NPN, ImagesManager.MainScreen.ElectricSettings.NPNActive, btnNPN_Tapped),
                NewButton(1, 2, 160, "Switch_PNP", ImagesManager.MainScreen.ElectricSettings.PNP, ImagesManager.MainScreen.ElectricSettings.PNPActive, btnPNP_Tapped),
                NewButton(1, 3, 160, "Switch_Reset", ImagesManager.MainScreen.ElectricSettings.SwReset, ImagesManager.MainScreen.ElectricSettings.SwResetActive, btnSwReset_Tapped),
                NewButton(1, 4, 160, "SwitchWiringDiagram", ImagesManager.MainScreen.ElectricSettings.Switch, ImagesManager.MainScreen.ElectricSettings.SwitchActive, btnSwitch_Tapped)
            };
            // This must come after all three arrays are assigned, because ShowFunctionItems
            // iterates each of them and a foreach over an unassigned array would throw.
            ShowFunctionItems();
            ResumeLayout(false);
        }

        /// <summary>
        /// A button of the given row (0 the functions, 1 the function's items), index places of
        /// the given width from the left.
        /// </summary>
        private ucButton NewButton(int row, int index, int width, string textKey, Image image, Image activeImage, EventHandler tapped)
        {
            ucButton button = new ucButton();
            // Rows are 122 apart, but buttons are 112 high, which leaves a 10-pixel gap. For
            // example, row 1, index 2, width 160 gives the location (320, 122).
            button.Location = new Point(index * width, row * 122);
            button.Size = new Size(width, 112);
            button.Text = StringsManager.GetString(textKey);
            // The caption box is inset 16 pixels on each side, so its width is the button width
            // minus 32, and it sits 70 pixels down over the lower part of the image.
            button.TextRect = new Rectangle(16, 70, width - 32, 30);
            button.AutoAdjustmentFont = true;
            button.Image = image;
            button.ActiveImage = activeImage;
            button.TransParent = false;
            button.Tapped += tapped;
            // Setting Parent adds the button to this form's controls, so the caller need not add
            // it to Controls.
            button.Parent = this;
            return button;
        }

        /// <summary>
        /// Shows the lower row of the function now measured.
        /// </summary>
        private void ShowFunctionItems()
        {
            ElectricChannel channel = Electricity.Entity.MeasurementChannel;
            foreach (ucButton button in btnMeasureItems)
                button.Visible = !(channel is EMHartChannel || channel is EMSwitchChannel);
            foreach (ucButton button in btnHartItems)
                button.Visible = channel is EMHartChannel;
            foreach (ucButton button in btnSwitchItems)
                button.Visible = channel is EMSwitchChannel;
        }

        /// <summary>
        /// Loads the function's channel (in the given range, if any) and saves the function for
        /// the next start.
        /// </summary>
        private void LoadFunction(ChannelFunctionType function, TRange range)
        {
            // While offline, nothing is loaded or saved and the lower row is not refreshed.
            if (!Electricity.Entity.IsOnline) return;
            ElectricChannel channel = Electricity.MeasurementChannelDic[function];
            // A null range uses the one-argument LoadChannel; the switch-type buttons pass one of
            // the switch channel's ranges instead. EMeasureType changes only when the load
            // succeeds, so a failure beeps and the saved function stays as it was.
            if (range == null ? Electricity.Entity.LoadChannel(channel) : Electricity.Entity.LoadChannel(channel, range))
                ChannelGeneralSettings.Entity.EMeasureType = (int)function;
            else
                Sound.Error();
            // The rows are refreshed after both outcomes because they follow whatever channel is
            // loaded now, not the one requested.
            ShowFunctionItems();
        }

        private void btnCurrent_Tapped(object sender, EventArgs e)
        {
            LoadFunction(ChannelFunctionType.Current, null);
        }

        private void btnVoltage_Tapped(object sender, EventArgs e)
        {
            LoadFunction(ChannelFunctionType.Voltage, null);
        }

        private void btnHart_Tapped(object sender, EventArgs e)
        {
            LoadFunction(ChannelFunctionType.HART, null);
        }

        private void btnSwitchFunc_Tapped(object sender, EventArgs e)
        {
            LoadFunction(ChannelFunctionType.Switch, null);
        }

        private void btnMec_Tapped(object sender, EventArgs e)
        {
            // The switch channel is taken from the dictionary rather than from Channel, so its
            // ranges can be read even before it is the loaded channel; LoadFunction then applies
            // the online check.
            EMSwitchChannel channel = (EMSwitchChannel)Electricity.MeasurementChannelDic[ChannelFunctionType.Switch];
            LoadFunction(ChannelFunctionType.Switch, channel.SwitchNormal);
        }

        private void btnNPN_Tapped(object sender, EventArgs e)
        {
            EMSwitchChannel channel = (EMSwitchChannel)Electricity.MeasurementChannelDic[ChannelFunctionType.Switch];
            LoadFunction(ChannelFunctionType.Switch, channel.SwitchNPN);
        }

        private void btnPNP_Tapped(object sender, EventArgs e)
        {
            EMSwitchChannel channel = (EMSwitchChannel)Electricity.MeasurementChannelDic[ChannelFunctionType.Switch];
            LoadFunction(ChannelFunctionType.Switch, channel.SwitchPNP);
        }

        private void btnSwReset_Tapped(object sender, EventArgs e)
        {
            // The as-cast yields null both while offline, because Channel is null, and while
            // another function is loaded, so reset then does nothing.
            EMSwitchChannel channel = Channel as EMSwitchChannel;
            if (channel != null)
                channel.ClearSwitchAction();
        }

        private void btnZero_Tapped(object sender, EventArgs e)
        {
            ElectricChannel channel = Channel;
            // Because of the short-circuit, Zero is tried only when the channel allows zeroing. A
            // disabled zero is silent, and only a failed Zero beeps.
            if (channel != null && channel.ZeroEnable && !Electricity.Entity.Zero())
                Sound.Error();
        }

        private void btnResolution_Tapped(object sender, EventArgs e)
        {
            ElectricChannel channel = Channel;
            if (channel == null) return;
            // The box accepts whole numbers from 0 to TRange.MAX_INTEGER and opens on the stored
            // decimal count.
            NumericBox box = new NumericBox();
            box.Title = StringsManager.GetString("Resolution");
            box.Style = TextStyle.Int;
            box.LowLimit = 0;
            box.HighLimit = TRange.MAX_INTEGER;
            box.Value = ChannelGeneralSettings.Entity.EleDecimals;
            // The box is modeless, so this callback runs later on close. It uses the channel
            // captured at tap time, even if a different function has been loaded meanwhile.
            box.ModalessFormResult = delegate(object entity, bool result)
            {
                if (result)
                {
                    ChannelGeneralSettings.Entity.EleDecimals = (int)box.Value;
                    // The stored count is applied to the channel's PV straight away, together with
                    // the PV's current Digits.
                    TVar.SetDigits(channel.PV, channel.PV.Digits, ChannelGeneralSettings.Entity.EleDecimals);
                }
            };
            box.Show();
        }

        private void btnSearch_Tapped(object sender, EventArgs e)
        {
            if (Channel is EMHartChannel)
            {
                // The device chosen in the search is read from then on, as after a poll.
                SearchingForm form = new SearchingForm();
                form.ModalessFormResult = delegate(object entity, bool result) { if (result) HartService.Entity.StartToReadHart(); };
                form.Show();
            }
        }

        /// <summary>
        /// The connected device's menu of the given name, or null.
        /// </summary>
        private static HartMenu DeviceMenu(string name)
        {
            // The checks run in order, so HART and OnlineHartDDDevice are tested for null before
            // they are dereferenced. The three callers pass "ProcessMenu", "SetupMenu" and
            // "ServiceMenu".
            if (!(Channel is EMHartChannel) || HartService.Entity.HART == null || HartService.Entity.HART.OnlineHartDDDevice == null)
                return null;
            return HartMenu.FindChildMenu(name, HartService.Entity.HART.OnlineHartDDDevice.Menu);
        }

        private void btnProcess_Tapped(object sender, EventArgs e)
        {
            HartMenu menu = DeviceMenu("ProcessMenu");
            if (menu != null)
                new HartSettingForm(menu).Show();
        }

        private void btnSettings_Tapped(object sender, EventArgs e)
        {
            HartMenu menu = DeviceMenu("SetupMenu");
            // This is the same form type as the process screen, but with the extra argument set to
            // true.
            if (menu != null)
                new HartSettingForm(menu, true).Show();
        }

        private void btnService_Tapped(object sender, EventArgs e)
        {
            HartMenu menu = DeviceMenu("ServiceMenu");
            if (menu != null)
                new HartServiceForm(menu).Show();
        }

        /// <summary>
        /// This is static and evaluated on every read, so a handler that stores it in a local sees
        /// one consistent value. It is null while offline, which is the single gate most item
        /// handlers rely on.
        /// </summary>
        private static ElectricChannel Channel
        {
            get
            {
                return Electricity.Entity.IsOnline ? Electricity.Entity.MeasurementChannel : null;
            }
        }

        private void btnFilter_Tapped(object sender, EventArgs e)
        {
            ElectricChannel channel = Channel;
            if (channel == null) return;
            // The edit works on a copy of the channel's filter config, so cancelling leaves the
            // channel untouched. Accepting assigns a fresh FilterConfig through the setter instead
            // of changing the existing object.
            FilterConfig config = new FilterConfig(channel.ChannelSettings.FilterConfig);
            EFilterModeForm form = new EFilterModeForm(config.FilterMode);
            form.ModalessFormResult = delegate(object entity, bool result)
            {
                if (result)
                {
                    config.FilterMode = form.SelectedItem;
                    channel.ChannelSettings.FilterConfig = new FilterConfig(config);
                }
            };
            form.Show();
        }

        private void btnPeak_Tapped(object sender, EventArgs e)
        {
            if (Channel != null)
                new EPeakFuncForm().Show();
        }

        private void btnScale_Tapped(object sender, EventArgs e)
        {
            if (Channel != null)
                new EScaleFuncForm().Show();
        }

        private void btnSwitch_Tapped(object sender, EventArgs e)
        {
            // Unlike the other item handlers, the wiring diagram does not check Channel and opens
            // whether or not the channel is online.
            new SwitchWiringForm().Show();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // The menu background is drawn using black as the key colour. The ring is then redrawn
            // over it through ArcForm.Entity.
            GraphicsHelper.DrawImageWithDefaultColorKey(e.Graphics, ImagesManager.MainScreen.ElectricSettings.ElectricMenuBackground,
                ClientRectangle, ClientRectangle, Color.Black);
            ArcForm.Entity.DrawAllBmp();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// A height of 264 holds both rows: row 1 spans 122 to 234.
        /// </summary>
        private void InitializeComponent()
        {
            SuspendLayout();
            AutoScaleDimensions = new SizeF(96F, 96F);
            AutoScaleMode = AutoScaleMode.Dpi;
            ClientSize = new Size(800, 264);
            FormBorderStyle = FormBorderStyle.None;
            // Over the pressure channel (PressureMenuForm opens over the electric one), so the
            // channel this menu sets stays in view.
            Location = new Point(0, 385);
            Name = "ElectricMenuForm";
            ResumeLayout(false);
        }
    }
}
