/*
 * Maintenance menu of seven list items, each wired to its own Tapped handler in
 * InitializeComponent. The constructor loads the current USB function VID/PID into the PID/VID
 * item and the stored MultiCPU setting into the switch. Three items open a sub-form modally and
 * dispose it afterward. The PID/VID item instead shows a modeless radio list, whose result
 * callback writes the chosen pair, updates the controller, saves the registry and refreshes the
 * label. The MultiCPU switch changes process and thread affinity and stores the new state in
 * SystemSettings.
 */
namespace VALDENOR.UI.Setup.Service.Maintenance
{
    using System;
    using System.Diagnostics;
    using System.Drawing;
    using System.Threading;
    using System.Windows.Forms;
    using VALDENOR.Core;
    using VALDENOR.Core.Platform;
    using VALDENOR.Core.Settings;
    using VALDENOR.Resources;
    using VALDENOR.UI.Components;
    using VALDENOR.UI.Components.PopupForms;
    using VALDENOR.UI.Setup.Power;
    using VALDENOR.Windows.Controls;
    using VALDENOR.Windows.Forms;
    using VALDENOR.Windows.Helper;
    using SelreFen.OS;
    using SelreFen.OS.Platform;

    public class MoreFuncForm : ucForm
    {
        /// <summary>
        /// These are the only two VID/PID pairs the picker offers. Picker index 0 maps to the first
        /// pair and index 1 to the second, and RefreshPidVid names the current VID by matching it
        /// against these two VIDs.
        /// </summary>
        private const ushort MicrosoftVid = 1118;
        private const ushort MicrosoftPid = 206;
        private const ushort VALDENORVid = 11801;
        private const ushort VALDENORPid = 673;

        private readonly Image _background = ImagesManager.MainScreen.BackGround;
      
        private ucListItem liBatteryInfo;
        private ucListItem liExitToWince;
        private ucListOnOffItem liMultiCPU;
        private ucListItem liPidVid;
        private ucListItem liRunningInfo;
        private ucListItem liScreenTest;
        private ucListItem liUpdateLogo;
        private ucMainMenuBar _menuBar;
        private ucTitleBar titleBar;

        public MoreFuncForm()
        {
            this.InitializeComponent();
            base.SuspendLayout();
            this.titleBar.Title = StringsManager.GetString(StringKeys.Maintenance_More);
            this.titleBar.Style = TitleBarStyle.Text;
            this.titleBar.Tapped += new EventHandler(this.titleBar_Tapped);
            this._menuBar = new ucMainMenuBar(ImagesManager.General.Back);
            this._menuBar.OnbtnMenuTapped = btnMenu;
            this._menuBar.Parent = this;
            this.RefreshPidVid();
            this.liMultiCPU.SwitchState = SystemSettings.MultiCPU;
            base.ResumeLayout(false);
        }

        /// <summary>
        /// Shows the VID and PID as four-digit uppercase hex; for example, VID 1118 and PID 206
        /// give "VID:045E PID:00CE". A VID matching neither constant gets the "UnKnow" label.
        /// </summary>
        private void RefreshPidVid()
        {
            ushort PID;
            ushort VID;
            USBFn.GetVIDPID(out VID, out PID);
            string text = string.Format("VID:{0} PID:{1}", VID.ToString("X4"), PID.ToString("X4"));
            this.liPidVid.TailText = text;
            // Stored as a boxed ushort, because liPidVid_Tapped unboxes Tag with a ushort cast,
            // and a different boxed type there would throw.
            this.liPidVid.Tag = VID;
            if (VID == MicrosoftVid)
                this.liPidVid.TailAdditionalText = "Microsoft";
            else if (VID == VALDENORVid)
                this.liPidVid.TailAdditionalText = "VALDENOR";
            else
                this.liPidVid.TailAdditionalText = "UnKnow";
        }

        private void liPidVid_Tapped(object sender, EventArgs e)
        {
            string[] items = new string[2]
            {
                string.Format("Microsoft VID:{0} PID:{1}", MicrosoftVid.ToString("X4"), MicrosoftPid.ToString("X4")),
                string.Format("VALDENOR VID:{0} PID:{1}", VALDENORVid.ToString("X4"), VALDENORPid.ToString("X4"))
            };
            // Any VID other than MicrosoftVid preselects index 1, including an unknown one.
            int selectedIndex = (ushort)this.liPidVid.Tag == MicrosoftVid ? 0 : 1;
            RadioListForm listForm = new RadioListForm(this.liPidVid.HeadText, items, selectedIndex);
            // Runs when the radio form reports its result; a false result returns without changing
            // anything.
            listForm.ModalessFormResult = new ModalessFormResultDelegate(delegate(object entity, bool result)
            {
                if (!result)
                    return;
                Guid guid = GlobalPopupManager.ShowSplashingPopup(StringsManager.GetString("PIDChanging"), StringsManager.GetString("EditPIDVID"));
                // Every exception from the USB and registry calls is swallowed, so the splash
                // popup below is still closed. If RefreshPidVid is not reached, the label keeps
                // its previous text.
                try
                {
                    ushort vid;
                    ushort pid;
                    if (listForm.SelectedIndex == 0)
                    {
                        vid = MicrosoftVid;
                        pid = MicrosoftPid;
                    }
                    else
                    {
                        vid = VALDENORVid;
                        pid = VALDENORPid;
                    }
                    // Order within the try: write the pair, update the controller, wait 500 ms,
                    // save the registry, wait 1000 ms, then read the values back for display.
                    USBFn.SetVIDPID(vid, pid);
                    USBFn.UpdateUFNController();
                    Thread.Sleep(500);
                    PlatformHelper.SaveRegistry();
                    Thread.Sleep(1000);
                    this.RefreshPidVid();
                }
                catch
                {
                }
                GlobalPopupManager.CloseSplashingPopup(guid);
            });
            listForm.Show();
        }

