/*
 * Shows a titled list of options as radio buttons in a modeless form and reports the choice
 * through the inherited ModalessFormResult delegate rather than a dialog result. Each button's Tag
 * holds a bound integer that the tap handler copies into selectedIndex. The form then closes
 * itself and invokes the delegate with true, so the callback reads SelectedIndex, IsCustomOption
 * and CustomValue from a closed form. Tapping the title bar closes the form and reports false. An
 * optional extra button tagged int.MinValue first opens a NumericBox and reports only once that
 * box succeeds.
 */
using System;
using System.Windows.Forms;
using System.Drawing;


using VALDENOR.Windows;
using VALDENOR.Windows.Controls;
using VALDENOR.Resources;
using VALDENOR.Windows.Helper;
using VALDENOR.Windows.Forms;


namespace VALDENOR.UI.Components
{
    public class RadioListForm : ucModalessForm
    {
        #region Constants
        // Position
        const int mTop = 5;
        const int mSpace = 5;
        #endregion

        #region Members
        System.Drawing.Image _background = VALDENOR.Resources.ImagesManager.MainScreen.FullBackground;

        /// <summary>
        /// Tag of the last tapped button, or int.MinValue for the custom entry. The string[]
        /// constructors seed it from selIdx, and the RadioListItem ones leave it at 0.
        /// </summary>
        int selectedIndex;
      
        float customValue;

        VALDENOR.Windows.Controls.ucPanel pnlItems;
        ucTitleBar titleBar;

        System.ComponentModel.IContainer components = null;
        #endregion

        #region Properties
        public int SelectedIndex
        {
            get
            {
                return selectedIndex;
            }
        }

        public bool IsCustomOption
        {
            get
            {
                // int.MinValue is reserved for the custom entry, so a real option bound to that
                // value would also read as custom.
                return selectedIndex == int.MinValue;
            }
        }

        public float CustomValue
        {
            get
            {
                // Set only when the NumericBox reports success. Otherwise it keeps its last value,
                // which starts at 0.
                return customValue;
            }
        }
        #endregion

        #region Constructor
        public RadioListForm(string title, string[] options)
            : this(title, options, -1, false)
        {
        }

        public RadioListForm(string title, string[] options, int selIdx)
            : this(title, options, selIdx, false)
        {
        }

        public RadioListForm(string title, string[] options, bool isSupportCustom)
            : this(title, options, -1, isSupportCustom)
        {
        }
        #endregion

        /// <summary>
        /// All string[] constructors end here. Each option is bound to its position in the array,
        /// so SelectedIndex equals that position.
        /// </summary>
        public RadioListForm(string title, string[] options, int selIdx, bool isSupportCustom)
        {
            // Forms Designer에서 Form을 구성할 때 필요합니다.
            InitializeComponent();

            // one-time layout
            this.SuspendLayout();

            // TitleBar Setting
            titleBar.Title = title;
            titleBar.Style = TitleBarStyle.UP;
            titleBar.Tapped += titleBar_Tapped;

            // Scroll
            pnlItems.BackColor = VALDENOR.Resources.ThemesManager.Theme.FullScreenBackColor;
            pnlItems.Image = VALDENOR.Resources.ImagesManager.MainScreen.FullPanelBack;
            // Overrides the false set in InitializeComponent, where AutoScroll is also switched
            // on.
            pnlItems.IsArcScrollBar = true;

            // Option들을 Radio Button으로 생성
            this.selectedIndex = selIdx;
            int i = 0;
            foreach (string s in options)
            {
                var rbtn = CreateRadioButtons(s, string.Empty, i);
                // Row y is 5 + i * (height + 5). With the 75-pixel height from CreateRadioButtons,
                // the third option (i = 2) sits at 165.
                rbtn.Location = new Point(0, (mTop + (i * (rbtn.Height + mSpace))));
                if (i == selIdx) rbtn.Checked = true;
                ++i;
            }
            if (isSupportCustom)
            {
                var rbtn = CreateRadioButtons(VALDENOR.Resources.StringsManager.GetString("StepMode_Custom"), "", Int32.MinValue);
                // i equals the option count here, so the custom entry takes the row right after
                // the last option. With no options it sits at y 5.
                rbtn.Location = new Point(0, (mTop + (i * (rbtn.Height + mSpace))));
            }

            // one-time layout
            this.ResumeLayout(false);
        }

        //다국어 처리로 KeyWord를 추가한 생성자
        public RadioListForm(string title, RadioListItem[] items)
            : this(title, items, -1, false)
        {
        }

