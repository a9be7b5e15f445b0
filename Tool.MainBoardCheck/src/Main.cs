/*
 * Provides a borderless launcher form whose buttons choose what the board runs next: the test
 * tool, the desktop shell, or the registry initializer. The static path starts as
 * Tool.MBoardCheck.exe beside the running assembly, and LoadProfile may point it at the other boot
 * slot's copy after reading slot states from the JSON file boot.DATA. When that happens, the
 * constructor taps the Tool button itself, which registers that copy under the init key, saves the
 * registry and reboots. SaveRegistry is called after each edit to HKLM\init.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32;
using Newtonsoft.Json;
using VALDENOR.Core;
using VALDENOR.Core.Platform;
using VALDENOR.Windows.Controls;
using VALDENOR.Windows.Forms;
using VALDENOR.Windows.Helper;
using Tool.MainBoardCheck.SCommandsCollection;
using SelreFen.Diagnostics;
using SelreFen.IO.Log;
using SelreFen.OS;
using TdxAllLibraries;
using System.IO.Ports;
using System.Threading;

using VALDENOR.Communication.Comm;

namespace Tool.MainBoardCheck
{
    public class Main : VALDENOR.Windows.Forms.ucForm
    {
        #region Constants
        /// <summary>
        /// Folder holding boot.DATA, Bootloader.exe, the registry initializer and the boot_a and
        /// boot_b slot folders this form refers to.
        /// </summary>
        public const string PROGRAM_PATH = "FlashDisk\\VALDENOR";
        #endregion

        #region fields
        private Container components = null;
        /// <summary>
        /// Executable the Tool button registers; the constructor sets it before calling
        /// LoadProfile, which may overwrite it.
        /// </summary>
        private static string path = string.Empty;

        /// <summary>
        /// Update library handle, created by the first SaveRegistry call and reused for the rest of
        /// the process.
        /// </summary>
        private static IntPtr s_hUpd = IntPtr.Zero;

        /// <summary>
        /// One entry of the slots array in boot.DATA; active is compared with the exact strings
        /// "True" and "False".
        /// </summary>
        public class SlotsItem
        {
            private string _active;

            public string active
            {
                get { return this._active; }
                set { this._active = value; }
            }
            private string _bootable;

            public string bootable
            {
                get { return this._bootable; }
                set { this._bootable = value; }
            }
            private string _successful;

            public string successful
            {
                get { return this._successful; }
                set { this._successful = value; }
            }
        }

        /// <summary>
        /// Root of the boot.DATA JSON; only slots is read here, and its first two entries are taken
        /// as slot a and slot b.
        /// </summary>
        public class Root
        {
            private string _startup;

            public string startup
            {
                get { return this._startup; }
                set { this._startup = value; }
            }
            private int _startupTimeMilliseconds;

            public int startupTimeMilliseconds
            {
                get { return this._startupTimeMilliseconds; }
                set { this._startupTimeMilliseconds = value; }
            }
            private string _slotprefix;

            public string slotprefix
            {
                get { return this._slotprefix; }
                set { this._slotprefix = value; }
            }
            private List<SlotsItem> _slots;

            public List<SlotsItem> slots
            {
                get { return this._slots; }
                set { this._slots = value; }
            }
        }
        #endregion

        private VALDENOR.Windows.Controls.ucButton btnWinCE;
        private VALDENOR.Windows.Controls.ucButton btnTool;
        private VALDENOR.Windows.Controls.ucButton btnVALDENOR;
        private System.Windows.Forms.Button button1;

        public Main()
        {
            InitializeComponent();          
            
            // CodeBase is a URI, so it goes through Uri.LocalPath to get a file path before the
            // directory is taken.
            path = string.Format(@"{0}\Tool.MBoardCheck.exe", Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().GetName().CodeBase).LocalPath));

            // True only on a slot mismatch, so the relaunch and reboot start before the form is
            // shown.
            if (LoadProfile())
            {
                btnTool_Tapped(this, new EventArgs());
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
             
        #region Command Event Handles
        /// <summary>
        /// The check is on Bootloader.exe, but the program started is the registry initializer; the
        /// startup link is deleted first, with a short pause before the launch.
        /// </summary>
        private void btnVALDENOR_Tapped(object sender, EventArgs e)
        {
            ///重启PGC
            string strproc = string.Format(@"{0}\Bootloader.exe", PROGRAM_PATH);

            if (File.Exists(strproc))
            {
                if (File.Exists(FilePath.StartUpLink))
                    File.Delete(FilePath.StartUpLink);

                System.Threading.Thread.Sleep(100);
                System.Diagnostics.Process.Start(@"FlashDisk\VALDENOR\registry\App.InitialRegistry.exe",
                "InitialRegistry=True;Reboot=True;VID=11801;PID=673");
            }
        }

        /// <summary>
        /// If path exists, writes it as Launch51 under HKLM\init with a two-byte binary Depend51
        /// (0x31, then zero), turns the shell on, saves the registry, waits and reboots.
        /// </summary>
        private void btnTool_Tapped(object sender, EventArgs e)
        {
            string strproc = path;
            if (File.Exists(strproc))
            {
                //修改数据库Launch51=Tool.MBoardCheck.exe
                RegistryKey root = Registry.LocalMachine;
                RegistryKey key = root.OpenSubKey("init", true);
                key.SetValue("Launch51", strproc);

                byte[] depend = new Byte[2];
                depend[0] = 0x31;
                key.SetValue("Depend51", depend, Microsoft.Win32.RegistryValueKind.Binary);
                key.Close();

                //打开CE操作系统桌面开关
                PlatformHelper.ExplorerShowable = true;

                //重 启
                SaveRegistry();
                Thread.Sleep(200);
                PlatformHelper.ReBoot();
            }
        }

        /// <summary>
        /// Stops the comm thread, shows the shell, blanks Launch51 so the tool is not started on
        /// the next boot, saves that, restores the taskbar and cursor, then kills this process.
        /// </summary>
        private void btnWinCE_Tapped(object sender, EventArgs e)
        {            
            //退出COMM服务
            CommClients.ExitThread();
            
            //显示桌面
            bool bShowTaskBar = PlatformHelper.ExplorerShowable;

            IntPtr hProcessId;
            // If the shell was flagged hidden, a running explorer.exe is killed first, so that
            // only the one started below remains.
            if (!bShowTaskBar)
            {
                //先杀掉显示桌面的进程，防止桌面上出现两层界面
                if (CEProcess.IsRunning("explorer.exe", out hProcessId))
                {
                    CEProcess.Kill(hProcessId);
                }
                PlatformHelper.ExplorerShowable = true;
            }

            System.Diagnostics.Process.Start("explorer.exe", "");
            System.Threading.Thread.Sleep(500);

            //清除数据库
            RegistryKey root = Registry.LocalMachine;
            RegistryKey key = root.OpenSubKey("init", true);
            key.SetValue("Launch51", "");
            key.Close();

            SaveRegistry();

            Native.ShowTaskBar();

            //更改鼠标状态为显示
            CursorEx.Show();

            //结束掉自己
            System.Diagnostics.Process.GetCurrentProcess().Kill();            
        }
                #endregion              

        #region Methods
        /// <summary>
        /// Example: slots[0].active "False", slots[1].active "True" while running from a directory
        /// containing boot_a gives path "FlashDisk\VALDENOR\boot_b\Tool.MBoardCheck.exe" and true;
        /// the reverse case picks boot_a. A missing file, bad JSON or fewer than two slots give
        /// false.
        /// </summary>
        private static bool LoadProfile()
        {
            Root configroot = new Root();
            string configFile = String.Format("{0}\\boot.DATA", Main.PROGRAM_PATH);
            try
            {
                if (!File.Exists(configFile))
                {
                    return false;
                }

                JsonSerializerSettings jsettings = new JsonSerializerSettings();
                // Type names in the JSON are ignored, so only Root and SlotsItem are built.
                jsettings.TypeNameHandling = TypeNameHandling.None;
                string configJson;
                StreamReader reader = new StreamReader(configFile, System.Text.Encoding.UTF8);
                configJson = reader.ReadToEnd();
                reader.Close();
                reader.Dispose();
                configroot = JsonConvert.DeserializeObject<Root>(configJson, jsettings);

                string runslot = Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().GetName().CodeBase).LocalPath);
                if (configroot.slots[0].active == "False" && configroot.slots[1].active == "True" && runslot.Contains("boot_a"))
                {
                    path = String.Format("{0}\\boot_b\\Tool.MBoardCheck.exe", Main.PROGRAM_PATH);
                    return true;
                }
                else if (configroot.slots[0].active == "True" && configroot.slots[1].active == "False" && runslot.Contains("boot_b"))
                {
                    path = String.Format("{0}\\boot_a\\Tool.MBoardCheck.exe", Main.PROGRAM_PATH);
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }      

        /// <summary>
        /// 存储更新参数
        /// </summary>
        public static void SaveRegistry()
        {
            // The handle is created lazily here, so callers need no setup before saving the
            // registry.
            if (s_hUpd == IntPtr.Zero)
                s_hUpd = update_imx7.Imx7Upd_Init(null);

            update_imx7.Imx7Upd_RegistrySave(s_hUpd);
        }
        #endregion

        /// <summary>
        /// Runs the SD card test directly and discards its "OK" or "ERROR" result.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            string s = Tool.MainBoardCheck.SCommandsCollection.SCPICommand.WriteTestTSD();
        }

        /// <summary>
        /// Places the three launcher buttons in one row at y 300, each 160 by 100 and 70 pixels
        /// apart, with button1 below, on an 800 by 800 borderless form.
        /// </summary>
        private void InitializeComponent()
        {
            btnWinCE = new VALDENOR.Windows.Controls.ucButton();
            btnTool = new VALDENOR.Windows.Controls.ucButton();
            btnVALDENOR = new VALDENOR.Windows.Controls.ucButton();
            button1 = new System.Windows.Forms.Button();
            SuspendLayout();
            // 
            // btnWinCE
            // 
            btnWinCE.Border = true;
            btnWinCE.Location = new Point(100, 300);
            btnWinCE.Name = "btnWinCE";
            btnWinCE.Size = new Size(160, 100);
            btnWinCE.TabIndex = 0;
            btnWinCE.Text = "WinCE";
            btnWinCE.TransParent = false;
            btnWinCE.Tapped += new EventHandler(this.btnWinCE_Tapped);
            // 
            // btnTool
            // 
            btnTool.Border = true;
            btnTool.Location = new Point(330, 300);
            btnTool.Name = "btnTool";
            btnTool.Size = new Size(160, 100);
            btnTool.TabIndex = 1;
            btnTool.Text = "Tool";
            btnTool.TransParent = false;
            btnTool.Tapped += new EventHandler(this.btnTool_Tapped);
            // 
            // btnVALDENOR
            // 
            btnVALDENOR.Border = true;
            btnVALDENOR.Location = new Point(560, 300);
            btnVALDENOR.Name = "btnVALDENOR";
            btnVALDENOR.Size = new Size(160, 100);
            btnVALDENOR.TabIndex = 2;
            btnVALDENOR.Text = "VALDENOR";
            btnVALDENOR.TransParent = false;
            btnVALDENOR.Tapped += new EventHandler(this.btnVALDENOR_Tapped);
            // 
            // button1
            // 
            button1.Location = new Point(319, 471);
            button1.Name = "button1";
            button1.Size = new Size(147, 57);
            button1.TabIndex = 3;
            button1.Text = "button1";
            button1.Click += new EventHandler(button1_Click);
            // 
            // Main
            // 
            AutoScaleDimensions = new SizeF(96F, 96F);
            AutoScaleMode = AutoScaleMode.Dpi;
            ClientSize = new Size(800, 800);
            Controls.Add(button1);
            Controls.Add(btnWinCE);
            Controls.Add(btnTool);
            Controls.Add(btnVALDENOR);
            FormBorderStyle = FormBorderStyle.None;
            Name = "Main";
            this.Text = "Form1";
            ResumeLayout(false);

        }
    }
}
