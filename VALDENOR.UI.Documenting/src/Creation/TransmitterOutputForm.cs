/*
 * Presents a full-screen picker for a transmitter's output. One tab lists six standard current and
 * voltage ranges plus a custom entry, and the other lists four HART process types. The constructor
 * stores the incoming type and range before building both tabs from them. Each choice writes
 * IsRangeCustom, TransmitterType, ProcessType and Output together and then sets DialogResult to
 * OK. The back menu sets Cancel and leaves those properties as they were. The custom entry goes
 * through a modeless RangeEditForm and commits only from its result callback.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using VALDENOR.Windows.Controls;
using VALDENOR.Windows.Helper;
using VALDENOR.Resources;
using SelreFen.Application.Core;
using SelreFen.OS;
using VALDENOR.UI.Components;
using SelreFen.Conversion;
using VALDENOR.Module.Pressure;
using VALDENOR.Module.Common;
using VALDENOR.Documenting.Common;
using VALDENOR.Windows.Forms;

namespace VALDENOR.UI.Documenting.Creation
{
    /// <summary>
    /// 变送器量程输出
    /// </summary>
    public class TransmitterOutputForm : ucForm
    {
        #region 成员变量属性
        /// <summary>
        /// 是否自定义量程
        /// </summary>
        public bool IsRangeCustom
        {
            get;
            private set;
        }

        /// <summary>
        /// 所选的输出范围
        /// </summary>
        public TRange Output { get; private set; }

        /// <summary>
        /// 所选输出模式
        /// </summary>
        public TransmitterType TransmitterType { get; private set; }

        /// <summary>
        /// 所选输出工艺模式
        /// </summary>
        public HARTProcessType ProcessType { get; private set; }

        private ucTitleBar titleBar;
        private ucMainMenuBar _menuBar;       
        /// <summary>
        /// Holds two pages: page 0 with the analog range buttons plus Custom, page 1 with the HART
        /// process buttons.
        /// </summary>
        private ucFlipTabControl _tabControl;
        ucFlipTabPage _tabPage1;
        ucFlipTabPage _tabPage2;

        TRange _rangemA = null;
        TRange _rangeV = null;
        #endregion
        #region 构造函数
        private System.ComponentModel.IContainer components = null;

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

        #region 组件设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.titleBar = new VALDENOR.UI.Components.ucTitleBar();
            this.SuspendLayout();
            // 
            // titleBar
            // 
            this.titleBar.Location = new System.Drawing.Point(0, 0);
            this.titleBar.Name = "titleBar";
            this.titleBar.TabIndex = 0;
            this.titleBar.Title = "";
            // 
            // TransmitterOutputForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(800, 800);
            this.Controls.Add(this.titleBar);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "TransmitterOutputForm";
            this.Text = "TransmitterOutputForm";
            this.ResumeLayout(false);

        }

        #endregion

        /// <summary>
        /// Painted in OnPaint over the whole client area, with black used as the color key.
        /// </summary>
        Image _background = ImagesManager.MainScreen.BackGround;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="type"></param>
        /// <param name="tRange"></param>
        /// <param name="rangemA"></param>
        /// <param name="rangeV"></param>
        public TransmitterOutputForm(
            TransmitterType type, TRange tRange, 
            TRange rangemA, TRange rangeV
            )
        {
            InitializeComponent();

            // These must be assigned before InitialTabControl, which reads Output.Digits for every
            // standard range and TransmitterType for the starting page; a null tRange throws a
            // NullReferenceException there.
            TransmitterType = type;
            Output = tRange;
            _rangemA = rangemA;
            _rangeV = rangeV;

            this.SuspendLayout();

            titleBar.Title = StringsManager.GetString("Task_Output");
            titleBar.Style = TitleBarStyle.View;
            titleBar.Tapped += titleBar_Tapped;

            // Tapping the menu bar's button calls btnMenu, which cancels the dialog; SetPage,
            // called on tab changes, keeps the bar in step with the selected page.
            _menuBar = new ucMainMenuBar(2, 0, ImagesManager.General.Back);
            _menuBar.OnbtnMenuTapped = btnMenu;            
            _menuBar.Parent = this;

            InitialTabControl();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Builds the tab control and both pages in code and picks the starting page: page 0 for
        /// Analog, page 1 for any other type.
        /// </summary>
        private void InitialTabControl()
        {
            _tabControl = new ucFlipTabControl();
            _tabControl.Location = new Point(150, 150);
            _tabControl.Size = new Size(500, 500);
            _tabControl.FooterEnable = false;
            _tabControl.Parent = this;

            _tabControl.OnFlipTabControlSelectIndexChanged += _tabControl_OnFlipTabControlSelectIndexChanged;

            _tabPage1 = new ucFlipTabPage();
            _tabPage2 = new ucFlipTabPage();

            _tabControl.Controls.Add(_tabPage1);
            _tabControl.Controls.Add(_tabPage2);

            #region 标准量程
            // Every standard range reuses the digits of the incoming Output, so that precision
            // carries over whichever range is picked.
            TRange[] rangeList =
            {
                new TRange(Output.Digits, 4, 20, ElectricUnit.mA),
                new TRange(Output.Digits, 0, 10, ElectricUnit.mA),
                new TRange(Output.Digits, 0, 20, ElectricUnit.mA),
                new TRange(Output.Digits, 1, 5, ElectricUnit.V),
                new TRange(Output.Digits, 0, 5, ElectricUnit.V),
                new TRange(Output.Digits, 0, 10, ElectricUnit.V),
            };

            // Splits the seven buttons (six ranges plus Custom) into columns of count rows: 7/2 +
            // 7%2 = 3 + 1 = 4, so buttons 0–3 fill column 0 and buttons 4–6 fill column 1.
            int count = (rangeList.Length + 1) / 2 + (rangeList.Length + 1) % 2;
            for (int i = 0; i < rangeList.Length + 1; i++)
            {
                ucRadioButton btn = new ucRadioButton();
                btn.Image = null;

                btn.Size = new Size(230, 70);
                // Column is i/count times 250 and row is i%count times 80; for the Custom button,
                // i = 6 gives column 1, row 2, which is (250, 160).
                btn.Location = new Point(i / count * 250, (i % count) * 80);
                btn.Parent = _tabPage1;

                // The extra last index is the Custom button; it carries no Tag, so it gets its own
                // handler instead of Btn_Tapped.
                if (i == rangeList.Length)
                {
                    btn.Tapped += BtnCustom_Tapped;
                    btn.Text = StringsManager.GetString("StepMode_Custom");
                }
                else
                {
                    btn.Tag = rangeList[i];
                    btn.Text = rangeList[i].RangeText;
                    btn.Tapped += Btn_Tapped;
                }               
            }

            for (int i = 0; i < 4; i++)
            {
                ucRadioButton btn = new ucRadioButton();
                btn.Image = null;
                btn.Size = new Size(500, 70);
                btn.Location = new Point(0, i * 80);
                // The tag holds i*10 (0, 10, 20, 30) as a boxed int; btnHart_Tapped unboxes it and
                // casts it to HARTProcessType, and the label is the description of that same enum
                // value, used as a string key.
                btn.Tag = i * 10;
                btn.Text = StringsManager.GetString(((HARTProcessType)(i * 10)).GetEnumDescription());
                btn.Parent = _tabPage2;
                btn.Tapped += btnHart_Tapped;
            }
            #endregion

            if (TransmitterType == TransmitterType.Analog)
                _tabControl.SelectedIndex = 0;
            else
                _tabControl.SelectedIndex = 1;
        }

        private void _tabControl_OnFlipTabControlSelectIndexChanged(int index)
        {
            // Forwards the new page index to the menu bar through UIHelper.UIThread with this form
            // as the target, instead of calling SetPage directly.
            UIHelper.UIThread(this, delegate {
                _menuBar.SetPage(index);
            });
        }

        private void btnHart_Tapped(object sender, EventArgs e)
        {
            // A HART choice reports a fixed 4–20 mA output that keeps the previous digits, clears
            // the custom flag and takes the process type from the tapped button's tag.
            IsRangeCustom = false;
            TransmitterType = TransmitterType.HART;
            ProcessType = (HARTProcessType)(int)((ucRadioButton)sender).Tag;
            Output = new TRange(Output.Digits, 4, 20, ElectricUnit.mA);
            DialogResult = DialogResult.OK;
        }

        private void Btn_Tapped(object sender, EventArgs e)
        {
            // A standard analog range takes its TRange straight from the button's Tag and resets
            // ProcessType to XMTR.
            IsRangeCustom = false;
            TransmitterType = TransmitterType.Analog;
            ProcessType = HARTProcessType.XMTR;
            Output = (sender as ucRadioButton).Tag as TRange;
            DialogResult = DialogResult.OK;
        }


        private void BtnCustom_Tapped(object sender, EventArgs e)
        {

            // Seeds the editor with the current Output's limits, decimals and unit. The editor is
            // modeless, so this handler returns at once and the choice is committed only in the
            // callback.
            RangeEditForm form = new RangeEditForm(StringsManager.GetString("StepMode_Custom")
                , Output.LRV, Output.URV
                , Output.Decimals, -30, 30
                , true, true, Output.Unit, RangeBox_UnitHandle);
            form.ModalessFormResult = (entity, result) =>
            {
                // A cancelled editor changes nothing, and this form stays open.
                if(result)
                {                 
                    IsRangeCustom = true;
                    // Keeps the old digits but takes the lower value, upper value and unit from
                    // the editor.
                    Output = new TRange(Output.Digits, (entity as RangeEditForm).Lower, (entity as RangeEditForm).Upper, (entity as RangeEditForm).Unit);
                    TransmitterType = TransmitterType.Analog;
                    ProcessType = HARTProcessType.XMTR;
                    DialogResult = DialogResult.OK;
                }

            };
            form.Show();
        }

        /// <summary>
        /// Swaps the editor's unit between mA and V. Both tests read the unit passed in, so at most
        /// one matches, and any other unit leaves the editor unchanged.
        /// </summary>
        private void RangeBox_UnitHandle(RangeEditForm rangeBox, Unit unit)
        {
            if (unit == ElectricUnit.V)
                        rangeBox.SetElectricUnit(ElectricUnit.mA);

            if (unit == ElectricUnit.mA)
                rangeBox.SetElectricUnit(ElectricUnit.V);
        }

        #region 菜单按钮
        /// <summary>
        /// Back from the menu bar ends the dialog with Cancel; the output properties keep their
        /// previous values.
        /// </summary>
        private void btnMenu()
        {
            //返回
            DialogResult = DialogResult.Cancel;
        }


        #endregion


        #endregion

        #region 触发事件
        private void titleBar_Tapped(object sender, EventArgs e)
        {
            // Hands this form to the shared control-center callback only when one is registered;
            // otherwise tapping the title does nothing.
            if (ucTitleBar.OnCallControlCenter != null)
                ucTitleBar.OnCallControlCenter(this);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Paints the background over the whole client area with black as the color key, then
            // has the shared ArcForm instance draw its bitmaps.
            GraphicsHelper.DrawImageWithDefaultColorKey(e.Graphics, _background, this.ClientRectangle, this.ClientRectangle, Color.Black);


            VALDENOR.Windows.Forms.ArcForm.Entity.DrawAllBmp();
        }
        #endregion
    }
}
