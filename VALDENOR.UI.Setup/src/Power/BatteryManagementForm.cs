/*
 * Fills a column of read-only list items from PowerManager.BatteryInfo when the form is built. It
 * refreshes them on every battery status event until the form is disposed, when the handler is
 * removed again. All text updates go through ShowInfo, which writes the detail rows only when they
 * were created.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using VALDENOR.Core.Power;
using VALDENOR.Resources;
using VALDENOR.UI.Components;
using VALDENOR.Windows.Controls;
using VALDENOR.Windows.Forms;
using VALDENOR.Windows.Helper;
using SelreFen.OS;

namespace VALDENOR.UI.Setup.Power
{
    /// <summary>
    /// 电池信息：电量、剩余或充满所需时间；showDetails 时另列电压、电流与容量（维护画面用）。
    /// 电池状态变化时随之更新。
    /// </summary>
    public class BatteryManagementForm : ucForm
    {
        private Image _background = ImagesManager.MainScreen.BackGround;
        private ucTitleBar titleBar;
        private ucMainMenuBar _menuBar;
        private ucListItem liLife;
        private ucListItem liTime;
        private ucListItem liVoltage;
        private ucListItem liCurrent;
        private ucListItem liCapacity;

        public BatteryManagementForm(bool showDetails)
        {
            this.SuspendLayout();
            titleBar = new ucTitleBar();
            titleBar.Location = new Point(0, 0);
            titleBar.Title = StringsManager.GetString("Battery_Title");
            titleBar.Style = TitleBarStyle.WithoutImageAndHourGlass;
            titleBar.Parent = this;

            liLife = NewItem("Battery_Life", 160);
            // The label for this row is chosen once, from the AC state at construction. Later
            // events update only the tail text, so the heading stays as it was if the charger is
            // connected or removed while the form is open.
            liTime = NewItem(PowerManager.IsACOnline ? "Battery_TimeToFull" : "Battery_TimeToEmpty", 240);
            if (showDetails)
            {
                liVoltage = NewItem("Battery_Voltage", 320);
                liCurrent = NewItem("Battery_Current", 400);
                liCapacity = NewItem("Battery_Capacity", 480);
            }

            _menuBar = new ucMainMenuBar(ImagesManager.General.Back);
            _menuBar.OnbtnMenuTapped = new ucMainMenuBar.OnbtnMenuTappedHandler(delegate() { this.DialogResult = DialogResult.Cancel; });
            _menuBar.Parent = this;

            this.ClientSize = new Size(800, 800);
            this.FormBorderStyle = FormBorderStyle.None;
            this.Name = "BatteryManagementForm";
            this.Text = "BatteryManagementForm";
            this.ResumeLayout(false);

            // Shows the current state before subscribing. A null BatteryInfo leaves the tail texts
            // unset until the first event arrives.
            ShowInfo(PowerManager.BatteryInfo);
            PowerManager.OnBatteryStatusInfoChanged += PowerManager_OnBatteryStatusInfoChanged;
        }

        private ucListItem NewItem(string keyword, int top)
        {
            ucListItem item = new ucListItem();
            item.HeadText = StringsManager.GetString(keyword);
            item.Location = new Point(150, top);
            item.Size = new Size(500, 80);
            item.Parent = this;
            return item;
        }

        private void ShowInfo(BatteryStatusInfo info)
        {
            if (info == null) return;
            // A battery reporting 85 shows "85%"; with no battery online, the row shows "--".
            liLife.TailText = info.IsBatteryOnline ? info.LifePercent.ToString() + "%" : "--";
            liTime.TailText = PowerManager.GetBatteryRemainingOrChargingTimeText();
            // The three detail items are created together, so checking liVoltage alone tells
            // whether the form was built with showDetails.
            if (liVoltage != null)
            {
                liVoltage.TailText = info.VoltageText;
                liCurrent.TailText = info.Current.ToString() + "mA";
                liCapacity.TailText = info.RemainingCapacityText + " / " + info.FullCapacityText;
            }
        }

        private void PowerManager_OnBatteryStatusInfoChanged(object sender, BatteryStatusInfo info)
        {
            // The event handler does not touch the list items itself but passes ShowInfo to
            // UIThreadSafe on this form.
            this.UIThreadSafe(() => ShowInfo(info));
        }

        protected override void Dispose(bool disposing)
        {
            // Removed whatever the value of disposing, because PowerManager's event would
            // otherwise keep a reference to this form and keep calling ShowInfo after it is gone.
            PowerManager.OnBatteryStatusInfoChanged -= PowerManager_OnBatteryStatusInfoChanged;
            base.Dispose(disposing);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            e.Graphics.DrawImageWithDefaultColorKey(this._background, this.ClientRectangle, this.ClientRectangle, Color.Black);
            ArcForm.Entity.DrawAllBmp();
        }
    }
}