        private void liUpdateLogo_Tapped(object sender, EventArgs e)
        {
            // The using block disposes the sub-form once ShowDialog returns.
            using (UpdateLogoForm form = new UpdateLogoForm())
            {
                form.ShowDialog();
            }
        }

        private void liMultiCPU_Tapped(object sender, EventArgs e)
        {
            // Reads the switch state as it is when this handler runs. When it is on, the process
            // affinity is set to 2, and both the current thread and the popup manager's working
            // thread are set to 1. When it is off, only the process affinity is set, to 1, and
            // thread affinities are left unchanged.
            if (this.liMultiCPU.SwitchState)
            {
                IntPtr hProcess = Native.OpenProcess(2035711, false, Process.GetCurrentProcess().Id);
                Native.CeSetProcessAffinity(hProcess, 2);
                uint managedThreadId = (uint)Thread.CurrentThread.ManagedThreadId;
                IntPtr hThread = Native.OpenThread(2032639, false, managedThreadId);
                Native.CeSetThreadAffinity(hThread, 1);
                managedThreadId = (uint)GlobalPopupManager.WorkingThread.ManagedThreadId;
                hThread = Native.OpenThread(2032639, false, managedThreadId);
                Native.CeSetThreadAffinity(hThread, 1);
            }
            else
            {
                IntPtr ptr = Native.OpenProcess(2035711, false, Process.GetCurrentProcess().Id);
                Native.CeSetProcessAffinity(ptr, 1);
            }
            // Saved so the next MoreFuncForm constructor shows the same switch state.
            SystemSettings.MultiCPU = this.liMultiCPU.SwitchState;
        }

        private void liRunningInfo_Tapped(object sender, EventArgs e)
        {
            using (RunningInfoForm form = new RunningInfoForm())
            {
                form.ShowDialog();
            }
        }

        private void liBatteryInfo_Tapped(object sender, EventArgs e)
        {
            using (BatteryManagementForm form = new BatteryManagementForm(true))
            {
                form.ShowDialog();
            }
        }

        private void liExitToWince_Tapped(object sender, EventArgs e)
        {
            // The splash stays up while ApplicationEx.Exit(true) runs and is closed only after
            // that call returns.
            Guid guid = GlobalPopupManager.ShowSplashingPopup("Exiting...", StringsManager.GetString(StringKeys.Maintenance_More));
            ApplicationEx.Exit(true);
            GlobalPopupManager.CloseSplashingPopup(guid);
        }

        private void liScreenTest_Tapped(object sender, EventArgs e)
        {
            // Turns off the ArcForm timer before starting the screen check tool from the startup
            // directory with argument "Angle=0". Process.Start does not wait for that tool to
            // exit.
            ArcForm.Entity.SetArcTimer(false);
            string filename = Utility.StartupPath + "/Tools.ScreenCheck.exe";
            Process.Start(filename, "Angle=0");
        }