        /// <summary>
        /// Buttons are bound to each item's Value and keyword, but selIdx is still compared with
        /// the array position, not with Value.
        /// </summary>
        public RadioListForm(string title, RadioListItem[] items, int selIdx, bool isSupportCustom)
        {
            // Forms Designer에서 Form을 구성할 때 필요합니다.
            InitializeComponent();

            // one-time layout
            this.SuspendLayout();

            // TitleBar Setting
            titleBar.Title = title;
            titleBar.Style = TitleBarStyle.UP;
            titleBar.Tapped += titleBar_Tapped;

            // Scroll
            pnlItems.BackColor = VALDENOR.Resources.ThemesManager.Theme.FullScreenBackColor;
            pnlItems.Image = VALDENOR.Resources.ImagesManager.MainScreen.FullPanelBack;
            pnlItems.IsArcScrollBar = true;

            // Option들을 Radio Button으로 생성
            int i = 0;
            for(i=0; i<items.Length; i++)
            {
                RadioListItem listItem = items[i];
                var rbtn = CreateRadioButtons(listItem.OptionText, listItem.OptionTextLocalizableTextKeyWord, listItem.Value);
                rbtn.Location = new Point(0, (mTop + (i * (rbtn.Height + mSpace))));
                if (i == selIdx)
                    rbtn.Checked = true;
            }
            if (isSupportCustom)
            {
                var rbtn = CreateRadioButtons(VALDENOR.Resources.StringsManager.GetString("StepMode_Custom"), "", Int32.MinValue);
                rbtn.Location = new Point(0, (mTop + (i * (rbtn.Height + mSpace))));
            }

            // one-time layout
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Each button is 500 by 75, named from bindValue, parented to pnlItems, and sends Tapped
        /// to btnItem_Click. Equal bind values give equal names and tags.
        /// </summary>
        VALDENOR.Windows.Controls.ucRadioButton CreateRadioButtons(string text, string localizableTextKeyword, int bindValue)
        {
            var cntrl = new VALDENOR.Windows.Controls.ucRadioButton();
            cntrl.Image = null;
            cntrl.Size = new Size(500, 75);
            cntrl.LocalizableTextKeyword = localizableTextKeyword;
            cntrl.Name = string.Format("rbtn{0}", bindValue);
            cntrl.Tag = bindValue;
            cntrl.Text = text;
            cntrl.Tapped += btnItem_Click;
            cntrl.Parent = this.pnlItems;
            return cntrl;
        }

        void btnItem_Click(object sender, EventArgs e)
        {
            VALDENOR.Windows.Controls.ucRadioButton btnRadio = sender as VALDENOR.Windows.Controls.ucRadioButton;
            if (btnRadio != null)
            {
                // Set before any custom value exists, so a NumericBox dismissed without a result
                // leaves the form open but already reporting IsCustomOption.
                selectedIndex = (int)btnRadio.Tag;
                if (selectedIndex == Int32.MinValue)
                {
                    NumericBox numericBox = new NumericBox();
                    numericBox.Title = VALDENOR.Resources.StringsManager.GetString("StepMode_Custom");
                    numericBox.Value = 0;
                    numericBox.Decimals = 2;
                    numericBox.ModalessFormResult = new ModalessFormResultDelegate(delegate(object entity, bool result)
                    {
                        if (result)
                        {
                            // Rounded to the two decimals set above, so 3.14159 becomes 3.14,
                            // before this form closes and the delegate is called with true.
                            customValue = (float)Math.Round(numericBox.Value, numericBox.Decimals);
                            this.Close();
                            if(ModalessFormResult != null) ModalessFormResult(this, true);
                        }
                    });
                    numericBox.Show();
                }
                else
                {
                    // Close comes before the callback, so the handler runs after this form has
                    // been closed.
                    this.Close();
                    if (ModalessFormResult != null) ModalessFormResult(this, true);
                }
            }
        }

        void titleBar_Tapped(object sender, EventArgs e)
        {
            // The title bar acts as a cancel: the form closes and the delegate gets false, leaving
            // selectedIndex unchanged.
            this.Close();
            if (ModalessFormResult != null) ModalessFormResult(this, false);
        }
        #region override event

        protected override void OnPaint(PaintEventArgs e)
        {
            // Black is passed as the color key when the background fills the client area, then
            // ArcForm.Entity redraws its bitmaps.
            GraphicsHelper.DrawImageWithDefaultColorKey(e.Graphics, _background, this.ClientRectangle, this.ClientRectangle, Color.Black);
            ArcForm.Entity.DrawAllBmp();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Windows Form Designer generated code

        void InitializeComponent()
        {
            this.pnlItems = new VALDENOR.Windows.Controls.ucPanel();
            this.titleBar = new ucTitleBar();
            this.SuspendLayout();
            // 
            // pnlItems
            // 
            this.pnlItems.AutoScroll = true;
            this.pnlItems.IsArcScrollBar = false;
            this.pnlItems.Location = new Point(150, 150);
            this.pnlItems.Name = "pnlItems";
            this.pnlItems.Size = new Size(650, 500);
            // 
            // titleBar
            // 
            this.titleBar.Location = new Point(0, 0);
            this.titleBar.Name = "titleBar";
            this.titleBar.TabIndex = 1;
            this.titleBar.Title = "";
            // 
            // RadioListForm
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.ClientSize = new Size(800, 800);
            this.Controls.Add(this.titleBar);
            this.Controls.Add(this.pnlItems);
            this.FormBorderStyle = FormBorderStyle.None;
            this.Name = "RadioListForm";
            this.ResumeLayout(false);
        }

        #endregion
    }
}
