/*
 * Shows the pressure channel on its own and keeps the ring in step with its value. The constructor
 * subscribes to IPM.Entity's value event, and Dispose removes that handler again. Each event is
 * moved to the UI thread and forwarded to ArcForm only outside scale mode; in scale mode
 * MainScreenCustom feeds the ring instead.
 */
using System;
using System.Drawing;
using SelreFen.OS;
using VALDENOR.Module.Base;
using VALDENOR.Module.Channels;
using VALDENOR.Module.Pressure;
using VALDENOR.Resources;
using VALDENOR.UI.Components;
using VALDENOR.Windows.Controls;
using VALDENOR.Windows.Forms;

namespace VALDENOR.UI.Base
{
    /// <summary>
    /// Main screen 2: the pressure channel alone, centred, with the ring around the screen following
    /// its reading over the range. A tap on the channel opens the pressure menu, the bottom bar the
    /// main menu.
    /// </summary>
    public class MainScreen2 : ucUserControl
    {
        private ucMainMenuBar _mainMenuBar;
        private ucPressureChannel _pressureChannel;

        public MainScreen2()
        {
            SuspendLayout();
            Size = new Size(800, 800);
            BackgroundImage = ImagesManager.MainScreen.BackGround;
            IsVacateArc = true;
            KeyColor = Color.Black;

            _mainMenuBar = new ucMainMenuBar(3, 1, ImagesManager.Menu.MainMenu);
            _mainMenuBar.OnbtnMenuTapped = new ucMainMenuBar.OnbtnMenuTappedHandler(btnMenu);
            _mainMenuBar.Parent = this;

            _pressureChannel = new ucPressureChannel();
            _pressureChannel.Style = ucPressureChannelStyle.Main1Mode;
            _pressureChannel.Location = new Point(0, 285);
            _pressureChannel.Parent = this;
            _pressureChannel.Tapped += new EventHandler(_pressureChannel_Tapped);
            ResumeLayout(false);

            // IPM.Entity outlives this control, so the handler must be removed in Dispose or the
            // control would keep receiving events. Removing with a new delegate works because
            // delegates compare by target and method.
            IPM.Entity.OnProcessValueChanged += new OnProcessValueChangedEventHandler(channel_OnProcessValueChanged);
        }

        private void channel_OnProcessValueChanged(IChannel sender)
        {
            // Events can still arrive after disposal; the check avoids marshalling onto a disposed
            // control.
            if (IsDisposed) return;
            UIHelper.UIThread(this, delegate
            {
                PressureChannel channel = (PressureChannel)IPM.Entity;
                // The ring is left alone in scale mode and until the channel has both a value and
                // a range.
                if (!ArcForm.Entity.IsScaleMode && channel.PV != null && channel.PRange != null)
                    ArcForm.Entity.SetData(channel.PV.Value, channel.LRV, channel.URV, channel.IsOverRange);
            });
        }

        private void _pressureChannel_Tapped(object sender, EventArgs e)
        {
            // The pressure menu opens modelessly over this screen. The main menu, by contrast, is
            // modal and disposed when it closes.
            new PressureMenuForm().Show();
        }

        private void btnMenu()
        {
            using (MainMenuForm menu = new MainMenuForm())
            {
                menu.ShowDialog();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                IPM.Entity.OnProcessValueChanged -= new OnProcessValueChangedEventHandler(channel_OnProcessValueChanged);
            base.Dispose(disposing);
        }
    }
}
