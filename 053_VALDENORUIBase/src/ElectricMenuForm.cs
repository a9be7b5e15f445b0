using System;
using System.Drawing;
using System.Windows.Forms;
using VALDENOR.Module.Channels;
using VALDENOR.Module.Electricity;
using VALDENOR.Module.Functions;
using VALDENOR.Resources;
using VALDENOR.UI.Base.SettingForms.Electric;
using VALDENOR.Windows.Controls;
using VALDENOR.Windows.Forms;
using VALDENOR.Windows.Helper;

namespace VALDENOR.UI.Base
{
    /// <summary>
    /// Menu of the electric channel, the counterpart of PressureMenuForm: filter type, peak, scaling
    /// and the switch wiring diagram. The channel's buttons do nothing while it is offline.
    /// </summary>
    public class ElectricMenuForm : ucModalessForm
    {
        private ucButton btnFilter;
        private ucButton btnPeak;
        private ucButton btnScale;
        private ucButton btnSwitch;
        private System.ComponentModel.IContainer components = null;

        public ElectricMenuForm()
        {
            InitializeComponent();
            BackColor = ThemesManager.Theme.MainScreenBackColor;
            SuspendLayout();
            InitialButton(btnFilter, "Filter", ImagesManager.MainScreen.ElectricSettings.Filter, ImagesManager.MainScreen.ElectricSettings.FilterActive);
            InitialButton(btnPeak, "Peak", ImagesManager.MainScreen.ElectricSettings.Peak, ImagesManager.MainScreen.ElectricSettings.PeakActive);
            InitialButton(btnScale, "Scale", ImagesManager.MainScreen.ElectricSettings.Scale, ImagesManager.MainScreen.ElectricSettings.ScaleActive);
            InitialButton(btnSwitch, "SwitchWiringDiagram", ImagesManager.MainScreen.ElectricSettings.Switch, ImagesManager.MainScreen.ElectricSettings.SwitchActive);
            ResumeLayout(false);
        }

        private static void InitialButton(ucButton button, string textKey, Image image, Image activeImage)
        {
            button.Text = StringsManager.GetString(textKey);
            button.TextRect = new Rectangle(16, 130, 160, 30);
            button.AutoAdjustmentFont = true;
            button.Image = image;
            button.ActiveImage = activeImage;
        }

        private static ElectricChannel Channel
        {
            get
            {
                ElectricChannel channel = Electricity.Entity.MeasurementChannel;
                return channel != null && channel.IsOnline ? channel : null;
            }
        }

        private void btnFilter_Tapped(object sender, EventArgs e)
        {
            ElectricChannel channel = Channel;
            if (channel == null) return;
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
            new SwitchWiringForm().Show();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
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

        private void InitializeComponent()
        {
            btnFilter = new ucButton();
            btnPeak = new ucButton();
            btnScale = new ucButton();
            btnSwitch = new ucButton();
            SuspendLayout();
            btnFilter.Location = new Point(0, 0);
            btnFilter.Size = new Size(200, 234);
            btnFilter.TransParent = false;
            btnFilter.Tapped += new EventHandler(btnFilter_Tapped);
            btnPeak.Location = new Point(200, 0);
            btnPeak.Size = new Size(200, 234);
            btnPeak.TransParent = false;
            btnPeak.Tapped += new EventHandler(btnPeak_Tapped);
            btnScale.Location = new Point(400, 0);
            btnScale.Size = new Size(200, 234);
            btnScale.TransParent = false;
            btnScale.Tapped += new EventHandler(btnScale_Tapped);
            btnSwitch.Location = new Point(600, 0);
            btnSwitch.Size = new Size(200, 234);
            btnSwitch.TransParent = false;
            btnSwitch.Tapped += new EventHandler(btnSwitch_Tapped);
            AutoScaleDimensions = new SizeF(96F, 96F);
            AutoScaleMode = AutoScaleMode.Dpi;
            ClientSize = new Size(800, 264);
            Controls.Add(btnFilter);
            Controls.Add(btnPeak);
            Controls.Add(btnScale);
            Controls.Add(btnSwitch);
            FormBorderStyle = FormBorderStyle.None;
            Location = new Point(0, 146);
            Name = "ElectricMenuForm";
            ResumeLayout(false);
        }
    }
}
