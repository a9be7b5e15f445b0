using System;
using System.Collections.Generic;
using System.Text;
using VALDENOR.Windows.Forms;
using VALDENOR.Windows.Controls;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

namespace VALDENOR.UI.Base.SettingForms.Electric
{
    public class StringUnitBox : ucModalessForm
    {
        private ucKeypad keyPad;
        private ucTextBox keypadTextBox;
        private VALDENOR.Windows.Controls.ucButton btnCancel;
        private VALDENOR.Windows.Controls.ucButton btnOK;
        private VALDENOR.UI.Components.ucTitleBar titleBar;
        /// <summary> 
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        /// <summary> 
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.keyPad = new VALDENOR.Windows.Controls.ucKeypad();
            this.keypadTextBox = new VALDENOR.Windows.Controls.ucTextBox();
            this.btnCancel = new VALDENOR.Windows.Controls.ucButton();
            this.btnOK = new VALDENOR.Windows.Controls.ucButton();
            this.titleBar = new VALDENOR.UI.Components.ucTitleBar();
            this.SuspendLayout();
            // 
            // keyPad
            //
            this.keyPad.IsChinese = false;
            this.keyPad.IsSupportLanguageChange = false;
            this.keyPad.Location = new System.Drawing.Point(0, 330);
            this.keyPad.Name = "keyPad";
            this.keyPad.Size = new System.Drawing.Size(800, 341);
            this.keyPad.TabIndex = 2;
            // 
            // keypadTextBox
            // 
            this.keypadTextBox.DeleteAllEnable = false;
            this.keypadTextBox.InputIndex = -1;
            this.keypadTextBox.Location = new System.Drawing.Point(125, 138);
            this.keypadTextBox.MaxLength = 20;
            this.keypadTextBox.Name = "keypadTextBox";
            this.keypadTextBox.Size = new System.Drawing.Size(550, 102);
            this.keypadTextBox.TabIndex = 5;
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(0, 679);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(400, 121);
            this.btnCancel.TabIndex = 10;
            this.btnCancel.TransParent = false;
            this.btnCancel.Tapped += new System.EventHandler(this.btnCancel_Tapped);
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(400, 679);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(400, 121);
            this.btnOK.TabIndex = 11;
            this.btnOK.TransParent = false;
            this.btnOK.Tapped += new System.EventHandler(this.btnOK_Tapped);
            // 
            // titleBar
            // 
            this.titleBar.Location = new System.Drawing.Point(0, 0);
            this.titleBar.Name = "titleBar";
            this.titleBar.TabIndex = 12;
            // 
            // StringUnitBox
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(800, 800);
            this.Controls.Add(this.titleBar);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.keypadTextBox);
            this.Controls.Add(this.keyPad);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "StringUnitBox";
            this.Text = "FormKeyPad";
            this.ResumeLayout(false);
        }

        #endregion
        private System.ComponentModel.IContainer components = null;

        #region 字段

        private bool _isSupportLanguageChange = false;
        private string _padText;
        private ucUnitHistoryBar historyBar;
        private bool isEmptyable = false;
        public bool IsEmptyable
        {
            get { return isEmptyable; }
            set { isEmptyable = value; }
        }

        /// <summary>
        /// 是否排除弧角
        /// </summary>
        public bool IsVacateArc = true;
        /// <summary>
        /// 排除以外的颜色
        /// </summary>
        private System.Drawing.Color KeyColor = VALDENOR.Resources.ThemesManager.Theme.BackColor;
        /// <summary>
        /// 背景图片
        /// </summary>
        private System.Drawing.Image BackGroundBmp = VALDENOR.Resources.ImagesManager.MainScreen.FullBackground;
        #endregion
        #region 属性

        public string PadText
        {
            get { return _padText; }
            set
            {
                _padText = value;
                this.keypadTextBox.Text = value;
                this.keypadTextBox.TextSelected = true;
            }
        }

        public int MaxLength
        {
            get
            {
                return this.keypadTextBox.MaxLength;
            }
            set
            {
                this.keypadTextBox.MaxLength = value;
            }
        }
        public bool TextSelected
        {
            get
            {
                return this.keypadTextBox.TextSelected;
            }
            set
            {
                this.keypadTextBox.TextSelected = value;
            }
        }
        #endregion

        #region 构造函数
        public StringUnitBox()
        {
            this.InitializeComponent();
            this.SuspendLayout();
            titleBar.Style = VALDENOR.UI.Components.TitleBarStyle.Title;
            titleBar.Title = VALDENOR.Resources.StringsManager.GetString("Unit");
            titleBar.Tapped += new EventHandler(titleBar_Tapped);
            historyBar = new ucUnitHistoryBar();
            this.historyBar.Parent = this;
            this.historyBar.Location = new Point(0, 240);
            this.historyBar.Font = new System.Drawing.Font("Lucida Sans Unicode", 24F, FontStyle.Bold);
            this.historyBar.ForeColor = System.Drawing.Color.White;
            this.historyBar.MoreBtnTapped = new OnBtnMoreTappedEventHandler(btnUserUnit_Tapped);
            this.historyBar.GetUnit = new OnUnitsHistoryTapped(GetUnitHistory);
            
            List<string> units = new List<string>();
            for (int i = 0; i < VALDENOR.Core.StringUnits.Entity.Units.Count; i++)
            {
                if (i >= 3 || string.IsNullOrEmpty(VALDENOR.Core.StringUnits.Entity.Units[i]))
                    break;
                units.Add(VALDENOR.Core.StringUnits.Entity.Units[i]);
            }
            historyBar.Units = units;

            this.keypadTextBox.DeleteAllEnable = true;
            this.keypadTextBox.BackColor = Resources.ThemesManager.Theme.FullScreenBackColor;
            this.keypadTextBox.Focused = true;
            this.keypadTextBox.TextSelected = true;
            this.keypadTextBox.BoxStyle = Windows.Helper.BoxStyle.Text;

            this.keyPad.OnKeyboardEnter += new OnKeyboardEnterEventHander(this.liKeyboard_OnKeyboardEnter);
            this.keyPad.IsSupportLanguageChange = this._isSupportLanguageChange;
            this.keyPad.IsChinese = false;
            this.keyPad.OnFullKeyboardClick += new OnFullKeyboardClickEventHander(this.liKeyboard_OnFullKeyboardClick);
            this.keyPad.OnMultiCharsClick += new OnFullboardMultiCharsClickEventHander(this.liKeyboard_OnMultiCharsClick);

            this.btnCancel.ActiveImage = global::VALDENOR.Resources.ImagesManager.Control.Cancel_Active;
            this.btnCancel.Image = global::VALDENOR.Resources.ImagesManager.Control.Cancel;

            this.btnOK.Image = global::VALDENOR.Resources.ImagesManager.Control.Ok;
            this.btnOK.ActiveImage = global::VALDENOR.Resources.ImagesManager.Control.Ok_Active;

            this.ResumeLayout(false);            
        }
        #endregion
        /// <summary>
        /// Event to go back
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void titleBar_Tapped(object sender, EventArgs e)
        {
            this.Close();
        }
        #region 事件处理

        /// <summary>
        /// 输入一个字符
        /// </summary>
        /// <param name="keyChar"></param>
        private void liKeyboard_OnFullKeyboardClick(char keyChar)
        {
            this.keypadTextBox.InputChar(keyChar.ToString());
        }

        /// <summary>
        /// 输入多个字符
        /// </summary>
        /// <param name="keyChars"></param>
        private void liKeyboard_OnMultiCharsClick(string keyChars)
        {
            this.keypadTextBox.InputChar(keyChars);
        }

        /// <summary>
        ///  键盘Enter按钮点击后触发该事件
        /// </summary>
        private void liKeyboard_OnKeyboardEnter()
        {
            if (!this.IsEmptyable && this.keypadTextBox.Text == string.Empty)
            {
                Core.Sound.Error();
                return;
            }
            this.FormEnterTapped();
        }

        /// <summary>
        /// 选择一个候选字符
        /// </summary>
        /// <param name="selectedCandidate"></param>
        private void liCondidate_OnCandidateClick(string selectedCandidate)
        {
            this.keypadTextBox.InputChar(selectedCandidate);
        }

        /// <summary>
        /// 把键值转换为字符
        /// </summary>
        /// <param name="keyCode"></param>
        /// <param name="str"></param>
        /// <returns></returns>
        private bool TranslateKeyCode(Keys keyCode, out string str)
        {
            bool ret = true;
            str = string.Empty;
            switch (keyCode)
            {
                case Keys.Left:
                    str = "Back";
                    break;
                case Keys.Right:
                    str = string.Empty;
                    break;
                case Keys.D0:
                case Keys.D1:
                case Keys.D2:
                case Keys.D3:
                case Keys.D4:
                case Keys.D5:
                case Keys.D6:
                case Keys.D7:
                case Keys.D8:
                case Keys.D9:
                    str = (((char)(48 + ((int)keyCode - 48))).ToString());
                    break;
                case Keys.Decimal:
                    str = ".";
                    break;
                case Keys.Add:
                    str = "+/-";
                    break;
                default:
                    ret = false;
                    break;
            }
            return ret;
        }
        #endregion

        protected void FormEnterTapped()
        {
            if (!this.IsEmptyable && this.keypadTextBox.Text == string.Empty)
                return ;
            this._padText = this.keypadTextBox.Text;
            if (!string.IsNullOrEmpty(PadText))
            {
                Core.StringUnits.Entity.Insert(this.PadText);
                Core.StringUnits.Entity.Save();
            }
            this.Close();
            if (this.ModalessFormResult != null)
                this.ModalessFormResult(this, true);
        }
        
        protected override void OnPaint(PaintEventArgs e)
        {
            if (IsVacateArc)
                Windows.Helper.GraphicsHelper.DrawImageWithDefaultColorKey(e.Graphics,               //Graphics
                   BackGroundBmp,    //为源图参数为背景图片
                   this.ClientRectangle,    //表示源图的矩形
                   this.ClientRectangle,    //表示目标图的矩形
                   KeyColor);    //根据排除的颜色绘制图象

            else
            {
                e.Graphics.DrawImage(this.BackGroundBmp, 0, 0); //不需要制定使用的颜色画图
            }

        }

        protected void GetUnitHistory(string unit)
        {
            if(!string.IsNullOrEmpty(unit))
                PadText = unit;
        }
       private void btnUserUnit_Tapped()
        {
            ucStringUnitForm form = new ucStringUnitForm(PadText);
            form.ModalessFormResult = (entity, result) =>
                {
                    if (result)
                    {
                        keypadTextBox.Text = form.SelectUnit;
                        keypadTextBox.TextSelected = true;
                    }
                };
            form.Show();
        }

        private void btnOK_Tapped(object sender, EventArgs e)
        {
            this.FormEnterTapped();
        }

        private void btnCancel_Tapped(object sender, EventArgs e)
        {
            Close();
        }
    }
}