        private void titleBar_Tapped(object sender, EventArgs e)
        {
            if (ucTitleBar.OnCallControlCenter != null)
            {
                ucTitleBar.OnCallControlCenter(this);
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            GraphicsHelper.DrawImageWithDefaultColorKey(e.Graphics, this._background, base.ClientRectangle, base.ClientRectangle, Color.Black);
            ArcForm.Entity.DrawAllBmp();
        }

        /// <summary>
        /// Setting DialogResult closes the form when it was shown with ShowDialog.
        /// </summary>
        private void btnMenu()
        {
            base.DialogResult = DialogResult.Cancel;
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.titleBar = new VALDENOR.UI.Components.ucTitleBar();
            this.liPidVid = new VALDENOR.Windows.Controls.ucListItem();
            this.liExitToWince = new VALDENOR.Windows.Controls.ucListItem();
            this.liMultiCPU = new VALDENOR.Windows.Controls.ucListOnOffItem();
            this.liUpdateLogo = new VALDENOR.Windows.Controls.ucListItem();
            this.liRunningInfo = new VALDENOR.Windows.Controls.ucListItem();
            this.liBatteryInfo = new VALDENOR.Windows.Controls.ucListItem();
            this.liScreenTest = new VALDENOR.Windows.Controls.ucListItem();
            this.SuspendLayout();
            // 
            // titleBar
            // 
            this.titleBar.Location = new System.Drawing.Point(0, 0);
            this.titleBar.Name = "titleBar";
            this.titleBar.TabIndex = 0;
            this.titleBar.Title = "";
            // 
            // liPidVid
            // 
            this.liPidVid.HeadText = "PID VID";
            this.liPidVid.LocalizableHeadTextKeyword = "";
            this.liPidVid.Location = new System.Drawing.Point(150, 150);
            this.liPidVid.Name = "liPidVid";
            this.liPidVid.Size = new System.Drawing.Size(500, 80);
            this.liPidVid.TabIndex = 1;
            this.liPidVid.Tapped += new System.EventHandler(this.liPidVid_Tapped);
            // 
            // liExitToWince
            // 
            this.liExitToWince.HeadText = "Exit to WINCE";
            this.liExitToWince.LocalizableHeadTextKeyword = "";
            this.liExitToWince.Location = new System.Drawing.Point(150, 550);
            this.liExitToWince.Name = "liExitToWince";
            this.liExitToWince.Size = new System.Drawing.Size(500, 80);
            this.liExitToWince.TabIndex = 2;
            this.liExitToWince.Tapped += new System.EventHandler(this.liExitToWince_Tapped);
            // 
            // liMultiCPU
            // 
            this.liMultiCPU.HeadText = "Multi CPU";
            this.liMultiCPU.LocalizableHeadTextKeyword = "";
            this.liMultiCPU.Location = new System.Drawing.Point(150, 310);
            this.liMultiCPU.Name = "liMultiCPU";
            this.liMultiCPU.Size = new System.Drawing.Size(500, 80);
            this.liMultiCPU.SwitchState = false;
            this.liMultiCPU.TabIndex = 3;
            this.liMultiCPU.Tapped += new System.EventHandler(this.liMultiCPU_Tapped);
            // 
            // liUpdateLogo
            // 
            this.liUpdateLogo.HeadText = "Maintenance_UpdateLogoType";
            this.liUpdateLogo.LocalizableHeadTextKeyword = "Maintenance_UpdateLogoType";
            this.liUpdateLogo.Location = new System.Drawing.Point(150, 230);
            this.liUpdateLogo.Name = "liUpdateLogo";
            this.liUpdateLogo.Size = new System.Drawing.Size(500, 80);
            this.liUpdateLogo.TabIndex = 4;
            this.liUpdateLogo.Tapped += new System.EventHandler(this.liUpdateLogo_Tapped);
            // 
            // liRunningInfo
            // 
            this.liRunningInfo.HeadText = "Running Info";
            this.liRunningInfo.LocalizableHeadTextKeyword = "";
            this.liRunningInfo.Location = new System.Drawing.Point(150, 390);
            this.liRunningInfo.Name = "liRunningInfo";
            this.liRunningInfo.Size = new System.Drawing.Size(500, 80);
            this.liRunningInfo.TabIndex = 5;
            this.liRunningInfo.Tapped += new System.EventHandler(this.liRunningInfo_Tapped);
            // 
            // liBatteryInfo
            // 
            this.liBatteryInfo.HeadText = "PowerMgr_BatteryInfo";
            this.liBatteryInfo.LocalizableHeadTextKeyword = "PowerMgr_BatteryInfo";
            this.liBatteryInfo.Location = new System.Drawing.Point(150, 470);
            this.liBatteryInfo.Name = "liBatteryInfo";
            this.liBatteryInfo.Size = new System.Drawing.Size(500, 80);
            this.liBatteryInfo.TabIndex = 6;
            this.liBatteryInfo.Tapped += new System.EventHandler(this.liBatteryInfo_Tapped);
            // 
            // liScreenTest
            // 
            this.liScreenTest.ItemStyle = VALDENOR.Windows.Helper.ListItemStyle.RedButton;    
            this.liScreenTest.Size = new Size(500, 80);
            this.liScreenTest.Location = new Point(150, 630);
            this.liScreenTest.HeadText = StringsManager.GetString(StringKeys.ScreenTest);
            this.liScreenTest.Tapped += new System.EventHandler(this.liScreenTest_Tapped);
            //
            // MoreFuncForm
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(800, 800);
            this.ControlBox = false;
            this.Controls.Add(this.liBatteryInfo);
            this.Controls.Add(this.liRunningInfo);
            this.Controls.Add(this.liScreenTest);
            this.Controls.Add(this.liUpdateLogo);
            this.Controls.Add(this.liMultiCPU);
            this.Controls.Add(this.liExitToWince);
            this.Controls.Add(this.liPidVid);
            this.Controls.Add(this.titleBar);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "MoreFuncForm";
            this.Text = "MoreFuncForm";
            this.ResumeLayout(false);
        }

        #endregion
        
    }
}
