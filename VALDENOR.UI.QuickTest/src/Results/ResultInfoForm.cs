/*
 * Shows one saved quick test result on an 800 by 800 borderless screen. The constructor fills a
 * fixed information table from the result, then builds a second table below it, either for switch
 * contacts or for process points depending on what the result holds. Both tables are children of
 * the scrolling panel and come from the same CreateTable helper. The back button sets Cancel, and
 * the menu's delete item, once confirmed, sets OK, so the caller decides what to do from the
 * dialog result.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using VALDENOR.Documenting.Base;
using VALDENOR.Documenting.Error;
using VALDENOR.Documenting.QuickTest;
using VALDENOR.Module.Common;
using VALDENOR.Resources;
using VALDENOR.UI.Components;
using VALDENOR.UI.Components.PopupForms;
using VALDENOR.Windows.Controls;
using VALDENOR.Windows.Forms;
using VALDENOR.Windows.Helper;
using SelreFen.Application.Core;
using SelreFen.Conversion;
using SelreFen.OS;

namespace VALDENOR.UI.QuickTest.Results
{
    /// <summary>
    /// 一个已保存快速测试结果的详细信息：保存信息（操作员、时间、环境条件），其下为各测试点的
    /// 输入、输出与误差（超差以报警色显示），开关为各次重复的动作点与复位点。
    /// 菜单可删除该结果：确认后以 OK 关闭，由调用者删除。
    /// </summary>
    public class ResultInfoForm : ucForm
    {
        private ucTitleBar titleBar;
        private ucIconButton btnBack;
        private ucIconButton btnMenu;
        private ucPanel pnl;
        private Image _background = ImagesManager.MainScreen.BackGround;
        private readonly QuickTestResult _result;

        public ResultInfoForm(QuickTestResult result)
        {
            InitializeComponent();
            // Assigned before the table builders run, because they read _result.Device for units
            // and error evaluation.
            _result = result;
            SuspendLayout();

            titleBar.Title = result.Name;
            titleBar.Style = TitleBarStyle.Text;
            titleBar.Tapped += new EventHandler(titleBar_Tapped);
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
            pnl.BackColor = ThemesManager.Theme.MainScreenBackColor;

            // The first argument is the height and the rest are column widths: 275 + 275 gives
            // 550, which fills the panel's width.
            InfoTable = CreateTable(new Point(0, 0), 200, 275, 275);
            InfoTable.AddRow(40, StringsManager.GetString("SN"), result.Device.SN);
            InfoTable.AddRow(40, StringsManager.GetString("Operator"), result.Operator);
            InfoTable.AddRow(40, StringsManager.GetString("ExecuteTime"), ((DateTimeEx)result.ExecuteDateTime).ToLongDateTimeString());
            InfoTable.AddRow(40, StringsManager.GetString("AmbientTemperature"), string.Format("{0}{1}", TextConverter.Format(result.Temperature, 2), result.TemperatureUnit.Name));
            InfoTable.AddRow(40, StringsManager.GetString("Humidity"), string.Format("{0}%RH", TextConverter.Format(result.Humidity, 2)));

            List<TResultContactPointList> contacts = result.ResultData.ContactPointLists;
            // The switch table is chosen only when the contact list exists, is non-empty, and its
            // first list is non-null with at least one entry; only that first list is shown.
            // Otherwise the process table is built, even when ProcessPointList is null.
            if (contacts != null && contacts.Count > 0 && contacts[0] != null && contacts[0].Count > 0)
                InitialSwitchTable(contacts[0]);
            else
                InitialProcessTable(result.ResultData.ProcessPointList);
            ResumeLayout(false);
        }

        /// <summary>
        /// 保存信息表（序列号、操作员、时间、环境条件）
        /// </summary>
        public ucTable InfoTable { get; private set; }

        /// <summary>
        /// 测试点表：过程测试每点一行（输入、输出、误差），开关每次重复一行（动作点、复位点）
        /// </summary>
        public ucTable PointTable { get; private set; }

        /// <summary>
        /// Each width adds one column with an empty heading. Column headings have zero height, so
        /// the first row the caller adds acts as the visible heading.
        /// </summary>
        private ucTable CreateTable(Point location, int height, params int[] widths)
        {
            ucTable table = new ucTable();
            table.Location = location;
            table.Size = new Size(550, height);
            table.Parent = pnl;
            table.PaddingTop = 0;
            table.ColumnHeadHeight = 0;
            table.ColumnHeadAlwaysVisible = false;
            foreach (int width in widths)
                table.AddColumn(string.Empty, width);
            return table;
        }

        private void InitialProcessTable(TResultProcessPointList points)
        {
            // Placed at y 210, which is 10 pixels below the 200-high information table. Widths 180
            // + 185 + 185 add up to 550.
            PointTable = CreateTable(new Point(0, 210), 290, 180, 185, 185);
            PointTable.AddRow(50, string.Format("{0}\n{1}", StringsManager.GetString("Task_Input"), _result.Device.InputRange.UnitName),
                string.Format("{0}\n{1}", StringsManager.GetString("Task_Output"), _result.Device.OutputRange.UnitName),
                string.Format("{0}\n{1}", StringsManager.GetString("Task_Error"), _result.Device.TError.GetTErrorUnitName()));
            // The heading row is added first, so a null point list still gives a table with just
            // its heading.
            if (points == null) return;
            // Repeats are not separated: every point of every repeat becomes one row, in order.
            foreach (List<TResultProcessPoint> repeat in points.Lists)
            {
                foreach (TResultProcessPoint point in repeat)
                {
                    ErrorResult error = point.GetErrorResult(_result.Device);
                    TableRow row = PointTable.AddRow(50, point.InputValue.ToString(), point.OutputValue.ToString(), string.Empty);
                    // The error cell starts empty and is then set with a colour: the alarm colour
                    // when the point is over tolerance, otherwise the default.
                    PointTable.SetCellText(row.Number, 2, error.RealErrorTextWithoutUnit, error.IsOver ? ThemesManager.Theme.AlarmTextClr : TableCell.DefaultForeColor);
                }
            }
        }

        private void InitialSwitchTable(TResultContactPointList points)
        {
            PointTable = CreateTable(new Point(0, 210), 290, 180, 185, 185);
            PointTable.AddRow(50, StringsManager.GetString("Task_Repeat"), StringsManager.GetString("Switch_ActionPoint"), StringsManager.GetString("Switch_ResetPoint"));
            // Rows are numbered from 1. A missing open or close point leaves its cell empty
            // instead of failing.
            for (int i = 0; i < points.Count; i++)
            {
                TResultContactPoint open = points[i, SwitchStatus.Open];
                TResultContactPoint close = points[i, SwitchStatus.Close];
                PointTable.AddRow(50, (i + 1).ToString(), open == null ? string.Empty : open.ActionValue.ToString(),
                    close == null ? string.Empty : close.ActionValue.ToString());
            }
        }

        private void btnBack_Tapped(object sender, EventArgs e)
        {
            // Cancel means nothing is to be deleted.
            DialogResult = DialogResult.Cancel;
        }

        private void btnMenu_Tapped(object sender, EventArgs e)
        {
            // MenuForm.Entity is shared, so its items and its result callback are replaced each
            // time the menu opens.
            MenuForm.Entity.Initial(new List<PopMenuItem> { new PopMenuItem("Menu_Delete", ImagesManager.Control.Menu.OK, 0) });
            MenuForm.Entity.ModalessFormResult = delegate(object entity, bool result)
            {
                // OK is set only when the menu returns true and the user confirms. Any other
                // answer leaves the form open.
                if (result && GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("Msg_AskToDeleteTask"), StringsManager.GetString("Task_Title"),
                        MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
                    DialogResult = DialogResult.OK;
            };
            MenuForm.Entity.Show();
        }

        private void titleBar_Tapped(object sender, EventArgs e)
        {
            // Nothing happens if no handler is attached.
            if (ucTitleBar.OnCallControlCenter != null) ucTitleBar.OnCallControlCenter(this);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Draws the background over the whole client area, then asks ArcForm to redraw its
            // bitmaps.
            GraphicsHelper.DrawImageWithDefaultColorKey(e.Graphics, _background, ClientRectangle, ClientRectangle, Color.Black);
            ArcForm.Entity.DrawAllBmp();
        }

        /// <summary>
        /// The two 395-wide buttons sit at y 664 with a 10-pixel gap (0 to 395 and 405 to 800). The
        /// 550-wide panel starts at x 125, which leaves 125 pixels on each side.
        /// </summary>
        private void InitializeComponent()
        {
            titleBar = new ucTitleBar();
            btnBack = new ucIconButton();
            btnMenu = new ucIconButton();
            pnl = new ucPanel();
            SuspendLayout();
            titleBar.Location = new Point(0, 0);
            titleBar.Name = "titleBar";
            btnBack.Location = new Point(0, 664);
            btnBack.Size = new Size(395, 136);
            btnBack.TransParent = false;
            btnBack.Tapped += new EventHandler(btnBack_Tapped);
            btnMenu.Location = new Point(405, 664);
            btnMenu.Size = new Size(395, 136);
            btnMenu.TransParent = false;
            btnMenu.Tapped += new EventHandler(btnMenu_Tapped);
            pnl.AutoScroll = true;
            pnl.Location = new Point(125, 150);
            pnl.Size = new Size(550, 500);
            AutoScaleDimensions = new SizeF(96F, 96F);
            AutoScaleMode = AutoScaleMode.Dpi;
            ClientSize = new Size(800, 800);
            Controls.Add(pnl);
            Controls.Add(btnMenu);
            Controls.Add(btnBack);
            Controls.Add(titleBar);
            FormBorderStyle = FormBorderStyle.None;
            Name = "ResultInfoForm";
            Text = "ResultInfoForm";
            ResumeLayout(false);
        }
    }
}
