/*
 * Shows a text reading and an optional unit or switch icon on a black borderless form, drifting
 * both labels around the screen until a named event is signalled. The constructor opens three
 * 64-byte named shared-memory regions, runs each timer handler once, then starts a background
 * thread. After one second that thread refreshes the reading on the UI thread and enables the 1000
 * ms reading timer and the 200 ms drift timer. It then blocks on the event and calls Exit, which
 * stops the timers, releases the readers, files and event handle, and ends the application.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Data;
using System.Windows.Forms;
using System.Threading;

using VALDENOR.Core.Settings;
using VALDENOR.Resources.Themes;
using VALDENOR.Windows.Helper;
using SelreFen.OS.IPC;
using SelreFen.OS;
using SelreFen.Application.Core;

namespace App.ScreenSaver
{
	public class MainForm : Form
	{
        /// <summary>
        /// Each region is opened with 64 bytes and read as one length byte followed by that many
        /// UTF-8 bytes.
        /// </summary>
        public const string ScreenSaverMemoryMappedFileName = "VALDENOR_ScreenSaverMemoryFile";
        public const string ScreenSaverMemoryMappedFileNameC = "VALDENOR_ScreenSaverMemoryFileC";
        public const string ScreenSaverMemoryMappedFileNameE = "VALDENOR_ScreenSaverMemoryFileE";

		private System.ComponentModel.IContainer components = null;

		private MemoryMappedFile memFile = null;
		private MemoryMappedReader screenSaverMemReader = null;

		private MemoryMappedFile memFileC = null;
		private MemoryMappedReader screenSaverMemReaderC = null;

		private MemoryMappedFile memFileE = null;
		private MemoryMappedReader screenSaverMemReaderE = null;

		private System.Windows.Forms.Timer floatingTimer;
		private Random random = new Random();

		/// <summary>
		/// Opened as a field initializer, so it runs before the constructor body; Exit closes it
		/// only when it is not IntPtr.Zero, then zeroes it.
		/// </summary>
		private IntPtr hEventUserActive = Native.OpenEvent(Native.EVENT_ALL_ACCESS, false, "PowerManager/UserActivity_Active");

		private int x_STEP = 6;
		private int y_STEP = 4;

		private int xDir = 1;
		private int yDir = 1;

		private ucLabel lblValue;
		private System.Windows.Forms.Timer readingTimer;
		private ucLabel lblTime;
		private ucLabel lblDate;
		private ucLabel lblUnit;

		public MainForm()
		{
			InitializeComponent();

			memFile = new MemoryMappedFile(ScreenSaverMemoryMappedFileName, 64);
			screenSaverMemReader = new MemoryMappedReader(memFile, 0, 64);

			memFileE = new MemoryMappedFile(ScreenSaverMemoryMappedFileNameE, 64);
			screenSaverMemReaderE = new MemoryMappedReader(memFileE, 0, 64);

			memFileC = new MemoryMappedFile(ScreenSaverMemoryMappedFileNameC, 64);
			screenSaverMemReaderC = new MemoryMappedReader(memFileC, 0, 64);

			this.BackColor = Color.Black;

			lblValue.Text = String.Empty;
			lblValue.Alignment = Alignment.MiddleRight;
			// Centres the value label; with the designer's 800x800 client and 650x100 label this
			// gives (75, 350).
			lblValue.Location = new Point((this.Width - lblValue.Width) / 2, (this.Height - lblValue.Height) / 2);
			lblUnit.Alignment = Alignment.MiddleRight;

			// The timers are not enabled in InitializeComponent, so after these direct calls
			// nothing updates until BackgroundProc enables them.
			readingTimer_Tick(null, new EventArgs());
			floatingTimer_Tick(null, new EventArgs());

			Thread proc = new Thread(BackgroundProc);
			proc.IsBackground = true;
			proc.Start();

			// Flipping the sign a random number of times gives each axis a random starting
			// direction.
			for (int i = 0; i < random.Next(4); i++)
			{
				xDir = -xDir;
			}

			for (int i = 0; i < random.Next(4); i++)
			{
				yDir = -yDir;
			}
		}

		protected override void OnLoad(EventArgs e)
		{
			this.TopMost = true;
		}

		private void BackgroundProc()
		{
			Thread.Sleep(1000);
			// Labels and timers belong to the UI thread, so the refresh and timer start are
			// marshalled onto it.
			UIHelper.UIThreadSafe(this, delegate()
			{
				readingTimer_Tick(this, new EventArgs());
				readingTimer.Enabled = true;
				floatingTimer.Enabled = true;
			});

			if (Native.WaitForSingleObject(hEventUserActive, -1) == Native.WAIT_OBJECT_0)
			{
				Exit();
			}
		}

		private void floatingTimer_Tick(object sender, EventArgs e)
		{
			// Both labels share the same step and direction variables, so lblUnit's check starts
			// from whatever lblValue's check left in them.
			lblValue.GoLeafing(ref x_STEP, ref xDir, ref y_STEP, ref yDir);
			lblUnit.GoLeafing(ref x_STEP, ref xDir, ref y_STEP, ref yDir);

			// Example: Left 75, x_STEP 6 and xDir -1 give left 69; lblUnit is then placed directly
			// under lblValue, at top plus its 100 px height.
			int left = lblValue.Left + x_STEP * xDir;
			int top = lblValue.Top + y_STEP * yDir;

			lblValue.Location = new Point(left, top);
			lblUnit.Location = new Point(left, top + lblValue.Height);
		}

		/// <summary>
		/// Only length bytes from 2 to 127 are accepted, so bytes [3, '1', '.', '5', ...] yield
		/// "1.5".
		/// </summary>
		private void readingTimer_Tick(object sender, EventArgs e)
		{
			if (screenSaverMemReaderC != null)
			{
				byte[] bytes = screenSaverMemReaderC.Read();
				// Text from the C region takes precedence: when present it is shown alone, the
				// unit label is hidden and the other two regions are not read.
				if (bytes != null && bytes.Length > 1 && bytes[0] > 1 && bytes[0] < 128)
				{
					string text = Encoding.UTF8.GetString(bytes, 1, bytes[0]);
					if (!String.IsNullOrEmpty(text))
					{
						lblValue.Text = text;
						lblUnit.Visible = false;
						return;
					}
				}
			}

			string data = String.Empty;
			try
			{
				if (screenSaverMemReader != null)
				{
					byte[] bytes = screenSaverMemReader.Read();
					if (bytes != null && bytes.Length > 1 && bytes[0] > 1 && bytes[0] < 128)
						data = Encoding.UTF8.GetString(bytes, 1, bytes[0]);
				}

				if (screenSaverMemReaderE != null)
				{
					byte[] bytes = screenSaverMemReaderE.Read();
					if (bytes != null && bytes.Length > 1 && bytes[0] > 1 && bytes[0] < 128)
						data += "," + Encoding.UTF8.GetString(bytes, 1, bytes[0]);
				}
			}
			catch
			{
				// A failure reading or decoding the main or E region shows a marker value and
				// shuts the application down.
				data = "########";

				Exit();
			}

			if (!String.IsNullOrEmpty(data))
			{
				string[] sa = data.Trim().Split(',');
				if (sa.Length >= 1)
				{
					lblValue.Text = sa[0];
					if (sa.Length >= 2)
					{
						// A unit of exactly "0" or "1" becomes an open or closed switch icon over
						// blank spacer text; anything else is shown as text.
						if (sa[1].Trim() == "0")
						{
							lblUnit.Text = "         ";
							lblUnit.Image = ThemeResourceManager.GetImage("MainScreen.SwitchOpened");
						}
						else if (sa[1].Trim() == "1")
						{
							lblUnit.Text = "         ";
							lblUnit.Image = ThemeResourceManager.GetImage("MainScreen.SwitchClosed");
						}
						else
						{
							lblUnit.Text = sa[1];
						}
					}
					else
					{
						lblUnit.Text = String.Empty;
					}
				}
			}
			else
			{
				lblValue.Text = "----";
				lblUnit.Text = "---";
			}
		}

		private void Exit()
		{
			// Timers stop first so no tick reads a reader disposed below; each reader is released
			// before its file, and nulling them makes readingTimer_Tick skip them.
			readingTimer.Enabled = false;
			floatingTimer.Enabled = false;

			if (hEventUserActive != IntPtr.Zero)
			{
				Native.CloseHandle(hEventUserActive);
				hEventUserActive = IntPtr.Zero;
			}

			if (screenSaverMemReader != null)
			{
				screenSaverMemReader.Dispose();
				screenSaverMemReader = null;
			}

			if (screenSaverMemReaderE != null)
			{
				screenSaverMemReaderE.Dispose();
				screenSaverMemReaderE = null;
			}

			if (screenSaverMemReaderC != null)
			{
				screenSaverMemReaderC.Dispose();
				screenSaverMemReaderC = null;
			}

			if (memFile != null)
			{
				memFile.Dispose();
				memFile = null;
			}

			if (memFileE != null)
			{
				memFileE.Dispose();
				memFileE = null;
			}

			if (memFileC != null)
			{
				memFileC.Dispose();
				memFileC = null;
			}

			Application.Exit();
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			// The form paints only by clearing to black; OnPaintBackground is empty so the
			// background is not erased a second time.
			e.Graphics.Clear(this.BackColor);
		}

		protected override void OnPaintBackground(PaintEventArgs e) { }

		#region Windows Form Designer generated code

		/// <summary>
		/// 清理所有正在使用的资源。
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}

			// The timers are never added to components, so they are disposed explicitly here.
			if (floatingTimer != null)
			{
				floatingTimer.Dispose();
				floatingTimer = null;
			}

			if (readingTimer != null)
			{
				readingTimer.Dispose();
				readingTimer = null;
			}

			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// This method is required for Windows Forms designer support.
		/// Do not change the method contents inside the source code editor. The Forms designer might
		/// not be able to load this method if it was changed manually.
		/// </summary>
		private void InitializeComponent()
		{
			this.floatingTimer = new System.Windows.Forms.Timer();
			this.lblValue = new App.ScreenSaver.ucLabel();
			this.readingTimer = new System.Windows.Forms.Timer();
			this.lblTime = new App.ScreenSaver.ucLabel();
			this.lblDate = new App.ScreenSaver.ucLabel();
			this.lblUnit = new App.ScreenSaver.ucLabel();
			this.SuspendLayout();
			// 
			// floatingTimer
			// 
			this.floatingTimer.Interval = 200;
			this.floatingTimer.Tick += new System.EventHandler(this.floatingTimer_Tick);
			// 
			// lblValue
			// 
			this.lblValue.Font = new System.Drawing.Font("Arial", 76F, System.Drawing.FontStyle.Bold);
			this.lblValue.ForeColor = System.Drawing.SystemColors.ControlLight;
			this.lblValue.Location = new System.Drawing.Point(70, 260);
			this.lblValue.Name = "lblValue";
			this.lblValue.Size = new System.Drawing.Size(650, 100);
			this.lblValue.TabIndex = 0;
			this.lblValue.Text = "0.0000";
			// 
			// readingTimer
			// 
			this.readingTimer.Interval = 1000;
			this.readingTimer.Tick += new System.EventHandler(this.readingTimer_Tick);
			// 
			// lblTime
			// 
			this.lblTime.ForeColor = System.Drawing.SystemColors.ControlLight;
			this.lblTime.Location = new System.Drawing.Point(4, 11);
			this.lblTime.Name = "lblTime";
			this.lblTime.Size = new System.Drawing.Size(80, 20);
			this.lblTime.TabIndex = 0;
			this.lblTime.Text = "00:00";
			this.lblTime.Visible = false;
			// 
			// lblDate
			// 
			this.lblDate.ForeColor = System.Drawing.SystemColors.ControlLight;
			this.lblDate.Location = new System.Drawing.Point(4, 31);
			this.lblDate.Name = "lblDate";
			this.lblDate.Size = new System.Drawing.Size(80, 16);
			this.lblDate.TabIndex = 0;
			this.lblDate.Text = "0000/00/00";
			this.lblDate.Visible = false;
			// 
			// lblUnit
			// 
			this.lblUnit.Font = new System.Drawing.Font("Arial", 76F, System.Drawing.FontStyle.Bold);
			this.lblUnit.ForeColor = System.Drawing.SystemColors.ControlLight;
			this.lblUnit.Location = new System.Drawing.Point(70, 410);
			this.lblUnit.Name = "lblUnit";
			this.lblUnit.Size = new System.Drawing.Size(650, 100);
			this.lblUnit.TabIndex = 0;
			this.lblUnit.Text = "0.0000";
			// 
			// MainForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.ClientSize = new System.Drawing.Size(800, 800);
			this.ControlBox = false;
			this.Controls.Add(this.lblUnit);
			this.Controls.Add(this.lblValue);
			this.Controls.Add(this.lblDate);
			this.Controls.Add(this.lblTime);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Name = "MainForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Text = "Form1";
			this.ResumeLayout(false);

		}

		#endregion
		#endregion

    }
}
