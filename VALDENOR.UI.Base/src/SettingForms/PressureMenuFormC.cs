/*
 * Builds the pressure settings menu: a title bar and six buttons, each of which either opens a
 * follow-up form or performs a zero. The pressure entity `IPM.Entity` is the shared state that
 * every handler reads, and two callbacks write back to it. Except for the title bar, each handler
 * acts only while that entity reports `IsOnline`. The Zero button stays disabled while the
 * pressure type is `Absolute`. That rule is checked once in the constructor and again only after
 * the settings form closes with a positive result.
 */
using System;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using VALDENOR.Windows.Controls;
using VALDENOR.Windows.Forms;
using VALDENOR.Resources;
using VALDENOR.UI.Base.SettingForms.Pressure;
using SelreFen.Application.Core;
using VALDENOR.UI.Components;
using VALDENOR.UI.Base.Components;
using VALDENOR.UI.Base.Components.GaugeMode;
using VALDENOR.Windows.Helper;
using VALDENOR.Module.Pressure;
using VALDENOR.Module.Channels;
using VALDENOR.Core;

namespace VALDENOR.UI.Base.SettingForms
{
    public partial class PressureMenuFormC : ucModalessForm
    {
        public PressureMenuFormC()
        {
            // `InitializeComponent` must run first, because `InitialForm` sets properties on the
            // button fields it creates.
            InitializeComponent();
            BackColor = ThemesManager.Theme.MainScreenBackColor;
            SuspendLayout();
            InitialForm();
            // This is the only place the Zero state is set at startup; `btnSettings_Tapped`
            // re-checks it later.
            if (IPM.Entity.PType == PressureType.Absolute) btnZero.Enabled = false;
            this.ResumeLayout(false);
        }
        /// <summary>
        /// 初始化窗体
        /// </summary>
        private void InitialForm()
        {
            titleBar.Text = StringsManager.GetString("ScaleSetting");
            // The text area runs from x=205 to 205+390=595, the gap between the Resolution button
            // (ending at 205) and the Zero button (starting at 595).
            titleBar.TextRect = new Rectangle(205, 60, 390, 106);
            titleBar.Image = ImagesManager.MainScreen.PressureSettings.CustomScale;
            titleBar.ActiveImage = ImagesManager.MainScreen.PressureSettings.CustomScaleActive;

            btnZero.Text = StringsManager.GetString("Zero");
            // Zero and Resolution are the tall 205x234 buttons, so their text sits lower at y=130;
            // the 180x112 buttons use y=70.
            btnZero.TextRect = new Rectangle(16, 130, 140, 30);
            btnZero.Image = ImagesManager.MainScreen.PressureSettings.Zero;
            btnZero.ActiveImage = ImagesManager.MainScreen.PressureSettings.ZeroActive;
            btnPeak.Text = StringsManager.GetString("Peak");
            btnPeak.TextRect = new Rectangle(16, 70, 148, 30);
            btnPeak.Image = ImagesManager.MainScreen.PressureSettings.Peak;
            btnPeak.ActiveImage = ImagesManager.MainScreen.PressureSettings.PeakActive;

            btnUnit.Text = StringsManager.GetString("Unit");
            btnUnit.TextRect = new Rectangle(16, 70, 148, 30);
            btnUnit.Image = ImagesManager.MainScreen.PressureSettings.Unit;
            btnUnit.ActiveImage = ImagesManager.MainScreen.PressureSettings.UnitActive;

            btnFilter.Text = StringsManager.GetString("Filter");
            btnFilter.TextRect = new Rectangle(16, 70, 148, 30);
            // Filter is the only button that shrinks its font to fit, presumably for long
            // translated labels.
            btnFilter.AutoAdjustmentFont = true;
            btnFilter.Image = ImagesManager.MainScreen.PressureSettings.Filter;
            btnFilter.ActiveImage = ImagesManager.MainScreen.PressureSettings.FilterActive;

            btnSettings.Text = StringsManager.GetString("PressureSetting");
            btnSettings.TextRect = new Rectangle(16, 70, 148, 30);
            btnSettings.Image = ImagesManager.MainScreen.PressureSettings.Settings;
            btnSettings.ActiveImage = ImagesManager.MainScreen.PressureSettings.SettingsActive;

            btnResolution.Text = StringsManager.GetString("Resolution");
            btnResolution.TextRect = new Rectangle(50, 130, 140, 30);
            btnResolution.Image = ImagesManager.MainScreen.PressureSettings.Resolution;
            btnResolution.ActiveImage = ImagesManager.MainScreen.PressureSettings.ResolutionActive;
        }
        /// <summary>
        /// 进行压力归零
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnZero_Tapped(object sender, EventArgs e)
        {
            // A tap while offline is silently ignored, with no sound.
            if (IPM.Entity.IsOnline)
            {
                // The error sound plays only when `Zero` reports failure; success gives no
                // feedback here.
                if (!IPM.Entity.Zero())
                    Sound.Error();
            }
        }

