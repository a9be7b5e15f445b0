/*
 * Edits a list of test-point values between a lower and an upper range value, shown as a grid of
 * numbered buttons in a scrolling panel. In normal mode, tapping a button opens a NumericBox to
 * change that one value. The menu offers adding or removing a point, setting the count, a delete
 * mode, reversing the order and OK. Any change of count regenerates evenly spaced points across
 * the range and discards edited values, while deletion and reversal keep them. The form is
 * modeless: it closes itself and reports through ModalessFormResult, with true from OK and false
 * from back.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using VALDENOR.Core;
using VALDENOR.Resources;
using VALDENOR.UI.Components;
using VALDENOR.UI.Components.PopupForms;
using VALDENOR.Windows.Controls;
using VALDENOR.Windows.Forms;
using VALDENOR.Windows.Helper;
using SelreFen.Application.Core;
using SelreFen.Conversion;

namespace VALDENOR.UI.Documenting.RunInfo
{
    /// <summary>
    /// 测试点列表编辑
    /// </summary>
    public class PointListEditForm : ucModalessForm
    {
        #region 成员变量属性
        /// <summary>
        /// Bounds for the count used by Increase, Decrease and EditCount; 17 fills the grid's
        /// columns as seven, seven and three. Deletion does not check the lower bound and can empty
        /// the list.
        /// </summary>
        private const int MinPointNumber = 1;
        private const int MaxPointNumber = 17;

        /// <summary>
        /// Range limits and display precision, fixed at construction; they bound each edit and seed
        /// generated points.
        /// </summary>
        private double _lrv;
        private double _urv;
        private int _decimals;

        private ucTitleBar titleBar;
        private ucIconButton btnMenu;
        private ucIconButton btnBack;
        private ucPanel pnlPoints;

        Image _background = ImagesManager.MainScreen.BackGround;
        string _unitName = string.Empty;
        /// <summary>
        /// Pool of point buttons reused across redraws; it only grows, so buttons beyond the
        /// current count stay in the pool with no parent.
        /// </summary>
        List<ucIndexButton> indexButtonList = new List<ucIndexButton>();
        /// <summary>
        /// Indices of points tapped in delete mode; cleared every time DeleteMode is set.
        /// </summary>
        List<int> selectedIndices = new List<int>();
        List<double> _points = new List<double>();
        int _pointsCount = 0;
        bool _deleteMode = false;

        /// <summary>
        /// 测试点列表
        /// </summary>
        public List<double> PointList
        {
            // Returns the live internal list, so later edits made through this form show through
            // it; PointArray returns a new array instead.
            get { return _points; }
        }

        /// <summary>
        /// 测试点数组
        /// </summary>
        public double[] PointArray
        {
            get { return _points.ToArray(); }
        }

        /// <summary>
        /// 测试点个数
        /// </summary>
        public int PointsCount
        {
            get { return _pointsCount; }
            set
            {
                // Only a real change regenerates. The list is rebuilt from _lrv and _urv, narrowed
                // to float on the way in, so hand-edited values are replaced; setting the same
                // count leaves the points untouched.
                if (_pointsCount != value)
                {
                    _pointsCount = value;
                    _points.Clear();
                    _points.AddRange(GetTestPoints((float)_lrv, (float)_urv, _pointsCount));
                    pnlPoints.SuspendLayout();
                    ShowPoints(_points, _decimals);
                    pnlPoints.ResumeLayout();
                }
            }
        }

        private bool DeleteMode
        {
            get { return _deleteMode; }
            // Entering or leaving delete mode swaps the menu icon between OK and More, drops any
            // selection and redraws, so the buttons switch between check-box and normal style.
            set
            {
                _deleteMode = value;
                if (value)
                    btnMenu.Image = ImagesManager.General.Ok;
                else
                    btnMenu.Image = ImagesManager.General.More;
                selectedIndices.Clear();
                pnlPoints.SuspendLayout();
                ShowPoints(_points, _decimals);
                pnlPoints.ResumeLayout();
            }
        }
        #endregion

        #region 构造函数
        public PointListEditForm(double lrv, double urv, int decimals, Unit unit, List<double> pointList)
        {
            InitializeComponent();

            _lrv = lrv;
            _urv = urv;
            _decimals = decimals;
            _unitName = unit.Name;

            this.SuspendLayout();

            titleBar.Title = string.Format("({0} ~ {1}) {2}", TextConverter.Format(lrv, _decimals, false), TextConverter.Format(urv, _decimals, false), unit.Name);
            titleBar.Style = TitleBarStyle.View;
            titleBar.Tapped += titleBar_Tapped;

            btnBack.Image = ImagesManager.General.Back;
            btnBack.BackgroundImage = ImagesManager.General.LeftButtonBackGround;
            btnBack.BackgroundImageActive = ImagesManager.General.LeftButtonBackGroundActive;
            btnBack.IsUseLocationDrawBackbmp = false;
            btnBack.ImageRec = new Rectangle(290, 35, 40, 40);

            btnMenu.Image = ImagesManager.General.More;
            btnMenu.BackgroundImage = ImagesManager.General.RightButtonBackGround;
            btnMenu.BackgroundImageActive = ImagesManager.General.RightButtonBackGroundActive;
            btnMenu.IsUseLocationDrawBackbmp = false;
            btnMenu.ImageRec = new Rectangle(65, 35, 40, 40);

            // AddRange copies the values, so edits here do not change the caller's list.
            _points.Clear();
            _points.AddRange(pointList);
            // Written to the field rather than through PointsCount, whose setter would replace the
            // supplied points with evenly spaced ones.
            _pointsCount = pointList.Count;
            ShowPoints(_points, _decimals);

            this.ResumeLayout(false);
        }
        #endregion

        #region 测试点显示
        /// <summary>
        /// Lays out one button per point in column-major order, with at most seven rows per column.
        /// </summary>
        private void ShowPoints(List<double> points, int decimals)
        {
            int buttonHeight = 60;
            int columns = 3;
            int buttonWidth = 180;
            int count = points.Count;
            // Up to 7 points get one column 320 wide, 8–14 points get two columns 240 wide, and 15
            // or more get three columns 180 wide.
            if (count <= 7)
            {
                buttonWidth = 320;
                columns = 1;
            }
            else if (count <= 14)
            {
                buttonWidth = 240;
                columns = 2;
            }

            pnlPoints.Controls.Clear();

            int index = 0;
            int row = 0;
            int column = 0;
            // 550 is the panel width set in InitializeComponent, shared out over columns+1 gaps:
            // one column gives (550-320)/2 = 115, two give (550-480)/3 = 23, and three give
            // (550-540)/4 = 2 after integer division.
            int spacing = (550 - buttonWidth * columns) / (columns + 1);
            int rowGap = 5;

            foreach (double point in points)
            {
                ucIndexButton btn = null;
                // Buttons are created only when the pool is short and subscribe to btn_Click once
                // at creation, so a reused button is never subscribed twice.
                if (index >= indexButtonList.Count)
                {
                    btn = new ucIndexButton();
                    btn.Border = true;
                    btn.AutoAdjustmentFont = true;
                    btn.Tapped += btn_Click;
                    indexButtonList.Add(btn);
                }
                else
                {
                    btn = indexButtonList[index];
                }

                // The Tag records the point's position in _points, which btn_Click uses as its
                // index. It is reassigned on every redraw, so it follows reversal and deletion.
                btn.Tag = index;
                btn.Location = new Point((spacing + buttonWidth) * column + spacing, (rowGap + buttonHeight) * row);
                btn.Size = new Size(buttonWidth, buttonHeight);
                btn.IndexText = string.Format("({0})", index + 1);
                btn.Text = TextConverter.Format(point, decimals);
                if (DeleteMode)
                {
                    btn.ButtonStyle = IndexButtonStyle.CheckBox;
                    btn.Checked = false;
                }
                else
                {
                    btn.ButtonStyle = IndexButtonStyle.Normal;
                }
                btn.Parent = pnlPoints;

                index++;
                row++;
                // Columns wrap after the 7th and 14th buttons whatever column count was chosen.
                // With 10 points, buttons 0–6 go in column 0 and buttons 7–9 go in column 1 at
                // rows 0–2.
                if (index == 7 || index == 14)
                {
                    row = 0;
                    column++;
                }
            }
        }

        private void btn_Click(object sender, EventArgs e)
        {
            ucIndexButton indexBtn = sender as ucIndexButton;
            int index = (int)indexBtn.Tag;

            // In delete mode a tap toggles the point's index in the selection; otherwise it opens
            // a modeless NumericBox for that single value.
            if (DeleteMode)
            {
                if (selectedIndices.Exists(x => x == index))
                    selectedIndices.Remove(index);
                else
                    selectedIndices.Add(index);
            }
            else
            {
                NumericBox box = new NumericBox();
                box.Title = StringsManager.GetString("Setpoint");
                box.Value = Math.Round(_points[index], _decimals);
                box.Decimals = _decimals;
                // The limits and the shown value are rounded to the display decimals, so the box
                // accepts the range shown in its message.
                box.LowLimit = Math.Round(_lrv, _decimals);
                box.HighLimit = Math.Round(_urv, _decimals);
                box.Message = string.Format("({0} ~ {1}) {2}", TextConverter.Format(box.LowLimit, _decimals, false), TextConverter.Format(box.HighLimit, _decimals, false), _unitName);
                box.ModalessFormResult = (entity, result) =>
                {
                    if (result)
                    {
                        // The stored value is rounded again, and only the tapped button's text is
                        // refreshed, with no full redraw.
                        _points[index] = Math.Round((entity as NumericBox).Value, _decimals);
                        indexBtn.Text = TextConverter.Format(_points[index], _decimals);
                    }
                };
                box.Show();
            }
        }

        /// <summary>
        /// Spreads count points evenly from lrv to urv inclusive. For example, lrv 0, urv 100 and
        /// count 5 give step 25 and the points 0, 25, 50, 75, 100. A count of 1 yields just lrv,
        /// and a count of 0 yields an empty list because the loop never runs.
        /// </summary>
        private List<double> GetTestPoints(double lrv, double urv, int count)
        {
            List<double> points = new List<double>();
            if (count == 1)
            {
                points.Add(lrv);
            }
            else
            {
                double step = (urv - lrv) / (count - 1);
                for (int i = 0; i < count; i++)
                {
                    double point = lrv + i * step;
                    points.Add(point);
                }
            }
            return points;
        }
        #endregion

        #region 菜单按钮
        private void btnBack_Tapped(object sender, EventArgs e)
        {
            // Back first leaves delete mode and drops the selection; only outside delete mode does
            // the form close and report false.
            if (DeleteMode)
            {
                DeleteMode = false;
            }
            else
            {
                Close();
                if (ModalessFormResult != null)
                    ModalessFormResult(this, false);
            }
        }

        private void btnMenu_Tapped(object sender, EventArgs e)
        {
            if (DeleteMode)
            {
                // With nothing selected, the tap does nothing and delete mode stays on.
                if (selectedIndices.Count > 0)
                {
                    if (GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("AskToDeleteSelectedItems"),
                        StringsManager.GetString("AutoStep_PointsList"),
                        MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
                    {
                        // Removes from the highest index down, so earlier removals don't shift
                        // later ones. With {1, 3}, removing 1 first would move the old point 3 to
                        // index 2; descending order removes 3 and then 1.
                        selectedIndices.Sort((x, y) => -x.CompareTo(y));
                        for (int i = 0; i < selectedIndices.Count; i++)
                        {
                            _points.RemoveAt(selectedIndices[i]);
                        }
                        // The count is synced through the field, so the setter does not regenerate
                        // the remaining points.
                        _pointsCount = _points.Count;
                        DeleteMode = false;
                    }
                }
            }
            else
            {
                // The third value of each item is the function code that PopMenu_Tapped switches
                // on, from 0 to 5.
                List<PopMenuItem> itemList = new List<PopMenuItem>();
                itemList.Add(new PopMenuItem("Menu_Increase", ImagesManager.Control.Menu.Increase, 0));
                itemList.Add(new PopMenuItem("Menu_Decrease", ImagesManager.Control.Menu.Decrease, 1));
                itemList.Add(new PopMenuItem("Menu_Count", ImagesManager.Control.Menu.EditNumber, 2));
                itemList.Add(new PopMenuItem("Menu_DeleteMode", ImagesManager.Control.Menu.DeleteMode, 3));
                itemList.Add(new PopMenuItem("Menu_Reverse", ImagesManager.Control.Menu.Reverse, 4));
                itemList.Add(new PopMenuItem("Menu_OK", ImagesManager.Control.Menu.OK, 5));
                // MenuForm.Entity is one shared instance: it is reinitialized with these items,
                // and its result handler is replaced rather than added to.
                MenuForm.Entity.Initial(itemList);
                MenuForm.Entity.ModalessFormResult = PopMenu_Tapped;
                MenuForm.Entity.Show();
            }
        }

        private void PopMenu_Tapped(object entity, bool result)
        {
            if (result)
            {
                switch ((entity as MenuForm).FuncCode)
                {
                    case 0:
                        Increase();
                        break;
                    case 1:
                        Decrease();
                        break;
                    case 2:
                        EditCount();
                        break;
                    case 3:
                        DeleteMode = true;
                        break;
                    case 4:
                        Reverse();
                        break;
                    case 5:
                        // OK is ignored while the list is empty, a state that deletion can
                        // produce.
                        if (_points.Count > 0)
                        {
                            Close();
                            if (ModalessFormResult != null)
                                ModalessFormResult(this, true);
                        }
                        break;
                }
            }
        }

        private void Increase()
        {
            int count = PointsCount;
            // At the bound the count stays unchanged and an error sound plays; otherwise the new
            // count goes through PointsCount and regenerates the points.
            if (count >= MaxPointNumber)
            {
                Sound.Error();
            }
            else
            {
                count++;
                PointsCount = count;
            }
        }

        private void Decrease()
        {
            int count = PointsCount;
            // Mirrors Increase at the lower bound of 1.
            if (count <= MinPointNumber)
            {
                Sound.Error();
            }
            else
            {
                count--;
                PointsCount = count;
            }
        }

        /// <summary>
        /// Asks for a whole count from 1 to 17; the entered value is truncated to int and passed to
        /// PointsCount, so only a different count regenerates the points.
        /// </summary>
        private void EditCount()
        {
            NumericBox box = new NumericBox();
            box.Title = StringsManager.GetString("AutoStep_PointsCount");
            box.LowLimit = MinPointNumber;
            box.HighLimit = MaxPointNumber;
            box.Style = TextStyle.Integer;
            box.Message = string.Format("({0}~{1})", (int)box.LowLimit, (int)box.HighLimit);
            box.Value = PointsCount;
            box.ModalessFormResult = (entity, result) =>
            {
                if (result)
                {
                    int count = (int)(entity as NumericBox).Value;
                    PointsCount = count;
                }
            };
            box.Show();
        }

        private void Reverse()
        {
            // Reverses the order in place; values, including hand-edited ones, are kept, and the
            // redraw renumbers the buttons.
            _points.Reverse();
            pnlPoints.SuspendLayout();
            ShowPoints(_points, _decimals);
            pnlPoints.ResumeLayout();
        }
        #endregion

        #region 触发事件
        private void titleBar_Tapped(object sender, EventArgs e)
        {
            // Hands this form to the shared control-center callback only when one is registered.
            if (ucTitleBar.OnCallControlCenter != null)
                ucTitleBar.OnCallControlCenter(this);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Paints the background with black as the color key, then has the shared ArcForm
            // instance draw its bitmaps.
            GraphicsHelper.DrawImageWithDefaultColorKey(e.Graphics, _background, this.ClientRectangle, this.ClientRectangle, Color.Black);

            VALDENOR.Windows.Forms.ArcForm.Entity.DrawAllBmp();
        }
        #endregion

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
            this.btnMenu = new VALDENOR.Windows.Controls.ucIconButton();
            this.btnBack = new VALDENOR.Windows.Controls.ucIconButton();
            this.pnlPoints = new VALDENOR.Windows.Controls.ucPanel();
            this.SuspendLayout();
            // 
            // titleBar
            // 
            this.titleBar.Location = new System.Drawing.Point(0, 0);
            this.titleBar.Name = "titleBar";
            this.titleBar.TabIndex = 0;
            this.titleBar.Title = "";
            // 
            // btnMenu
            // 
            this.btnMenu.Location = new System.Drawing.Point(405, 664);
            this.btnMenu.Name = "btnMenu";
            this.btnMenu.Size = new System.Drawing.Size(395, 136);
            this.btnMenu.TabIndex = 5;
            this.btnMenu.TransParent = false;
            this.btnMenu.Tapped += new System.EventHandler(this.btnMenu_Tapped);
            // 
            // btnBack
            // 
            this.btnBack.Location = new System.Drawing.Point(0, 664);
            this.btnBack.Name = "btnBack";
            this.btnBack.Size = new System.Drawing.Size(395, 136);
            this.btnBack.TabIndex = 4;
            this.btnBack.TransParent = false;
            this.btnBack.Tapped += new System.EventHandler(this.btnBack_Tapped);
            // 
            // pnlPoints
            // 
            this.pnlPoints.AutoScroll = true;
            this.pnlPoints.IsArcScrollBar = false;
            this.pnlPoints.Location = new System.Drawing.Point(125, 145);
            this.pnlPoints.Name = "pnlPoints";
            this.pnlPoints.Size = new System.Drawing.Size(550, 510);
            // 
            // PointListEditForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(800, 800);
            this.Controls.Add(this.pnlPoints);
            this.Controls.Add(this.btnMenu);
            this.Controls.Add(this.btnBack);
            this.Controls.Add(this.titleBar);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "PointListEditForm";
            this.Text = "PointListEditForm";
            this.ResumeLayout(false);

        }

        #endregion
    }
}
