/*
 * Shows one shared pop-up menu form whose vertical list of buttons Initial rebuilds from a list of
 * PopMenuItem entries, sized to the item count and centered horizontally near the top. Each button
 * carries its item's FuncCode in Tag. Tapping a button stores that code, closes the form and
 * raises ModalessFormResult with true, so FuncCode already holds the chosen code when that
 * callback runs.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Drawing;
using System.Windows.Forms;
using VALDENOR.Windows.Forms;
using VALDENOR.Windows.Controls;
using VALDENOR.Windows.Helper;
using VALDENOR.Resources;

namespace VALDENOR.UI.Components
{
    public class TopMenuForm : ucModalessForm
    {
        private int _itemHeight = 88;
        private int _itemWidth = 350;
        private int _funcCode = 0;

        private System.ComponentModel.IContainer components = null;

        private TopMenuForm()
        {
            InitializeComponent();

            this.BackColor = ThemesManager.Theme.MainScreenBackColor;
        }

        private static object syncObject = new object();
        private static volatile TopMenuForm entity = null;
        /// <summary>
        /// Double-checked lock: a new form is built when none exists or the previous one was
        /// disposed, and the check is repeated inside the lock so two threads cannot both create
        /// one.
        /// </summary>
        public static TopMenuForm Entity
        {
            get
            {
                if (entity == null || entity.IsDisposed)
                {
                    lock (syncObject)
                    {
                        if (entity == null || entity.IsDisposed)
                        {
                            entity = new TopMenuForm();
                        }
                    }
                }
                return entity;
            }
        }

        public void Initial(List<PopMenuItem> items)
        {
            Initial(items, 550, 88);
        }

        /// <summary>
        /// Removes the previous buttons and stacks one per item below an 8-pixel top offset.
        /// Example: 3 items at the default 550 x 88 give a 550 x 272 form at x (800 - 550) / 2 =
        /// 125, y 136, with buttons at y 8, 96 and 184.
        /// </summary>
        public void Initial(List<PopMenuItem> items, int itemWidth, int itemHeight)
        {
            this.SuspendLayout();
            this._itemWidth = itemWidth;
            this._itemHeight = itemHeight;

            this.Controls.Clear();
            this.Size = new Size(this._itemWidth, items.Count * this._itemHeight + 8);
            this.Location = new Point((800 - this._itemWidth) / 2, 136);

            for (int i = 0; i < items.Count; i++)
            {
                ucButton btn = new ucButton();
                btn.Size = new Size(this._itemWidth, this._itemHeight);
                btn.Location = new Point(0, i * this._itemHeight + 8);
                btn.TextImageRelationStyle = TextImageRelationStyle.ImageBeforeText;
                btn.Alignment = Alignment.Left;
                // The item's Text is used as a key into StringsManager, and the leading spaces
                // widen the gap after the image.
                btn.Text = "  " + StringsManager.GetString(items[i].Text);
                btn.Tag = items[i].FuncCode;
                btn.ImageBeforeTextLeftMargin = 10;

                // A single item is rounded on all corners. With several items, the first keeps
                // only its top corners rounded, the last only its bottom corners, and middle items
                // leave Round untouched.
                if (items.Count == 1)
                    btn.Round = true;
                else
                {
                    if (i == 0)
                    {
                        btn.Round = true;
                        btn.BottomRightRound = btn.BottomLeftRound = false;
                    }
                    else if (i == items.Count - 1)
                    {
                        btn.Round = true;
                        btn.TopRightRound = btn.TopLeftRound = false;
                    }
                }
                // Only a top border is drawn, serving as the divider from the item above, so the
                // first item has none.
                btn.Border = true;
                btn.LeftBorder = btn.RightBorder = btn.DownBorder = false;
                btn.TopBorder = true;
                if (i == 0) btn.TopBorder = false;
                btn.BorderColor = ThemesManager.Theme.PopMenuItemBorderClr;
                btn.DrawImageWithDefaultClrKey = true;
                btn.Font = new Font("Lucida Sans Unicode", 22F, FontStyle.Bold);
                btn.BackColor = ThemesManager.Theme.PopMenuItemBackClr;
                btn.ActivedBackColor = ThemesManager.Theme.PopMenuItemActiveBackClr;
                btn.Parent = this;

                btn.Tapped += new EventHandler(btn_Tapped);
            }
            this.ResumeLayout(true);
        }

        /// <summary>
        /// 菜单项被点击
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_Tapped(object sender, EventArgs e)
        {
            // Tag was set from FuncCode in Initial. It is saved before closing so it is already
            // readable when ModalessFormResult is raised.
            this._funcCode = (int)((sender as ucButton).Tag);
            this.Close();
            if (this.ModalessFormResult != null)
                this.ModalessFormResult(this, true);
        }

        public int FuncCode
        {
            get { return this._funcCode; }
            private set { this._funcCode = value; }
        }

        /// <summary>
        /// Clears to the theme color, then draws the menu's top image at natural size, centered
        /// horizontally at the top, through an off-screen bitmap.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            Bitmap bitmap = new Bitmap(this.Width, this.Height);
            Graphics g = Graphics.FromImage(bitmap);
            g.Clear(this.BackColor);

            Image img = ImagesManager.Control.Menu.Top;  // 获取菜单弹出背景图片
            g.DrawImage(img, new Rectangle((this.Width - img.Width) / 2, 0, img.Width, img.Height),  // 画图
                    new Rectangle(0, 0, img.Width, img.Height), GraphicsUnit.Pixel);
            e.Graphics.DrawImage(bitmap, 0, 0);

            g.Dispose();
            bitmap.Dispose();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // TopMenuForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(300, 300);
            this.ControlBox = false;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "TopMenuForm";
            this.Text = "TopMenuForm";
            this.ResumeLayout(false);

        }
    }
}
