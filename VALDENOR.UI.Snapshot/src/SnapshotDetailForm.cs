/*
 * A borderless 800x800 viewer that shows one snapshot image at a time from a list of files, with
 * left and right arrow buttons, a page counter, and a round pop-up menu for back, export,
 * previous, delete and next. OnPaint rebuilds the whole frame from the image file on each paint.
 * DefWndProc sends left-button messages and gestures to OnMouseDown and OnMouseUp. OnMouseDown
 * records the pressed region in _mouseDownIndex and draws a pressed image straight to the screen,
 * and OnMouseUp acts on that recorded region, restores the default images and repaints.
 * SnapshotDataManager exposes the snapshot folder through a data-view interface: it counts files,
 * pages their paths newest-first, deletes by name and opens a manager form.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using SelreFen.OS;
using VALDENOR.Windows.Helper;
using System.ComponentModel;
using System.IO;
using System.Runtime.InteropServices;

namespace VALDENOR.UI.Snapshot
{
    public class SnapshotDetailForm : VALDENOR.Windows.Forms.ucForm
    {
        /// <summary>
        /// A copy of the caller's list, so deleting entries here leaves the caller's list
        /// unchanged; the FileInfo objects themselves are shared.
        /// </summary>
        private List<FileInfo> fileInfos = new List<FileInfo>();
        /// <summary>
        /// Zero-based position of the displayed file. The navigation code keeps it between 0 and
        /// Count-1, and OnPaint indexes with it directly, so the constructor argument must already
        /// be in range.
        /// </summary>
        private int currentIndex = 0;
        /// <summary>
        /// Region recorded at press time and read at release: 0 none, 1 image area with the menu
        /// closed, 2 left arrow, 3 right arrow, 4 outside the open menu, 5 menu centre, 6 up, 7
        /// left, 8 down, 9 right segment.
        /// </summary>
        private int _mouseDownIndex = 0;
        /// <summary>
        /// Whether the menu overlay is open. It decides what OnPaint draws and how presses and
        /// releases are read.
        /// </summary>
        private bool _menuPop = false;
        /// <summary>
        /// Hit rectangles are in client coordinates of the fixed 800x800 form set in
        /// InitializeComponent.
        /// </summary>
        private Rectangle _leftButtonRec = new Rectangle(30, 367, 65, 65);
        private Rectangle _rightButtonRec = new Rectangle(705, 367, 65, 65);
        /// <summary>
        /// Spans 155..645 on both axes, so its centre is (400,400), the point OnMouseDown measures
        /// menu offsets from.
        /// </summary>
        private Rectangle _centerButtonRec = new Rectangle(155, 155, 490, 490);
        private Rectangle _pageNumberRec = new Rectangle(333, 707, 134, 50);
        /// <summary>
        /// These hold the current look of each control. A press swaps in an active variant, and a
        /// release puts the default back.
        /// </summary>
        private Image _leftImage = null;
        private Image _rightImage = null;
        private Image _centerImage = null;
        private Image _pageImage = null;
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Copies the list and loads the default images. Nothing is drawn until the first paint.
        /// </summary>
        public SnapshotDetailForm(List<FileInfo> infos, int index)
        {
            InitializeComponent();
            this.SuspendLayout();
            this.fileInfos.AddRange(infos);
            this.currentIndex = index;
            this._leftImage = VALDENOR.Resources.ImagesManager.Menu.Snapshot_Left;
            this._rightImage = VALDENOR.Resources.ImagesManager.Menu.Snapshot_Right;
            this._centerImage = VALDENOR.Resources.ImagesManager.Menu.Snapshot_Setup;
            this._pageImage = VALDENOR.Resources.ImagesManager.Menu.Snapshot_PageNumber;
            this.ResumeLayout(false);
        }
        /// <summary>
        /// Draws the pressed arrow straight onto the window through CreateGraphics, so feedback
        /// shows at once without a full repaint. The image goes through a 65x65 bitmap, which is
        /// handed to the helper with black as the color key at the same spot as _leftButtonRec.
        /// </summary>
        private void RedrawLeftButton()
        {
            System.Drawing.Graphics graphics = this.CreateGraphics();
            System.Drawing.Bitmap image = new System.Drawing.Bitmap(65, 65);
            System.Drawing.Graphics mdcGraph = System.Drawing.Graphics.FromImage(image);

            mdcGraph.DrawImage(_leftImage, 0, 0);
            VALDENOR.Windows.Helper.GraphicsHelper.DrawImageWithDefaultColorKey(graphics, image, 30, 367, Color.Black);
            image.Dispose(); mdcGraph.Dispose(); graphics.Dispose();
            image = null; mdcGraph = null; graphics = null;
        }
        /// <summary>
        /// Same as RedrawLeftButton, drawn at the origin of _rightButtonRec.
        /// </summary>
        private void RedrawRightButton()
        {
            System.Drawing.Graphics graphics = this.CreateGraphics();
            System.Drawing.Bitmap image = new System.Drawing.Bitmap(65, 65);
            System.Drawing.Graphics mdcGraph = System.Drawing.Graphics.FromImage(image);
            mdcGraph.DrawImage(_rightImage, 0, 0);
            VALDENOR.Windows.Helper.GraphicsHelper.DrawImageWithDefaultColorKey(graphics, image, 705, 367, Color.Black);
            image.Dispose(); mdcGraph.Dispose(); graphics.Dispose();
            image = null; mdcGraph = null; graphics = null;
        }
        /// <summary>
        /// Redraws the menu with the active segment image and its labels directly to the screen.
        /// Label rectangles are relative to the 490x490 bitmap placed at (155,155). For example,
        /// Export at (160,100) lands at (315,255), which matches the position OnPaint uses.
        /// </summary>
        private void RedrawCenterButton()
        {
            System.Drawing.Graphics graphics = this.CreateGraphics();
            System.Drawing.Bitmap image = new System.Drawing.Bitmap(490, 490);
            System.Drawing.Graphics mdcGraph = System.Drawing.Graphics.FromImage(image);
            mdcGraph.DrawImage(_centerImage, 0, 0);
            Font font = new Font("Arial", 18);
            Brush brush = new SolidBrush(Color.White);
            System.Drawing.StringFormat sf = new System.Drawing.StringFormat();
            sf.FormatFlags = StringFormatFlags.NoClip;
            sf.Alignment = StringAlignment.Center;
            mdcGraph.DrawString(VALDENOR.Resources.StringsManager.GetString("Menu_Export"), font, brush, new Rectangle(160, 100, 170, 24), sf);
            mdcGraph.DrawString(VALDENOR.Resources.StringsManager.GetString("Menu_Delete"), font, brush, new Rectangle(160, 430, 170, 24), sf);
            mdcGraph.DrawString(VALDENOR.Resources.StringsManager.GetString("Menu_Prev"), font, brush, new Rectangle(-5, 265, 170, 24), sf);
            mdcGraph.DrawString(VALDENOR.Resources.StringsManager.GetString("Menu_Next"), font, brush, new Rectangle(325, 265, 170, 24), sf);
            mdcGraph.DrawString(VALDENOR.Resources.StringsManager.GetString("Menu_Back"), font, brush, new Rectangle(160, 265, 170, 24), sf);
            sf.Dispose(); font.Dispose(); brush.Dispose();
            VALDENOR.Windows.Helper.GraphicsHelper.DrawImageWithDefaultColorKey(graphics, image, 155, 155, Color.Black);
            image.Dispose(); mdcGraph.Dispose(); graphics.Dispose();
            image = null; mdcGraph = null; graphics = null;
        }

        /// <summary>
        /// Reloads the current file from disk into a new bitmap on every paint and draws the
        /// controls onto that in-memory copy, never back to the file. The composed frame is then
        /// drawn at (0,0). A missing or unreadable file makes the Bitmap constructor throw here.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            System.Drawing.Bitmap memoryImage;
            memoryImage = new System.Drawing.Bitmap(fileInfos[currentIndex].FullName);
            System.Drawing.Graphics mdcGraph;
            mdcGraph = System.Drawing.Graphics.FromImage(memoryImage);
            

            Font font = new Font("Arial", 18);
            Brush brush = new SolidBrush(Color.White);
            System.Drawing.StringFormat sf = new System.Drawing.StringFormat();
            sf.FormatFlags = StringFormatFlags.NoClip;
            sf.Alignment = StringAlignment.Center;

            // With the menu closed, only the arrows are drawn. With it open, only the menu and its
            // five labels are drawn.
            if (!this._menuPop)
            {
                GraphicsHelper.DrawImageWithDefaultColorKey(mdcGraph, _leftImage, _leftButtonRec);
                GraphicsHelper.DrawImageWithDefaultColorKey(mdcGraph, _rightImage, _rightButtonRec);
            }
            else
            {
                GraphicsHelper.DrawImageWithDefaultColorKey(mdcGraph, _centerImage, _centerButtonRec);
                mdcGraph.DrawString(VALDENOR.Resources.StringsManager.GetString("Menu_Export"), font, brush, new Rectangle(315, 255, 170, 24), sf);
                mdcGraph.DrawString(VALDENOR.Resources.StringsManager.GetString("Menu_Delete"), font, brush, new Rectangle(315, 585, 170, 24), sf);
                mdcGraph.DrawString(VALDENOR.Resources.StringsManager.GetString("Menu_Prev"), font, brush, new Rectangle(150, 420, 170, 24), sf);
                mdcGraph.DrawString(VALDENOR.Resources.StringsManager.GetString("Menu_Next"), font, brush, new Rectangle(480, 420, 170, 24), sf);
                mdcGraph.DrawString(VALDENOR.Resources.StringsManager.GetString("Menu_Back"), font, brush, new Rectangle(315,420, 170, 24), sf);
            }
            GraphicsHelper.DrawImageWithDefaultColorKey(mdcGraph, _pageImage, _pageNumberRec);
            // Vertical centring is set only now so that it affects just the page counter inside
            // its 134x50 rectangle.
            sf.LineAlignment = StringAlignment.Center;
            // Shows a one-based position. Index 2 of 10 files is drawn as "3/10".
            mdcGraph.DrawString(string.Format("{0}/{1}", currentIndex + 1, fileInfos.Count),
                font, brush,
                _pageNumberRec,
                sf);
            sf.Dispose(); font.Dispose(); brush.Dispose();
            e.Graphics.DrawImage(memoryImage, 0, 0);
            mdcGraph.Dispose();
            memoryImage.Dispose();
        }
        #region ----CUSTOM EVENT PROCESS AND WINDOWS MESSAGE PROCESS----

        /// <summary>
        /// Window procedure hook. Returning zero swallows a message, and anything not marked
        /// handled is passed to the previous window procedure.
        /// </summary>
        protected override IntPtr DefWndProc(IntPtr hWnd, WM msg, IntPtr wParam, IntPtr lParam)
        {
            bool markHandled = false;
            // Read before the switch so the final forward still uses the procedure that was in
            // place when the message arrived, even after Unsubclass runs on DESTROY.
            IntPtr oldWndProc = this.prevWndProc;
            switch(msg)
            {
                case WM.DESTROY:
                    this.Unsubclass();
                    break;
                case WM.LBUTTONDOWN:
                case WM.LBUTTONDBLCLK:
                     // While the screen is locked and a prompt handler is set, a press shows the
                     // prompt instead of reaching the form. markHandled stays false, so the
                     // message is still forwarded.
                     if (VALDENOR.Windows.ScreenLocker.Entity.Locked && VALDENOR.Windows.ScreenLocker.Entity.OnScreentLockPrompt != null)//NOTICE: block user action 
                    {
						if (VALDENOR.Windows.ScreenLocker.Entity.OnScreentLockPrompt != null)
							VALDENOR.Windows.ScreenLocker.Entity.OnScreentLockPrompt();
				    }
				    else
				    {
                        // Presses reach the form only when touch input is enabled.
                        if (VALDENOR.Windows.Utils.TouchEnabled)
                            markHandled = OnMouseDown(Native.LParamToPoint((int)lParam));
					}
                    break;
                case WM.LBUTTONUP:

                    // Releases are not blocked by the screen lock. With no recorded press,
                    // OnMouseUp only resets images and repaints.
                    if (VALDENOR.Windows.Utils.TouchEnabled)
                        markHandled = OnMouseUp(Native.LParamToPoint((int)lParam));
                    break;
                case WM.GESTURE:
                    markHandled = GestureProc(lParam);
                    break;
            }
            if (markHandled)
                return IntPtr.Zero;
            else
                return Native.CallWindowProc(oldWndProc, hWnd, msg, wParam, lParam);
        }

        /// <summary>
        /// Handles gesture ids 9, 10 and 11 as a tap. If no press is recorded, it simulates a press
        /// at the gesture point converted to client coordinates. If that recorded a press, it then
        /// simulates the release at the same point. Other ids return false so default processing
        /// runs.
        /// </summary>
        private bool GestureProc(IntPtr lParam)
        {
            bool bHandled = true;
            GESTUREINFO gi = new GESTUREINFO();
            gi.cbSize = Marshal.SizeOf(gi);
            Native.GetGestureInfo(lParam, ref gi);
            switch (gi.dwID)
            {
                case 9:
                case 10:
                case 11:
                    if (VALDENOR.Windows.Utils.TouchEnabled)
                    {
                        System.Drawing.Point point;
                        if (!(this._mouseDownIndex > 0))
                        {
                            point = this.PointToClient(new System.Drawing.Point(gi.ptsLocation.X, gi.ptsLocation.Y));
                            this.OnMouseDown(point);
                        }
                        if (this._mouseDownIndex > 0)
                        {
                            point = this.PointToClient(new System.Drawing.Point(gi.ptsLocation.X, gi.ptsLocation.Y));
                            this.OnMouseUp(point);
                        }
                    }
                    else
                        VALDENOR.Windows.Utils.TouchEnabled = true;
                    break;

                case 5://GID_PAN:  
                case 12://GID_ZOOM:  
                default:
                    bHandled = false;
                    break;
            }
            return bHandled;
        }

        /// <summary>
        /// Classifies the press into a region and shows pressed feedback. It returns true, so
        /// DefWndProc swallows the message.
        /// </summary>
        private bool OnMouseDown(Point pt)
        {
            if (this._menuPop)
            {
                // The hit test uses the full 490x490 rectangle, so its corners count as part of
                // the menu.
                if (_centerButtonRec.Contains(pt))
                {
                    // Offsets from the menu centre (400,400). A point within 90 pixels on both
                    // axes is the centre (Back) button.
                    double offsetX = pt.X - 400;
                    double offsetY = pt.Y - 400;
                    if (offsetX >= -90 && offsetX <= 90 && offsetY >= -90 && offsetY <= 90)
                    {
                        this._mouseDownIndex = 5;
                        _centerImage = VALDENOR.Resources.ImagesManager.Menu.Snapshot_SetupCenterActive;
                        this.RedrawCenterButton();
                    }
                    else
                    {
                        // The angle from the horizontal decides the axis: 45 degrees or more is up
                        // or down, less is left or right. Example: (450,250) gives dx=50, dy=-150,
                        // atan(3) is about 71.6 degrees, so it is up (6). When dx is 0, the double
                        // division gives infinity and atan gives pi/2, so the press counts as
                        // vertical without throwing.
                        double angle = Math.Atan(Math.Abs(offsetY) / Math.Abs(offsetX));
                        if (offsetX <= 0 && offsetY < 0)
                        {
                            if (angle >= Math.PI / 4)
                            {
                                this._mouseDownIndex = 6;
                                _centerImage = VALDENOR.Resources.ImagesManager.Menu.Snapshot_SetupUpActive;
                                this.RedrawCenterButton();
                            }
                            else
                            {
                                this._mouseDownIndex = 7;
                                _centerImage = VALDENOR.Resources.ImagesManager.Menu.Snapshot_SetupLeftActive;
                                this.RedrawCenterButton();
                            }
                        }
                        else if (offsetX <= 0 && offsetY > 0)
                        {
                            if (angle >= Math.PI / 4)
                            {
                                this._mouseDownIndex = 8;
                                _centerImage = VALDENOR.Resources.ImagesManager.Menu.Snapshot_SetupDownActive;
                                this.RedrawCenterButton();
                            }
                            else
                            {
                                this._mouseDownIndex = 7;
                                _centerImage = VALDENOR.Resources.ImagesManager.Menu.Snapshot_SetupLeftActive;
                                this.RedrawCenterButton();
                            }
                        }
                        else if (offsetX > 0 && offsetY <= 0)
                        {
                            if (angle >= Math.PI / 4)
                            {
                                this._mouseDownIndex = 6;
                                _centerImage = VALDENOR.Resources.ImagesManager.Menu.Snapshot_SetupUpActive;
                                this.RedrawCenterButton();
                            }
                            else
                            {
                                this._mouseDownIndex = 9;
                                _centerImage = VALDENOR.Resources.ImagesManager.Menu.Snapshot_SetupRightActive;
                                this.RedrawCenterButton();
                            }
                        }
                        else if (offsetX > 0 && offsetY >= 0)
                        {
                            if (angle >= Math.PI / 4)
                            {
                                this._mouseDownIndex = 8;
                                _centerImage = VALDENOR.Resources.ImagesManager.Menu.Snapshot_SetupDownActive;
                                this.RedrawCenterButton();
                            }
                            else
                            {
                                this._mouseDownIndex = 9;
                                _centerImage = VALDENOR.Resources.ImagesManager.Menu.Snapshot_SetupRightActive;
                                this.RedrawCenterButton();
                            }
                        }
                    }
                }
                else
                {
                    // A press outside the open menu is recorded so that the release can close the
                    // menu.
                    this._mouseDownIndex = 4;
                }
            }
            else
            {
                if (_leftButtonRec.Contains(pt))
                {
                    this._mouseDownIndex = 2;
                    _leftImage = VALDENOR.Resources.ImagesManager.Menu.Snapshot_LeftActive;
                    this.RedrawLeftButton();
                }
                else if (_rightButtonRec.Contains(pt))
                {
                    this._mouseDownIndex = 3;
                    _rightImage = VALDENOR.Resources.ImagesManager.Menu.Snapshot_RightActive;
                    this.RedrawRightButton();
                }
                else
                {
                    // Any press with the menu closed that is not on an arrow is recorded so that
                    // the release can open the menu.
                    this._mouseDownIndex = 1;
                }
            }
            return true;
        }
        /// <summary>
        /// Acts on the region recorded by OnMouseDown, then clears it. It returns true, so the
        /// release is swallowed.
        /// </summary>
        private bool OnMouseUp(Point pt)
        {
            if (this._menuPop)
            {
                // The action follows the pressed segment, not the release point. For example,
                // pressing up and releasing on another segment still exports, as long as the
                // release is inside the menu rectangle.
                if (_centerButtonRec.Contains(pt))
                {
                    switch (this._mouseDownIndex)
                    {
                        case 5://Back
                            this._menuPop = false;
                            // Setting DialogResult on a form shown with ShowDialog closes it.
                            this.DialogResult = DialogResult.Cancel; 
                            break;
                        case 6://Export
                            this._menuPop = false; 
                            // Passes the full file path and a fixed target folder to the modal
                            // export form, which is disposed once it closes.
                            string path = this.fileInfos[currentIndex].FullName;
                            string name = Path.GetFileNameWithoutExtension(path);
                            string usbPath = "\\SnapShots";
                            VALDENOR.UI.Components.FullForm.ExportToUSBForm exportForm = new VALDENOR.UI.Components.FullForm.ExportToUSBForm(usbPath, path,false);
                            exportForm.ShowDialog();
                            exportForm.Dispose();
                            break;
                        case 7://Prev
                            // Prev and Next leave the menu open, so repeated presses keep stepping
                            // through files.
                            if (!(currentIndex - 1 < 0))
                                this.currentIndex--;

                            break;
                        case 8://Delete
                            this._menuPop = false; 
                            // The file is deleted only after the user confirms. Cancel just closes
                            // the menu.
                            if (VALDENOR.UI.Components.PopupForms.GlobalPopupManager.ShowMessagePopup(VALDENOR.Resources.StringsManager.GetString("AskToDeleteSelectedItems"), VALDENOR.Resources.StringsManager.GetString("Snapshot"),
                                MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.OK)
                            {
                                File.Delete(fileInfos[currentIndex].FullName);
                                fileInfos.Remove(fileInfos[currentIndex]);
                            }
                            // An empty list closes the form with OK.
                            if (fileInfos.Count == 0)
                                this.DialogResult = System.Windows.Forms.DialogResult.OK;
                            else
                            {
                                // If the last entry was removed, step back one. For example, with
                                // Count 5 and index 4, a delete leaves Count 4, so the index
                                // becomes 3. Otherwise the same index now shows the following
                                // file.
                                if (currentIndex == fileInfos.Count)
                                    this.currentIndex--;
                            }
                                
                            break;
                        case 9://Next

                            if (this.currentIndex + 1 < this.fileInfos.Count)
                                this.currentIndex ++;

                            break;
                        default:
                            break;
                    }
                }
                else if (this._mouseDownIndex == 4)
                    this._menuPop = false;
                // Restores every default image whatever action ran, then forces a synchronous
                // repaint.
                _leftImage = VALDENOR.Resources.ImagesManager.Menu.Snapshot_Left;
                _rightImage = VALDENOR.Resources.ImagesManager.Menu.Snapshot_Right;
                _centerImage = VALDENOR.Resources.ImagesManager.Menu.Snapshot_Setup;
                this.Refresh();
            }
            else
            {
                // An arrow moves only when both press and release land on the same arrow. The
                // index is clamped at both ends.
                if (_leftButtonRec.Contains(pt) && this._mouseDownIndex == 2)
                {
                    if (!(this.currentIndex - 1 < 0))
                        this.currentIndex--;
                }
                else if (_rightButtonRec.Contains(pt) && this._mouseDownIndex == 3)
                {
                    if (this.currentIndex + 1 < this.fileInfos.Count)
                        this.currentIndex++;
                }
                else if (this._mouseDownIndex == 1)
                    this._menuPop = true;

                _leftImage = VALDENOR.Resources.ImagesManager.Menu.Snapshot_Left;
                _rightImage = VALDENOR.Resources.ImagesManager.Menu.Snapshot_Right;
                this.Refresh();
            }
            // Cleared so the next press starts fresh. GestureProc relies on this to decide whether
            // to simulate a press.
            _mouseDownIndex = 0;
            return true;
        }
        #endregion

        /// <summary>
        /// Disposes the designer container when disposing; the shared resource images are not
        /// disposed here.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Fixes the form at 800x800 with no border, the size all hard-coded rectangles assume.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(800, 800);
            this.ControlBox = false;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "SnapshotDetailForm";
            this.Text = "SnapshotDetailForm";
            this.ResumeLayout(false);
        }
    }
    //=============================================================================================
    #region ---- DataManager Template Part ----
    public class SnapshotDataManager : VALDENOR.Core.DataManager.IDataView
    {
        /// <summary>
        /// Backs DMIndex and is not otherwise read in this class.
        /// </summary>
        private int _index = 0;

        #region - DataManager Interface Implement -
        /// <summary>
        /// Always reported as visible.
        /// </summary>
        public bool DMVisible
        {
            get
            {
                return true;
            }
        }
        public string DMName
        {
            get
            {
                return VALDENOR.Resources.StringsManager.GetString("Snapshot");
            }
        }
        public Image DMImage
        {
            get
            {
                return VALDENOR.Resources.ImagesManager.Setup.FileIcon;
            }
        }
        public Image DMActiveImage
        {
            get
            {
                return VALDENOR.Resources.ImagesManager.Setup.FileIcon;
            }
        }

        public int DM_Max
        {
            get
            {
                // Passes through the maximum configured on the core snapshot entity.
                return VALDENOR.Core.Snapshot.Entity.Max;
            }
        }

        public int DMIndex
        {
            get
            {
                return this._index;
            }
            set
            {
                this._index = value;
            }
        }

        /// <summary>
        /// Opens the snapshot manager modally and disposes it when it closes.
        /// </summary>
        public void DMShow()
        {
            using (SnapshotMgrForm dataManagerForm = new SnapshotMgrForm())
            {
                dataManagerForm.ShowDialog();
            }
        }
        #endregion

        #region - Custom Methods -
        /// <summary>
        /// Counts every file in the snapshot folder, whatever its extension. GetFiles throws if the
        /// folder does not exist.
        /// </summary>
        public int GetResultCount()
        {
            System.IO.DirectoryInfo dir = new DirectoryInfo(VALDENOR.Core.FilePath.Snapshots);
            FileInfo[] files = dir.GetFiles();
            return files.Length;
        }
        /// <summary>
        /// Returns up to count full paths starting at position start, newest creation time first.
        /// It returns null only when start is past the total. start equal to the total gives an
        /// empty list.
        /// </summary>
        public List<string> GetResultInfos(int start, int count)
        {
            List<string> files;
            int totalCount = this.GetResultCount();
            if (start > totalCount)
            {
                return null;
            }
            else
            {
                files = new List<string>();

                DirectoryInfo dir = new DirectoryInfo(VALDENOR.Core.FilePath.Snapshots);
                // The folder is listed again here, separately from the count taken above.
                List<FileInfo> fileInfos = dir.GetFiles().ToList();
                List<FileInfo> sortedResults = fileInfos.OrderByDescending(x => x.CreationTime).ToList();
                string temp = string.Empty;
                // The loop always runs count times but adds only while start is in range. Example:
                // with 7 files, start 5 and count 4, it adds the paths at positions 5 and 6 and
                // returns 2 paths.
                for (; count > 0; count--)
                {
                    if (start < totalCount)
                    {
                        FileInfo fileInfo = sortedResults[start];
                        start++;
                        temp = fileInfo.FullName;
                        files.Add(temp);
                    }
                }
                return files;
            }
        }
        public bool DeleteResult(string name)
        {
            // name is a bare file name. The .png extension and folder are added here, so other
            // extensions cannot be deleted through this method.
            string filePath = VALDENOR.Core.FilePath.Snapshots + "\\" + name + ".png";
            if (File.Exists(filePath))
                File.Delete(filePath);
            // Returns true whether or not a file existed.
            return true;
        }
        #endregion

    }
    #endregion
}
