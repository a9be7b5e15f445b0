/*
 * Shows a text file as a scrollable, read-only list with one file line per row, inside a
 * borderless 800x800 form. The constructor stores the path and then builds the list box, whose row
 * count comes from GetFileLines counting the file's lines. The list box then calls GetData back
 * with a start index and a count, and GetStringList re-opens the file and skips to that line on
 * each call, so no file content is kept between calls. DrawItem paints each fetched string, and
 * the back button closes the form by setting DialogResult to Cancel.
 */
namespace VALDENOR.UI.Setup.Service.Maintenance
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.IO;
    using System.Text;
    using System.Windows.Forms;
    using VALDENOR.Resources;
    using VALDENOR.UI.Components;
    using VALDENOR.Windows.Controls;
    using VALDENOR.Windows.Forms;
    using VALDENOR.Windows.Helper;

    public class CalibrationRecordInfoForm : ucForm
    {
        private readonly Image _background = ImagesManager.MainScreen.BackGround;
        private ucListBox _listBox = null;
        private ucMainMenuBar _menuBar;
        private string _filePath;
        private readonly Font _font = new Font("Bitstream Vera Sans Mono", 16, FontStyle.Bold);
        private ucTitleBar titleBar;

        public CalibrationRecordInfoForm(string filePath)
        {
            this.InitializeComponent();
            // Layout stays suspended while the title bar, the menu bar and the list box are added,
            // and is resumed once after all of them.
            base.SuspendLayout();
            this.titleBar.Title = StringsManager.GetString(StringKeys.Maintenance_CalibrationRecord);
            this.titleBar.Style = TitleBarStyle.Text;
            this.titleBar.Tapped += new EventHandler(this.titleBar_Tapped);
            this._menuBar = new ucMainMenuBar(ImagesManager.General.Back);
            this._menuBar.OnbtnMenuTapped = btnMenu;
            this._menuBar.Parent = this;

            // Must be assigned before InitialListBox runs, because TotalItemCount is taken from
            // the line count of this path.
            _filePath = filePath;

            this.InitialListBox();
            base.ResumeLayout(false);
        }

        /// <summary>
        /// Reads the whole file as UTF-8 until ReadLine returns null and returns 0 if the file does
        /// not exist. For example, "a\nb\n" gives 2, because a trailing line break does not add an
        /// empty line.
        /// </summary>
        private int GetFileLines(string path)
        {
            int lines = 0;
            if (File.Exists(path))
            {
                FileStream originPointFileSteam = new FileStream(path, FileMode.Open, FileAccess.Read);
                // Disposing the reader also closes the FileStream it wraps.
                using (StreamReader reader = new StreamReader(originPointFileSteam, Encoding.UTF8))
                {
                    while (reader.ReadLine() != null)
                        lines++;
                }
            }

            return lines;
        }

        private void InitialListBox()
        {
            // The null check makes repeated calls do nothing, so only one list box is created and
            // parented.
            if (_listBox == null)
            {
                _listBox = new ucListBox(true);
                _listBox.ItemStyle = ucListBox.DefaultItemStyle;
                _listBox.FirstBorder = true;
                _listBox.BackColor = ThemesManager.Theme.MainScreenBackColor;
                // Both are callbacks: the list box calls DrawItem to paint a row and GetData to
                // fetch rows by index on demand.
                _listBox.DrawItem = DrawItem;
                _listBox.GetData = GetData;
                _listBox.Location = new Point(150, 150);
                _listBox.Size = new Size(500, 480);
                _listBox.ItemHeight = 40;
                // The line count is taken once, here, from the file as it is at construction.
                _listBox.TotalItemCount = GetFileLines(_filePath);
                _listBox.Parent = this;
            }
        }

        /// <summary>
        /// Uses the row's BindingContext as a string, which is null if it holds another type. The
        /// text is drawn near-aligned, 5 pixels from the left edge, at the row's top.
        /// </summary>
        private void DrawItem(Graphics g, LBItem lbItem)
        {
            string itemText = lbItem.BindingContext as string;
            
            StringFormat stringFormat = new StringFormat();
            
            stringFormat.Alignment = StringAlignment.Near;
            stringFormat.LineAlignment = StringAlignment.Near;
            Brush brush = new SolidBrush(ThemesManager.Theme.Main3PointerClr);

            g.DrawString(itemText, _font, brush, 5, lbItem.Rect.Top, stringFormat);

            stringFormat.Dispose();
            brush.Dispose();
        }

        private List<object> GetData(int index, int count)
        {
           return GetStringList(_filePath, index, count);
           
        }


        /// <summary>
        /// Skips index lines and then reads count lines, appending CRLF to each. ReadLine returns
        /// null past the end, so those rows hold only CRLF. For example, a 3-line file with index 2
        /// and count 2 gives the third line plus CRLF, and then a bare CRLF. A missing file gives
        /// an empty list.
        /// </summary>
        private List<object> GetStringList(string path, int index, int count)
        {
            List <object> strList = new List<object>();

            if (File.Exists(path))
            {
                int skip_index = index;
               
                FileStream originPointFileSteam = new FileStream(path, FileMode.Open, FileAccess.Read);
                using (StreamReader reader = new StreamReader(originPointFileSteam, Encoding.UTF8))
                {
                    while(skip_index-- > 0)
                    {
                        reader.ReadLine();

                    }

                    for (int i = 0; i < count; ++i)
                    {
                        strList.Add(reader.ReadLine() + "\r\n");
                    }
                           
                }

                originPointFileSteam.Dispose();
            }

            return strList;
        }


        /// <summary>
        /// Setting DialogResult closes the form when it was shown with ShowDialog.
        /// </summary>
        private void btnMenu()
        {
            base.DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// Passes this form to the static OnCallControlCenter handler, but only when one is
        /// registered.
        /// </summary>
        private void titleBar_Tapped(object sender, EventArgs e)
        {
            if (ucTitleBar.OnCallControlCenter != null)
            {
                ucTitleBar.OnCallControlCenter(this);
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // The background fills the whole client area, with black passed as the color key.
            GraphicsHelper.DrawImageWithDefaultColorKey(e.Graphics, this._background, base.ClientRectangle, base.ClientRectangle, Color.Black);
            ArcForm.Entity.DrawAllBmp();
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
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
            // CalibrationRecordInfoForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(800, 800);
            this.Controls.Add(this.titleBar);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "CalibrationRecordInfoForm";
            this.Text = "CalibrationRecordInfoForm";
            this.ResumeLayout(false);
        }

        #endregion



	}
}