        private void btnPeak_Tapped(object sender, EventArgs e)
        {
            if (IPM.Entity.IsOnline)
            {
                // A new non-modal form is created on every tap, so repeated taps can open several
                // instances.
                PPeakFuncForm pPeakFuncForm = new PPeakFuncForm();
                pPeakFuncForm.Show();
            }
        }

        private void btnUnit_Tapped(object sender, EventArgs e)
        {
            if (IPM.Entity.IsOnline)
            {
                // The unit picker opens with the current unit preselected.
                ucUnitHalfForm unitHalfForm = new ucUnitHalfForm(IPM.Entity.PV.Unit);
                unitHalfForm.ModalessFormResult = new ModalessFormResultDelegate((entity, result) =>
                {
                    if (result)
                    {
                        // The unit is written only when the form reports success; cancelling
                        // leaves `PUnit` unchanged.
                        IPM.Entity.PUnit = (PressureUnit)(entity as ucUnitHalfForm).SelectUnit;
                    }
                });
                unitHalfForm.Show();
            }
        }

        private void btnFilter_Tapped(object sender, EventArgs e)
        {
            if (IPM.Entity.IsOnline)
            {
                PFilterFuncForm pfilterFuncForm = new PFilterFuncForm();
                pfilterFuncForm.Show();
            }
        }

        private void btnSettings_Tapped(object sender, EventArgs e)
        {
            // The online check here goes through the entity cast as `PressureChannel`, unlike the
            // other handlers.
            if ((IPM.Entity as PressureChannel).IsOnline)
            {
                PSettingsForm pSettingsForm = new PSettingsForm();
                pSettingsForm.ModalessFormResult = new ModalessFormResultDelegate((entity, result) =>
                {
                    if (result)
                    {
                        // Accepting the settings may have changed the pressure type, so the Zero
                        // button's enabled state is recomputed here.
                        btnZero.Enabled = !(IPM.Entity.PType == PressureType.Absolute);
                    }
                });
                pSettingsForm.Show();
            }
        }
        /// <summary>
        /// 設置解析度
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnResolution_Tapped(object sender, EventArgs e)
        {
            if (IPM.Entity.IsOnline)
            {
                PResolutionForm resolution = new PResolutionForm();
                resolution.Show();
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // The background image is stretched over the whole client area, with black treated as
            // the transparent color key.
            e.Graphics.DrawImageWithDefaultColorKey(ImagesManager.MainScreen.PressureSettings.PressureMenuBackground, ClientRectangle, ClientRectangle, Color.Black);
            // After the background is drawn, the arc graphics are redrawn on top of it.
            ArcForm.Entity.DrawAllBmp();
        }
        /// <summary>
        /// 量表設置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void titleBar_Tapped(object sender, EventArgs e)
        {
            // Unlike the other buttons, this one opens a modal dialog, has no online check, and is
            // disposed by `using` after it closes.
            using (CustomGaugeForm customGauge = new CustomGaugeForm())
            {
                if (customGauge.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    // The custom gauge is rebuilt only on OK, passing the current online state.
                    MainScreenCustom.Entity.InitialGauge(IPM.Entity.IsOnline);
                }
            }
        }
    }
}
