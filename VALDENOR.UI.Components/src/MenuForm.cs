/*
 * Keeps one borderless popup menu shared through Entity. Initial rebuilds it from a list of
 * PopMenuItem, stacking one button per item, and sizes and places the form so its lower-right
 * corner stays fixed. Tapping a button stores that item's code in FuncCode, closes the form and
 * raises ModalessFormResult with true, after which callers read FuncCode. OnPaint fills the
 * background and draws a bottom image below the buttons.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;

using VALDENOR.Windows;
using VALDENOR.Windows.Controls;
using VALDENOR.Windows.Forms;
using VALDENOR.Resources;


namespace VALDENOR.UI.Components
{

    public class MenuForm : ucModalessForm
    {       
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
            // MenuForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(300, 300);
            this.ControlBox = false;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "MenuForm";
            this.Text = "MenuForm";
            this.ResumeLayout(false);

        }

        private static object syncObject = new object();
        private static volatile MenuForm entity = null;
        public static MenuForm Entity
        {
            get
            {
                // Double-checked: the outer test skips the lock once a live instance exists, and
                // the inner test stops two threads from both creating a form. A disposed form is
                // replaced with a new one.
                if (entity == null||entity.IsDisposed)
                {
                    lock (syncObject)
                    {
                        if (entity == null || entity.IsDisposed)
                        {
                            entity = new MenuForm();
                        }
                    }
                }
                return entity;
            }
        }

        private System.ComponentModel.IContainer components = null;

        private int _itemHeight = 88;
        private int _itemWidth = 350;


        private int _funcCode = 0;
        public int FuncCode
        {
            get { return _funcCode; }
            // Only btn_Tapped sets this. Initial does not reset it, so it keeps the last tapped
            // code, and it is 0 before any tap.
            private set { _funcCode = value; }
        }


        /// <summary>
        /// Private, so Entity is the only way to get a MenuForm.
        /// </summary>
        private MenuForm()
        {
            InitializeComponent();
            this.BackColor = ThemesManager.Theme.MainScreenBackColor;
        }

        public void Initial(List<PopMenuItem> items)
        {
            Initial(items,350,88);
        }
        public void Initial(List<PopMenuItem> items ,int itemWidth,int itemHeight)
        {
             this.SuspendLayout();
            _itemWidth = itemWidth;
            _itemHeight = itemHeight;
            this.Controls.Clear();

            // The extra 8 px is the strip where OnPaint draws the bottom image. With 3 items of
            // height 88 and width 350, the form is 272 tall at (320, 392), so its lower-right
            // corner stays at (670, 664) for any item count.
            this.Size = new Size(_itemWidth,(items.Count*_itemHeight)+8);
            this.Location = new Point(670-_itemWidth,664-((items.Count*_itemHeight)+8));
                
            for (int i = 0; i < items.Count; i++)
            {
                ucButton btn = new ucButton();
                btn.Size = new Size(_itemWidth, _itemHeight);
                btn.Location = new Point(0, i * _itemHeight);


                btn.TextImageRelationStyle = Windows.Helper.TextImageRelationStyle.Overlay;
                btn.Alignment = Windows.Helper.Alignment.MiddleLeft;
                // Text goes through StringsManager.GetString before it is displayed.
                btn.Text = StringsManager.GetString(items[i].Text);
                btn.Image = items[i].Image;

                // Stored boxed, and btn_Tapped casts it back to int.
                btn.Tag = items[i].FuncCode;

                btn.ImageBeforeTextLeftMargin = 10;
       

                // A single item is rounded on all corners. With more items, the first keeps only
                // its top corners round, the last only its bottom ones, and middle items keep the
                // ucButton defaults.
                if (items.Count == 1)
                    btn.Round = true;
                else
                {
                    if (i == 0)
                    {
                        btn.Round = true;
                        btn.BottomLeftRound = btn.BottomRightRound = false;
                    }
                    else if (i == (items.Count - 1))
                    {
                        btn.Round = true;
                        btn.TopLeftRound = btn.TopRightRound = false;
                    }
                }
                

                btn.Border = true; 
                btn.DownBorder = btn.LeftBorder = btn.RightBorder = false; 
                // Only top borders are drawn, acting as dividers between items, and the first item
                // gets none.
                btn.TopBorder = true;


                if (i == 0)
                    btn.TopBorder = false;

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



        void btn_Tapped(object sender, EventArgs e)
        { 
            FuncCode = (int)((sender as ucButton).Tag);

            // The form closes before ModalessFormResult is raised, so the handler reads FuncCode
            // from a form that is already closed.
            this.Close();

            if (ModalessFormResult != null)
                ModalessFormResult(this, true);
        }
 

        protected override void OnPaint(PaintEventArgs e)
        { 
            // Drawn into an offscreen bitmap, then copied. The bottom image is centered in the
            // last 8 px: a width of 350 and an image width of 50 give x = 150.
            Bitmap bitmap = new Bitmap(this.Width, this.Height);
            Graphics g = Graphics.FromImage(bitmap);
            g.Clear(BackColor);

            Image bottom = ImagesManager.Control.Menu.Bottom;
            g.DrawImage(bottom, new Rectangle((this.Width-bottom.Width)/2, this.Height-8, bottom.Width, bottom.Height), new Rectangle(0, 0, bottom.Width, bottom.Height), GraphicsUnit.Pixel);
         

            e.Graphics.DrawImage(bitmap, 0, 0);
            g.Dispose();
            bitmap.Dispose();
        }

    }

    /// <summary>
    /// Plain data for one menu entry: a string key, an image and the code MenuForm reports when the
    /// entry is tapped.
    /// </summary>
    public class PopMenuItem
    {

        private string _text;
        public string Text
        {
            get { return _text; }
            set { _text = value; }
        }

        private Image _image;
        public Image Image
        {
            get { return _image; }
            set { _image = value; }
        }

        private int _funcCode;
        public int FuncCode
        { 
            get { return _funcCode; }
            set { _funcCode = value; }
        }

        public PopMenuItem(string text, Image image,int funcCode)
        {
            Text = text;
            Image = image;
            FuncCode = funcCode;
        }


    }
}
