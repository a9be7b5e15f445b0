/*
 * Shows a borderless, themed panel with a percent progress bar, a painted title and message, and
 * one button while an SDC module starts up on its own thread. OnLoad registers
 * UpdateSDCStartingUpInfo as the module's operating-info callback and then starts that thread.
 * Each callback is marshalled onto the UI thread with Invoke, where it updates the fields that
 * OnPaint draws. The form ends by setting DialogResult: OK when the module reports Online, and
 * Cancel when the user taps while the module is Started. If a user cancel gets no answer before
 * the close timer's countdown runs out, the form also ends with Cancel after aborting the recorded
 * starting thread.
 */
using System;
using System.ComponentModel;
using System.Drawing;

using System.Threading;
using System.Windows.Forms;

using VALDENOR.Core;
using VALDENOR.Module;
using VALDENOR.Resources;
using VALDENOR.UI.Components.PopupForms;
using VALDENOR.Windows.Controls;
using VALDENOR.Windows.Forms;
using VALDENOR.Windows.Helper;

using SelreFen.IO.Log;
using SelreFen.OS;

namespace VALDENOR.SDCControls.Forms
{
    public class SDCConnectingForm:ucForm
    {
        ucIconButton btnCancel;
        ucPictureBox picMsgIcon;
        ucProgressBar progressBar;
        IContainer components = null;
        Image _background = ImagesManager.Message.MessageBackground;
        SDCModule.SDCModule sdcModule = null;
        System.Windows.Forms.Timer closeTimer;
        /// <summary>
        /// Countdown for CloseMonitor, which decrements it once per one-second tick after a user
        /// cancel. Because the test is `closeCount-- &lt; 0`, it is first true when the value is
        /// -1: ticks 1 to 21 take it from 20 down to -1, so the forced termination happens on tick
        /// 22, about 22 seconds after the tap.
        /// </summary>
        int closeCount = 20;

