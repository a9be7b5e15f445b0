/*
 * Runs an interactive method step driven from native code. The pointer constructor wraps a
 * method-call handle and binds two delegates that the owner invokes to push a step's data or to
 * close the dialog. Each ShowMethodUI call loads new show and input data. For dynamic displays it
 * refreshes only the message text. Otherwise it tears down the previous controls and rebuilds a
 * wrapped message label, plus an optional edit or combo item, inside the panel. The back button
 * and the menu's Next entry hand the user's choice back through the method data, and Next first
 * validates the entered value.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using System.Threading;
using System.Collections.Generic;
using VALDENOR.Windows.Helper;
using VALDENOR.Windows.Controls;
using VALDENOR.Windows.Forms;
using VALDENOR.SDCControls.BaseComponent;
using SDCModule;
using SDCModule.SDCDrawClass;
using SelreFen.OS;
using VALDENOR.Resources;
using System.Diagnostics;
using VALDENOR.UI.Components;

using SelreFen.IO.Log;

namespace VALDENOR.SDCControls.Forms
{
    public class SDCMethodDialog : ucPGCSDCBaseForm
    {
        /// <summary>
        /// Set current method data to get data. And Set User Input
        /// </summary>
        protected SDCMethodDialogData CurrentMethodData;

        /// <summary>
        /// Supplied by the creator and set once in Load, then cleared, so a later Load does not
        /// signal it again.
        /// </summary>
        protected AutoResetEvent constructEvent;

        /// <summary>
        /// Bound to ShowMethodUI by the pointer constructor; the owner invokes it to push each new
        /// step.
        /// </summary>
        public SDCModule.SDCSupportModule.ShowMethodsDataSyncEventHandler ShowMethodsDataSyncEvent;
        /// <summary>
        /// Bound to CloseMethodDialog by the pointer constructor.
        /// </summary>
        public SDCModule.SDCSupportModule.CloseMethodDialogSyncEventHandler CloseMethodDialogEvent;
        /// <summary>
        /// Created unsignalled by the pointer constructor and closed on dispose.
        /// </summary>
        public AutoResetEvent ClosedEvent { get; set; }
        /// <summary>
        /// Maps to the title label's text; the Help entry and the edit item both take their caption
        /// from it.
        /// </summary>
        public override string Title
        {
            get
            {
                return lblTitle.Text;
            }
            set
            {
                lblTitle.Text = value;
            }
        }

        /// <summary>
        /// Help text for the current step; when it is empty the menu omits the Help entry.
        /// </summary>
        protected string currentHelp = string.Empty;
        /// <summary>
        /// Whether the menu offers Next. Pressing Back or Next clears it, and it stays cleared
        /// until UpdateButtonsStatus runs for the next step.
        /// </summary>
        protected bool nextVisible = false;
        protected bool helpVisible = false;

        protected bool isReadOnly;
        protected bool isPassword;
        /// <summary>
        /// Kind of control built for the last step. RemovePreviousControl reads it to decide what
        /// to tear down, and HARTDATE and TIME steps are recorded here as EDIT.
        /// </summary>
        protected UI_DATA_TYPE previousControlType;

        protected ucPanel panel = null;
        protected ucLabel lblTitle = null;
        protected ucLabel lblInformation = null;
        protected ucIconButton btnBack = null;
        protected ucIconButton btnMenu = null;

        /// <summary>
        /// Edit or combo item for the current step; it is null after tear-down.
        /// </summary>
        protected SDCMethodListItem methodItem;

        /// <summary>
        /// Builds a fixed layout 800 pixels wide. It has a 136-high title strip at the top, a 500
        /// by 480 content panel at (125, 150), and two 395-wide buttons at y 664 with a 10-pixel
        /// gap between them.
        /// </summary>
        protected SDCMethodDialog()
        {
            this.SuspendLayout();

            #region lblTitle
            lblTitle = new ucLabel();
            lblTitle.Location = new System.Drawing.Point(0, 0);
            lblTitle.Size = new System.Drawing.Size(800, 136);
            lblTitle.Transparent = false;
            lblTitle.Font = new System.Drawing.Font("Arial", 24F, System.Drawing.FontStyle.Bold);
            lblTitle.IsDrawParentBackGround = true;
            lblTitle.ParentImage = ImagesManager.MainScreen.Top;
            lblTitle.TextRect = new System.Drawing.Rectangle(0, 30, 800, 106);
            lblTitle.Parent = this;
            lblTitle.Tapped += new EventHandler(lblTitle_Tapped);
            #endregion

            #region panel
            panel = new ucPanel();
            panel.Location = new System.Drawing.Point(125, 150);
            panel.Size = new System.Drawing.Size(500, 480);
            panel.Parent = this;
            #endregion

            #region lblInformation
            lblInformation = new ucLabel();
            lblInformation.Location = new System.Drawing.Point(0, 0);
            lblInformation.BackColor = ThemesManager.Theme.MainScreenBackColor;
            lblInformation.Transparent = false;
            // The information label sits inside the panel, and its size is set for each step once
            // the text has been wrapped.
            lblInformation.Parent = panel;
            #endregion

            #region btnBack
            btnBack = new ucIconButton();
            btnBack.Location = new System.Drawing.Point(0, 664);
            btnBack.Size = new System.Drawing.Size(395, 136);
            btnBack.TransParent = false;
            btnBack.Image = ImagesManager.General.Back;
            btnBack.BackgroundImage = ImagesManager.General.LeftButtonBackGround;
            btnBack.BackgroundImageActive = ImagesManager.General.LeftButtonBackGroundActive;
            btnBack.BackgroundImageDisable = VALDENOR.Resources.ImagesManager.General.LeftButtonBackGroundDisable;
            btnBack.IsUseLocationDrawBackbmp = false;
            btnBack.ImageRec = new System.Drawing.Rectangle(290, 35, 40, 40);
            btnBack.Parent = this;
            btnBack.Tapped += new EventHandler(btnBack_Tapped);
            #endregion

            #region btnMenu
            btnMenu = new ucIconButton();
            btnMenu.Location = new System.Drawing.Point(405, 664);
            btnMenu.Size = new System.Drawing.Size(395, 136);
            btnMenu.TransParent = false;
            btnMenu.Image = ImagesManager.General.More;
            btnMenu.BackgroundImage = ImagesManager.General.RightButtonBackGround;
            btnMenu.BackgroundImageActive = ImagesManager.General.RightButtonBackGroundActive;
            btnMenu.IsUseLocationDrawBackbmp = false;
            btnMenu.ImageRec = new System.Drawing.Rectangle(65, 35, 40, 40);
            btnMenu.Parent = this;
            btnMenu.Tapped += new EventHandler(btnMenu_Tapped);
            #endregion

            this.Load += new System.EventHandler(SDCMethodDialog_Load);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Used by native callers: the pointer is wrapped in method data, and waitEvent is kept
        /// until Load sets it.
        /// </summary>
        public SDCMethodDialog(IntPtr hCmethodCallPtr, AutoResetEvent waitEvent)
            : this()
        {
            CurrentMethodData = new SDCMethodDialogData(hCmethodCallPtr);

            constructEvent = waitEvent;
            ShowMethodsDataSyncEvent = new SDCModule.SDCSupportModule.ShowMethodsDataSyncEventHandler(ShowMethodUI);
            CloseMethodDialogEvent = new SDCModule.SDCSupportModule.CloseMethodDialogSyncEventHandler(CloseMethodDialog);
            ClosedEvent = new AutoResetEvent(false);
        }

        /// <summary>
        /// Finalizer path: child controls are touched only when disposing is true, so only the
        /// method data and events are released here.
        /// </summary>
        ~SDCMethodDialog()
        {
            Dispose(false);
        }

        #region Event Handlers
        private void lblTitle_Tapped(object sender, EventArgs e)
        {
            TitleBarTapped(this);
        }

        private void btnBack_Tapped(object sender, EventArgs e)
        {
            // Back and Next both put the dialog into this state before handing control to the
            // method data; UpdateButtonsStatus restores it when the next step is shown.
            nextVisible = false;
            btnBack.Enabled = false;
            CurrentMethodData.OnAbortButton();
        }

        private void btnMenu_Tapped(object sender, EventArgs e)
        {
            // Function codes 0 to 2 are always offered, while 3 (Help) and 4 (Next) depend on the
            // current step's flags; the callback below dispatches on the same codes.
            List<PopMenuItem> items = new List<PopMenuItem>() { new PopMenuItem("Menu_HART_CommStatus", ImagesManager.Control.Menu.SDC_CommStatus, 0),
                        new PopMenuItem("Menu_HART_DeviceStatus", ImagesManager.Control.Menu.SDC_DeviceStatus, 1),
                        new PopMenuItem("Menu_HART_RefValue", ImagesManager.Control.Menu.SDC_Ref, 2)};

            if (helpVisible) items.Add(new PopMenuItem("Menu_HART_Help", ImagesManager.Control.Menu.SDC_Help, 3));
            if (nextVisible) items.Add(new PopMenuItem("Menu_HART_Next", ImagesManager.Control.Menu.SDC_Next, 4));

            MenuForm.Entity.Initial(items);
            // The menu is modeless, so the choice is handled in this callback; a false result runs
            // nothing.
            MenuForm.Entity.ModalessFormResult = (entity, result) => 
            { 
                if (result)
                {
                    switch ((entity as MenuForm).FuncCode)
                    {
                        case 0:
                            CommStatusTapped();
                            break;
                        case 1:
                            DeviceStatusTapped();
                            break;
                        case 2:
                            StandardSourceTapped();
                            break;
                        case 3:
                            HelpTapped(currentHelp, this.Title);
                            break;
                        case 4:
                            NextTapped();
                            break;
                    }
                }
            };
            MenuForm.Entity.Show();
        }

        private void NextTapped()
        {
            string errorMessage, currentValue;
            // Edit-style steps (including date and time) validate the item's text, and combo steps
            // validate the selected entry. A failed check shows a message and returns without
            // advancing. Other step types advance with no check.
            switch (CurrentMethodData.GetMethodDialogShowType())
            {
                case UI_DATA_TYPE.EDIT:
                case UI_DATA_TYPE.HARTDATE:
                case UI_DATA_TYPE.TIME:
                    errorMessage = string.Empty;
                    currentValue = methodItem.EditText;
                    if (!CurrentMethodData.ValidateAndUpdateEditBoxValue(currentValue, ref errorMessage))
                    {
                        using (SDCMessageForm form=new SDCMessageForm())
                        {
                            form.Title = SDCControlResourceManager.GetString("SDC_Method_Invalid_Input_Title");
                            form.Message = errorMessage;
                            form.ShowDialog();
                        }
                        return;
                    }
                    break;
                case UI_DATA_TYPE.COMBO:
                    if (!CurrentMethodData.ValidateAndUpdateComboBoxValue(methodItem.CurrentSelection))
                    {
                        using (SDCMessageForm messageForm=new SDCMessageForm())
                        {
                            messageForm.Title = SDCControlResourceManager.GetString("SDC_Method_Invalid_Input_Title");
                            messageForm.Message = SDCControlResourceManager.GetString("SDC_Method_ComboBox_Invalid_Input_Message");
                            messageForm.ShowDialog();
                        }
                        return;
                    }
                    break;
                default:
                    break;
            }
            
            nextVisible = false;
            btnBack.Enabled = false;
            CurrentMethodData.OnNextButton();
        }

        private void SDCMethodDialog_Load(object sender, EventArgs e)
        {
            // The title is set before the waiting caller is released, and the field is cleared so
            // that the event is set only once.
            Title = CurrentMethodData.GetMethodDialogName();

            constructEvent.Set();

            constructEvent = null;
        }
        #endregion

        protected void CloseMethodDialog(IntPtr currentMethodCall)
        {
            // Disposing and clearing the method data here lets the later Dispose find it null and
            // skip it.
            if (CurrentMethodData != null)
            {
                CurrentMethodData.Dispose();
                CurrentMethodData = null;
            }
            this.Close();
        }

        protected void ShowMethodUI(IntPtr curretMethodCall,IntPtr showData, IntPtr userInputData)
        {
            // Layout is suspended once and resumed on every exit, including the early return for
            // dynamic displays.
            this.SuspendLayout();

            // With either pointer zero, the call does nothing beyond suspending and resuming
            // layout.
            if (showData != IntPtr.Zero && userInputData != IntPtr.Zero)
            {
                //Initial the view data and User Input data
                if (CurrentMethodData.SetExchangeData(showData, userInputData))
                {
                    // Dynamic displays keep the existing controls and only replace the message
                    // text, sizing the label to the whole panel; the return skips the rebuild.
                    // When SetExchangeData returns false, control falls through to the full
                    // rebuild.
                    if (CurrentMethodData.IsDynamicDisplay())
                    {
                        
                        //Deal the Text information only to save the performance
                        switch (CurrentMethodData.GetMethodDialogShowType())
                        {
                            case UI_DATA_TYPE.TEXT_MESSAGE:
                            case UI_DATA_TYPE.EDIT:
                            case UI_DATA_TYPE.HARTDATE:
                            case UI_DATA_TYPE.COMBO:
                            case UI_DATA_TYPE.TIME:
                                lblInformation.Text = CurrentMethodData.GetMethodDialogTextMessage();
                                lblInformation.Size = panel.Size;
                                break;
                            case UI_DATA_TYPE.UNKNOWN_UI_DATA_TYPE:
                            default:
                                break;
                        }
                        this.ResumeLayout();
                        return;
                    }
                }
                // The read-only and password flags are captured before the rebuild because
                // SetUpEditListItem applies them to the new item.
                if(CurrentMethodData.IsReadOnly())
                    isReadOnly=true;
                else
                    isReadOnly = false;
                if (CurrentMethodData.IsPassword())
                {
                    isPassword = true;
                }
                else
                {
                    isPassword = false;
                }

                //Process previous control
                RemovePreviousControl();

                UpdateButtonsStatus();
                
                UpdateDynamicControls();
                panel.InitializeScrollBar();
            }
            this.ResumeLayout();
        }

        protected void UpdateButtonsStatus()
        {
            //Set button status
            CurrentMethodData.InitialButtonStatus();
            // InitialButtonStatus runs first so that the enable flags read here reflect this step.
            if (CurrentMethodData.IsAbortButtonEnable)
                btnBack.Enabled = true;
            else
                btnBack.Enabled = false;

            if (CurrentMethodData.IsNextButtonEnable)
                nextVisible = true;
            else
                nextVisible = false;

            // An empty help string hides the menu's Help entry; any other text shows it.
            currentHelp = string.Empty;
            currentHelp = CurrentMethodData.GetMethodDialogHelp();
            if (currentHelp != string.Empty)
                helpVisible = true;
            else
                helpVisible = false;
        }

        protected void UpdateDynamicControls()
        {
            // Each branch records the control type for the next tear-down. Text steps get only the
            // label, and edit, date, time and combo steps also get a list item placed below it.
            switch (CurrentMethodData.GetMethodDialogShowType())
            {
                case UI_DATA_TYPE.UNKNOWN_UI_DATA_TYPE:
                    //Nothing to do
                    break;
                case UI_DATA_TYPE.TEXT_MESSAGE:
                    previousControlType = UI_DATA_TYPE.TEXT_MESSAGE;
                    SetUpInformationBox();
                    break;
                case UI_DATA_TYPE.EDIT:
                case UI_DATA_TYPE.HARTDATE:
                case UI_DATA_TYPE.TIME:
                    previousControlType = UI_DATA_TYPE.EDIT;
                    SetUpInformationBox();
                    SetUpEditListItem(UI_DATA_TYPE.EDIT);
                    break;
                case UI_DATA_TYPE.COMBO:
                    previousControlType = UI_DATA_TYPE.COMBO;
                    SetUpInformationBox();
                    SetUpEditListItem(UI_DATA_TYPE.COMBO);
                    break;
                default:
                    break;
            }
        }

        protected void SetUpEditListItem(UI_DATA_TYPE type)
        {
            // Style is None whether or not the step is read-only; only Enabled differs.
            methodItem = new SDCMethodListItem(this.Title, currentHelp, type,CurrentMethodData);
            if (isReadOnly)
            {
                methodItem.ItemStyle = ListItemStyle.None;
                methodItem.Enabled = false;
            }
            else
            {
                methodItem.ItemStyle = ListItemStyle.None;
                methodItem.Enabled = true;
            }
            // A password hides the head text by replacing it with as many asterisks as it had
            // characters, so a 6-character value shows as six asterisks.
            if (isPassword)
            {
                methodItem.IsPassword = isPassword;
                methodItem.HeadText = new string('*', methodItem.HeadText.Length);
            }
            // Places the item 5 pixels below the label and 5 from the panel edge; for a label at y
            // 0 that is 110 high, the item lands at (5, 115).
            methodItem.Location = new Point(5, lblInformation.Location.Y + lblInformation.Size.Height + 5);
            panel.Controls.Add(methodItem);
            
        }

        protected void SetUpInformationBox()
        {
            // Trimming and escape conversion happen before wrapping, so the measurement sees the
            // final characters.
            string text=CurrentMethodData.GetMethodDialogTextMessage();
            text = text.Trim();
            text = SDCStringFormatHelper.ConvertEscapeCharacter(text);
            SetUpInformationBoxRect(ref text);
            lblInformation.Text = text;
            panel.Controls.Add(lblInformation);
        }

        protected void SetUpInformationBoxRect(ref string text)
        {
            // The label first gets the panel width and a 55-pixel height so that its client width
            // serves as the wrap width. It is then resized to the measured size of the wrapped
            // text, which lets SetUpEditListItem place the item just below it.
            Graphics g = this.CreateGraphics();
            lblInformation.Size = new Size(panel.Width, 55);
            text = GetMultiText(g, text, lblInformation.Font, lblInformation.ClientRectangle.Width);
            g.Dispose();
            lblInformation.Size = Native.MeasureString(lblInformation.Handle, text, lblInformation.ClientRectangle, lblInformation.Font);
        }

        /// <summary>
        /// Greedy line wrap. While the remaining text is wider than width, it finds the longest
        /// prefix that fits, cuts it off as a line and repeats. The lines are then joined with
        /// newline characters, followed by the remainder.
        /// </summary>
        protected string GetMultiText(Graphics gImage,string txtValue,System.Drawing.Font font,float width)
        {
            string m_text = txtValue;
            float zl = width;
            string oldContent = txtValue;
            List<string> listContent = new System.Collections.Generic.List<string>();
            while (gImage.MeasureString(oldContent, font).Width > zl)
            {
                int i_width = 0;
                for (int i = 0; i < oldContent.Length; i++)
                {
                    if (gImage.MeasureString(oldContent.Substring(0, i + 1), font).Width > zl)
                    {
                        // i is the first index whose prefix is too wide, so i - 1 is the last
                        // index that still fits.
                        i_width = i - 1;
                        break;
                    }
                }
                // Any language string containing "en" breaks at word boundaries when the cut
                // character and the one after it are both non-whitespace; other languages break
                // exactly where the width runs out.
                if (SDCModule.SDCModule.SDCInstance.SDCLanguage.Contains("en"))
                {
                    if (!string.IsNullOrEmpty(oldContent.Substring(i_width, 1).Trim())
                        && oldContent.Length > (i_width + 1) && !string.IsNullOrEmpty(oldContent.Substring(i_width + 1, 1).Trim()))
                    {
                        string jurStr = oldContent.Substring(0, i_width + 1);

                        // Searches backwards for whitespace so that the line ends with that
                        // whitespace character; if there is none, the cut stays mid-word.
                        for (int i = jurStr.Length - 1; i >= 0; i--)
                        {
                            if (string.IsNullOrEmpty(jurStr.Substring(i, 1).Trim()))
                            {
                                i_width = i;
                                break;
                            }
                        }

                    }
                }

                // Example with one unit per character and width 10: for "hello world again", the
                // cut first ends at "hello worl", then moves back to the space at index 5. That
                // gives the line "hello " and leaves "world again", which then splits into "world
                // " and "again".
                listContent.Add(oldContent.Substring(0, i_width + 1));

                oldContent = oldContent.Remove(0, i_width + 1);

            }

            // If no line was cut, the text comes back unchanged.
            if (listContent.Count > 0)
            {
                m_text = string.Empty;
                foreach (string str in listContent)
                {
                    m_text += str + '\n';
                }
                m_text += oldContent;
            }
            else
            {
                m_text = oldContent;
            }
            return m_text;
        }

        /// <summary>
        /// Remove the useless control in panel
        /// </summary>
        protected void RemovePreviousControl()
        {
            // Tear-down follows the type recorded for the previous step, not the type of the step
            // now arriving.
            switch (previousControlType)
            {
                case UI_DATA_TYPE.UNKNOWN_UI_DATA_TYPE:
                    break;
                case UI_DATA_TYPE.TEXT_MESSAGE:

                    lblInformation.Text = string.Empty;
                    panel.Controls.Remove(lblInformation);

                    break;
                case UI_DATA_TYPE.EDIT:
                case UI_DATA_TYPE.HARTDATE:
                case UI_DATA_TYPE.TIME:
                    {
                        panel.Controls.Remove(methodItem);
                        panel.Controls.Remove(lblInformation);
                        SDCMethodListItem tmp = methodItem;

                        // Disposal is marshalled through Invoke onto the item's thread, and
                        // methodItem is cleared so a later Dispose skips it.
                        tmp.Invoke(new MethodInvoker(delegate()
                        {
                            tmp.Dispose();
                        }));
                        methodItem = null;
                        lblInformation.Text = string.Empty;
                    }
                    break;
                case UI_DATA_TYPE.COMBO:
                    {
                        panel.Controls.Remove(methodItem);
                        panel.Controls.Remove(lblInformation);
                        SDCMethodListItem tmp = methodItem;

                        tmp.Invoke(new MethodInvoker(delegate()
                        {
                            tmp.Dispose();
                        }));
                        methodItem = null;
                        lblInformation.Text = string.Empty;
                    }
                    break;
                default:
                    break;
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Child controls are removed and disposed only when disposing is true. The method
            // data, the construct event reference and ClosedEvent are released on both paths,
            // including from the finalizer.
            if (disposing)
            {
                if (methodItem != null)
                {
                    panel.Controls.Remove(methodItem);
                    methodItem.Dispose();
                    methodItem = null;
                }

                if (lblInformation != null)
                {
                    panel.Controls.Remove(lblInformation);
                    lblInformation.Dispose();
                    lblInformation = null;
                }
            }

            if (CurrentMethodData != null)
            {
                CurrentMethodData.Dispose();
                CurrentMethodData = null;
            }

            constructEvent = null;

            if (ClosedEvent != null)
            {
                ClosedEvent.Close();
                ClosedEvent = null;
            }

            base.Dispose(disposing);
        }
    }
}