        /// <summary>
        /// Client-area box for the message text: x 200, y 80, 480 wide, 100 tall. The constructor
        /// shrinks _messageFont until the wrapped message fits this height, and OnPaint draws into
        /// the same box.
        /// </summary>
        Rectangle _messageRectangle = new Rectangle(200,80,480, 100);
        Font _messageFont = null;
        /// <summary>
        /// Passed as the key color to DrawImageWithDefaultColorKey in OnPaint; it is read from the
        /// theme when the form is created.
        /// </summary>
        Color KeyColor = ThemesManager.Theme.BackColor;
        string _title = string.Empty;
        string _message = string.Empty;
        /// <summary>
        /// The close timer and the message font are released only on the disposing path, and only
        /// when components is non-null.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                if (closeTimer != null)
                {
                    closeTimer.Enabled = false;
                    closeTimer.Dispose();
                    closeTimer = null;
                }
                if (_messageFont != null)
                {
                    _messageFont.Dispose();
                    _messageFont = null;
                }
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Builds the button along the bottom (0,261, 800x121) and the 96x96 icon on a borderless
        /// 800x382 form. The progress bar is not created here; the constructor adds it.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnCancel = new VALDENOR.Windows.Controls.ucIconButton();
            this.picMsgIcon = new VALDENOR.Windows.Controls.ucPictureBox();
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(0, 261);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(800, 121);
            this.btnCancel.TabIndex = 7;
            this.btnCancel.TransParent = false;
            this.btnCancel.Tapped += new System.EventHandler(this.btnCancel_Tapped);
            // 
            // picMsgIcon
            // 
            this.picMsgIcon.Image = null;
            this.picMsgIcon.Location = new System.Drawing.Point(80, 80);
            this.picMsgIcon.Name = "picMsgIcon";
            this.picMsgIcon.Size = new System.Drawing.Size(96, 96);
            this.picMsgIcon.TabIndex = 6;
            //
            // SDCConnectingForm
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(96,96);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(800, 382);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.picMsgIcon);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "SDCConnectingForm";
            this.Text = "SDCConnectingForm";
            this.ResumeLayout(false);
        }
        public SDCConnectingForm(SDCModule.SDCModule sdcInstance)
        {
            // Must run first, because the lines below configure btnCancel and picMsgIcon, which
            // InitializeComponent creates.
            InitializeComponent();
            sdcModule = sdcInstance;
            this.SuspendLayout();
            //background image
            Image = _background;
            Location = new Point(0, 418);
            this.BackColor = ThemesManager.Theme.MsgBoxBackClr;
            this.ForeColor = ThemesManager.Theme.MsgBoxForeClr;

            //message icon
            picMsgIcon.ImageDrawingMode = ImageDrawingMode.Normal;
            picMsgIcon.BackColor = ThemesManager.Theme.MsgBoxBackClr;
            
            //progress bar
            progressBar = new ucProgressBar();
            progressBar.BackColor = ThemesManager.Theme.FullScreenBackColor;
            progressBar.DisplayFormat = DisplayFormat.Percent;
            progressBar.Location = new Point(160, 150);
            progressBar.Size = new Size(480,40);
            progressBar.Parent = this;

            //cancel button
            btnCancel.BackgroundImage = _background;
            btnCancel.LocalizableTextKeyword = "Cancel";
            btnCancel.Image = ImagesManager.General.BigButtonBackGround;
            btnCancel.ActiveImage = ImagesManager.General.BigButtonBackGroundActive;

            // The timer is created here but not started. btnCancel_Tapped attaches CloseMonitor
            // and enables it.
            closeTimer = new System.Windows.Forms.Timer();
            
            _title = StringsManager.GetString("SDC_HART_Setup");
            _message = SDCControlResourceManager.GetString("SDC_Connecting_Message");
            // Starts at 20 pt bold in the form's font family. The block below only shrinks it if
            // the message would overflow.
            _messageFont = new Font(this.Font.Name, 20F, FontStyle.Bold);
            if (!string.IsNullOrEmpty(_message))
            {
                
                if (Native.MeasureString(this.Handle, _message, _messageRectangle, _messageFont).Height > _messageRectangle.Height)
                {
                    // Steps down 0.5 pt at a time (20, 19.5, 19, ...). Each step builds a new font
                    // and disposes the old one, stopping at the first size whose wrapped height is
                    // at most 100. The first pass recreates the font at the same 20 pt. If no size
                    // fits, the loop ends holding the 0.5 pt font.
                    for(float fontSize = _messageFont.Size ; fontSize > 0 ; fontSize = fontSize - 0.5F)
                    {
                        Font newFont = new Font(_messageFont.Name, fontSize, _messageFont.Style);
                        _messageFont.Dispose();
                        _messageFont = newFont;
                        if (!(Native.MeasureString(this.Handle, _message, _messageRectangle, _messageFont).Height > _messageRectangle.Height))
                            break;
                    }
                }
            }
            // The icon stays hidden until a start error or a user cancel shows it.
            picMsgIcon.Visible = false;
            this.ResumeLayout(false);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (sdcModule != null)
            {
                // The handler is set before the thread starts, so the thread can report through it
                // from its first update. If the start fails or there is no module, the failure is
                // logged and the form closes.
                sdcModule.SDCModuleOperatingInfo = new SDCModule.SDCModuleOperatingInfoEventHandler(UpdateSDCStartingUpInfo);
                
                if (!sdcModule.RunStartSDCModuleThread())
                {
                    LogHelper.WriteFatal(GetType(), "SDCConnectingForm start SDCModuleThread failed");
                    this.Close();
                }
            }
            else
            {
                LogHelper.WriteFatal(GetType(), "SDCConnectingForm OnLoad no SDCModule");
                this.Close();
            }
        }

        #region properties
        /// <summary>
        /// Set by the cancel button. The callback copies it into the module's ref flag, and it also
        /// stops StartingUp reports from being shown.
        /// </summary>
        public bool IsUserCancel { get; set; } = false;
        /// <summary>
        /// Becomes true just before CloseMonitor aborts the starting thread.
        /// </summary>
        public bool IsTerminateThread { get; protected set; } = false;
        #endregion

        /// <summary>
        /// Runs on the module's thread. The cancel flag is written before Invoke so the module sees
        /// it when the callback returns. The current thread is recorded so CloseMonitor can abort
        /// it. Invoke blocks this thread until the UI delegate finishes.
        /// </summary>
        private void UpdateSDCStartingUpInfo(uint errorCode,uint warningCode,uint progress,ref bool isUserCancel,SDCModule.SDCModuleOperatingState state)
        {
            isUserCancel = IsUserCancel;
            sdcModuleStartingThread = Thread.CurrentThread;
            this.Invoke(new MethodInvoker(delegate
            {
                if (!this.IsDisposed)
                {
                    // A start failure switches the panel to its error display and relabels the
                    // button "Done". With the module then in the Started state, a tap closes the
                    // form with Cancel.
                    if (state == SDCModule.SDCModuleOperatingState.Started)
                    {
                        if (errorCode != 0)
                        {
                            picMsgIcon.Image = ImagesManager.Message.Error;
                            picMsgIcon.Visible = true;
                            _title = SDCControlResourceManager.GetString("SDC_Start_Failed_Title");
                            _message = SDCControlResourceManager.GetSDCModuleErrorString(errorCode);
                            btnCancel.LocalizableTextKeyword = "Done";
                            btnCancel.Enabled = true;
                            progressBar.Visible = false;
                            LogHelper.WriteFatal(GetType(), string.Format("SDCConnectingForm start failed with message {0}", _message));
                        }
                    }
                    // A warning takes priority over an error, so progress moves only when both
                    // codes are zero. Progress only moves forward: at a value of 40, a report of
                    // 30 or 0 is ignored and a report of 55 is applied.
                    if((state == SDCModule.SDCModuleOperatingState.StartingUp) && (!IsUserCancel))
                    {
                        
                        if (warningCode != 0)
                        {
                            GlobalPopupManager.ShowMessagePopup(SDCControlResourceManager.GetSDCModuleWarningString(warningCode)
                                , SDCControlResourceManager.GetString("SDC_DDFile_Title"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }
                        else if (errorCode != 0)
                        {
                            GlobalPopupManager.ShowMessagePopup(SDCControlResourceManager.GetSDCModuleErrorString(errorCode)
                                , SDCControlResourceManager.GetString("SDC_DDFile_Title"), MessageBoxButtons.OK, MessageBoxIcon.Information);
                            progressBar.Visible = false;
                            LogHelper.WriteFatal(GetType(), string.Format("SDCConnectingForm start failed with message {0}", SDCControlResourceManager.GetSDCModuleErrorString(errorCode)));
                        }
                        else if ((progress != 0)&&(progress>progressBar.Value))
                        {
                            progressBar.Value = progress;
                        }
                    }
                    // Online applies the final progress, and setting DialogResult closes the modal
                    // form with OK.
                    if (state == SDCModule.SDCModuleOperatingState.Online)
                    {
                        progressBar.Value = progress;
                        this.DialogResult = DialogResult.OK;
                    }
                    // Repaints so that OnPaint draws the updated _title and _message.
                    this.Refresh();
                }
            }));
        }

        /// <summary>
        /// While the module is missing or not yet Started, a tap switches to the disconnect
        /// display, disables the button and starts the one-second countdown. In the Started state,
        /// the form closes with Cancel at once.
        /// </summary>
        private void btnCancel_Tapped(object sender, EventArgs e)
        {
            if ((sdcModule == null) || (sdcModule.SDCModuleState != SDCModule.SDCModuleOperatingState.Started))
            {
                IsUserCancel = true;
                _title = SDCControlResourceManager.GetString("SDC_Disconnect_Title");
                _message = SDCControlResourceManager.GetString("SDC_Disconnect_Message");
                btnCancel.Enabled = false;
                picMsgIcon.Image = ImagesManager.Message.Error;
                picMsgIcon.Visible = true;
                progressBar.Visible = false;
                closeTimer.Tick += new EventHandler(CloseMonitor);
                closeTimer.Interval = 1000;
                closeTimer.Enabled = true;
                this.Refresh();
            }
            else
            {
                this.DialogResult = DialogResult.Cancel;
            }
        }

        /// <summary>
        /// After the closeCount countdown, aborts the thread recorded by the last callback. If no
        /// callback ever arrived, that thread is null and the form just closes with Cancel.
        /// </summary>
        private void CloseMonitor(object sender,EventArgs e)
        {
            if(closeCount-- < 0)
            {
                LogHelper.WriteFatal(GetType(), "SDCConnectingForm no response, will force starting thread terminated");
                if (sdcModuleStartingThread != null)
                {
                    IsTerminateThread = true;
                    try
                    {
                        sdcModuleStartingThread.Abort();
                        sdcModuleStartingThread = null;
                    }
                    catch(Exception ex)
                    {
                        LogHelper.WriteFatal(GetType(), string.Format("SDCConnectingForm terminate thread got exception {0}", ex.ToString()));
                    }
                    finally
                    {
                        LogHelper.WriteFatal(GetType(), "SDCConnectingForm terminate thread over");
                        // Runs in finally, so the form closes with Cancel whether or not Abort
                        // throws.
                        this.DialogResult = DialogResult.Cancel;
                    }
                }
                else
                {
                    LogHelper.WriteFatal(GetType(), "SDCConnectingForm starting thread is null");
                    this.DialogResult = DialogResult.Cancel;
                }
            }
        }

        /// <summary>
        /// The thread that last delivered a callback. It is set in UpdateSDCStartingUpInfo, then
        /// used and cleared by CloseMonitor.
        /// </summary>
        Thread sdcModuleStartingThread;

        protected override void OnClosing(CancelEventArgs e)
        {
            // Stopping the timer keeps CloseMonitor from ticking while the form closes.
            closeTimer.Enabled = false;
            base.OnClosing(e);
        }
        /// <summary>
        /// Draws onto a copy of the background image. The title is centered in the top 70-pixel
        /// band at 28 pt, and the message sits top-left in _messageRectangle. The buffer is then
        /// copied to the screen with KeyColor. The progress bar and button are child controls that
        /// paint themselves.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            Bitmap buffer = new Bitmap(Image);
            Graphics gbuffer = Graphics.FromImage(buffer);
            Rectangle rtTitle = new Rectangle(0,0,this.Width,70);
            StringFormat format = new StringFormat();
            string title = _title;
            
            if (!string.IsNullOrEmpty(title))
            {
                format.Alignment = StringAlignment.Center;
                format.LineAlignment = StringAlignment.Center;
                Font titleFont = new Font("Lucida Sans Unicode", 28F, FontStyle.Bold);
                Brush brTitle = new SolidBrush(ForeColor);
                gbuffer.DrawString(title, titleFont, brTitle, rtTitle, format);
                brTitle.Dispose();
                titleFont.Dispose();
            }
            //draw message
            if (!string.IsNullOrEmpty(_message))
            {
                format.Alignment = StringAlignment.Near;
                format.LineAlignment = StringAlignment.Near;
                // LineLimit draws only whole lines that fit inside the rectangle's height.
                format.FormatFlags = StringFormatFlags.LineLimit;
                Brush brMsg = new SolidBrush(ThemesManager.Theme.MsgBoxMsgClr);
                gbuffer.DrawString(_message, _messageFont, brMsg, _messageRectangle, format);
                brMsg.Dispose();
            }
            GraphicsHelper.DrawImageWithDefaultColorKey(e.Graphics,
                    buffer, ClientRectangle, new Rectangle(0,0, Width, Height),
                    KeyColor);

            gbuffer.Dispose();
            buffer.Dispose();
        }

        /// <summary>
        /// OnPaint covers the whole client area with the buffered image, so the default background
        /// erase is skipped.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            // Do not draw forms background
        }
    }
}
