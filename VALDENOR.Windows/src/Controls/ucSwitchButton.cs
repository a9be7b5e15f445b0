/*
 * Shows an on/off option with text and a switch picture. A tap flips SwitchOptionsState, which
 * invalidates the control and raises the state-changed event, and then runs the icon button's tap
 * handling (sound, base tap, clearing Active). Mouse handling guards on Enabled and Locked and
 * then defers to the icon button's handlers, so the hold-to-repeat timer still applies. OnPaint
 * draws the same background and border as the icon button but skips Image and ActiveImage. It uses
 * an 8-pixel text margin and draws the open or closed picture, by default 20 pixels from the right
 * edge and centred vertically.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Runtime.CompilerServices;
using VALDENOR.Resources;
using VALDENOR.Windows.Helper;

namespace VALDENOR.Windows.Controls
{
    /// <summary>
    /// 選項開關按鈕
    /// </summary>
    public class ucSwitchButton : ucIconButton
    {

        /// <summary>
        /// 點按事件
        /// </summary>
        private OnSwitchOptionsStateChangedEventHandler be = null;
        public event OnSwitchOptionsStateChangedEventHandler OnSwOnSwitchOptionsStateChangedEvent
        {
            // Synchronized on instance accessors locks the control itself, so adding and removing
            // handlers from different threads cannot interleave.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                be += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                be -= value;
            }
        }

 
        /// <summary>
        /// Both pictures come from ImagesManager when the control is created. OnPaint uses the
        /// closed picture's size to place either picture.
        /// </summary>
        private Image switch_Closebmp = ImagesManager.Windows.Close;
        private Image switch_Openbmp = ImagesManager.Windows.Open;
        /// <summary>
        /// Inside this class, Focused reads this field, and OnPaint uses it to choose the pressed
        /// colour.
        /// </summary>
        private bool focused = false;//指示目前按鈕是否為輸入焦點
        private bool isDesignImageLocation = false;//圖片位子與處理方式是否由ucSwitchButton

        /// <summary>
        /// 開關圖片Location（預設是採用ucSwitchButton方便使用者可以使用Class Resource的設計，不需要可以切換在進行調整）
        /// </summary>
        private Point switchLocation = Point.Empty;

        /// <summary>
        /// 字型
        /// </summary>
        /// <returns></returns>
        private bool ShouldSerializeFont()
        {
            // The font is serialized when any of name, size or style differs from the default.
            return !Font.Name.Equals("Lucida Sans Unicode") || Font.Size != 15 || Font.Style != System.Drawing.FontStyle.Bold;
        }

        /// <summary>
        /// 是否為輸入焦點
        /// </summary>
        public bool Focused
        {
            get
            {
                return focused;
            }
            set
            {
                if (focused != value)
                {
                    focused = value;
                    Refresh();
                }
            }
        }
        /// <summary>
        /// 是否序列化輸入焦點
        /// </summary>
        private bool ShouldSerializeFocused()
        {
            // The value is written only when it is true, the same as in the icon button.
            return focused;
        }


        /// <summary>
        /// 預設Switch Image(Close = false) 位子與處理方式是否由ucSwitchButton負責
        /// </summary>
        public bool IsDesignImageLocation
        {
            set
            {
                isDesignImageLocation = value;
            }
        }

        /// <summary>
        /// 開關圖片Location（預設是採用ucSwitchButton方便使用者可以使用Class Resource的設計，不需要可以切換在進行調整）
        /// </summary>
        public Point SwitchLocation
        {
            // Write-only. Point.Empty means the default position, so setting exactly (0, 0) also
            // leaves the picture at the right edge.
            set
            {
                switchLocation = value;
            }
        }

        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing)
                {
                    switch_Closebmp = null;
                    switch_Openbmp = null;
                    bindingObject = null;

                }
            }
            catch { }
            finally
            {
                base.Dispose(disposing);
            }
        }
        /// <summary>
        /// 初始化Component屬性
        /// </summary>
        public ucSwitchButton()
        {
            // Sets the same font as the icon button, which matches the default in
            // ShouldSerializeFont.
            Font = new Font("Lucida Sans Unicode", 15, FontStyle.Bold);
        }

        #region 事件
        private int lastCursorCoordinateX = 0;
        private int lastCursorCoordinateY = 0;
        protected override void OnMouseDown(MouseEventArgs e)
        {
            // The Enabled and Locked check runs here and again in the icon button's OnMouseDown.
            // That second handler is the one that starts the holding timer.
            if (Enabled && !Locked)
            {
                lastCursorCoordinateX = e.X;
                lastCursorCoordinateY = e.Y;
                Active = true;
                base.OnMouseDown(e);
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (Enabled && !Locked)
            {
                base.OnMouseMove(e);
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            // The icon button's OnMouseUp, which stops the holding timer, is only reached when the
            // control is enabled and not locked.
            if (Enabled && !Locked)
            {
                Active = false;
                base.OnMouseUp(e);
            }
        }

        /// <summary>
        /// The base method is not called, so Click and DoubleClick subscribers never fire. Taps are
        /// how the switch is toggled.
        /// </summary>
        protected override void OnClick(EventArgs e)
        {
            //取代click事件
        }

        protected override void OnDoubleClick(EventArgs e)
        {
            //取代(點兩下)click事件
        }

        private bool switchOptions = false;
        /// <summary>
        /// 開關選項
        /// </summary>
        public bool SwitchOptionsState
        {
            get
            {
                return switchOptions;
            }
            set
            {
                // Only a real change invalidates the control and raises the event, so setting the
                // same value is silent. Invalidate only queues a repaint, and handlers run before
                // that repaint happens.
                if (value != switchOptions)
                {
                    switchOptions = value;
                    Invalidate();
                    if (be != null)
                        be(this, EventArgs.Empty);
                }
            }
        }

        protected override void OnTap(Helper.GestureEventArgs e)
        {
            if (Enabled && !Locked)
            {
                // The state flips and handlers run before the icon button plays its sound and
                // passes the tap on. A holding tick calls this too, so a held switch toggles
                // repeatedly.
                SwitchOptionsState = !SwitchOptionsState;
                base.OnTap(e);
                Active = false;
            }
        }
        #endregion

        #region 繪圖
        protected override void OnPaint(PaintEventArgs e)
        {
            Bitmap bmpTemp = new Bitmap(Width, Height);
            Graphics gTemp = Graphics.FromImage(bmpTemp);
            Region normalZone = new Region(ClientRectangle);
            gTemp.Clip = normalZone;

            #region 變數宣告
            Color forClr = ForeColor;
            #endregion

            Rectangle textDestRect = this.ClientRectangle;

            #region 設定背景
            // A background image is always drawn from the area under the control's Location. The
            // active and disable images, and IsUseLocationDrawBackbmp, are not used, and the text
            // keeps ForeColor in this case.
            if (_Background != null)
            {
                gTemp.DrawImage(_Background, 0, 0, new Rectangle(this.Location.X, this.Location.Y, this.Width, this.Height), GraphicsUnit.Pixel);
            }
            else
            {
                if (Enabled && !isGrayed)
                {
                    if (TransParent)
                    {
                        if (Active || Focused)
                        {
                            gTemp.Clear(activedBackColor);
                        }
                        else
                        {
                            GraphicsHelper.DrawBackground(gTemp, this);
                        }
                    }
                    else
                    {
                        gTemp.Clear(BackColor);
                    }
                }
                else
                {
                    if (TransParent)
                        GraphicsHelper.DrawBackground(gTemp, this);
                    else
                        gTemp.Clear(BackColor);

                    // Disabled or grayed changes only the text colour. The switch picture is drawn
                    // in its normal colours.
                    forClr = ThemesManager.Theme.DisabledTextClr;
                }
            }
            #endregion

            #region 框邊
            if (ucBaseControl.IsDesignMode)
            {
                #region 設計模式下為虛線邊框
                Pen penDes = new Pen(BorderColor);
                penDes.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
                gTemp.DrawRectangle(penDes, 0, 0, Width - 1, Height - 1);
                penDes.Dispose();
                #endregion
            }
            else if (Border)
            {
                #region 執行模式下為實線邊框
                #region 取得四個同心同方向線條
                Pen pen = new Pen(borderColor, 2);

                if (IsVacateArc)
                {
                    Point[] pointArr = Utils.CalulatePoints(this.PointToScreen(new Point(0, 0)), this.Size, 2);

                    for (int idx = 0; idx < pointArr.Length; idx++)
                    {
                        pointArr[idx] = this.PointToClient(pointArr[idx]);
                    }

                    //畫線
                    if (TopBorder) gTemp.DrawLine(pen, pointArr[0].X, pointArr[0].Y, pointArr[1].X, pointArr[1].Y);//上
                    if (LeftBorder) gTemp.DrawLine(pen, pointArr[0].X, pointArr[0].Y, pointArr[2].X, pointArr[2].Y);//左
                    if (RightBorder) gTemp.DrawLine(pen, pointArr[1].X, pointArr[1].Y, pointArr[3].X, pointArr[3].Y);//右
                    if (DownBorder) gTemp.DrawLine(pen, pointArr[2].X, pointArr[2].Y, pointArr[3].X, pointArr[3].Y);//下
                }
                else
                {
                    GraphicsHelper.DrawRectangle(gTemp, pen, ClientRectangle);
                }
                #endregion
                pen.Dispose();
                #endregion
            }
            #endregion

            #region 設定文字
            string s = Text;
 
            // The text is laid out in the whole client area, because TextRect and any icon layout
            // are ignored here.
            if (TextVisible && !string.IsNullOrEmpty(s))
            {
                bool isDispose = false;
                Font myFont = this.Font;//按鈕要顯示的字體
                SizeF size = e.Graphics.MeasureString(s, myFont);//s是要畫的文字，myFont 是文字的字型。
                if (AutoAdjustmentFont)
                {
                    #region 自動調整字體
                    while (size.Width > (textDestRect.Width * 0.95f))
                    {
                        if (myFont.Size < 10)
                        {
                            break;
                        }

                        Font tmpFont = myFont;
                        myFont = new Font(tmpFont.Name, tmpFont.Size - 1, tmpFont.Style);
                        if (isDispose)
                        {
                            tmpFont.Dispose();
                            tmpFont = null;
                        }
                        else
                        {
                            isDispose = true;
                        }
                        size = e.Graphics.MeasureString(s, myFont);
                    }
                    #endregion
                }
                float actualTextHeight = size.Height;
                float actualTextWidth = size.Width;
                // Same line estimate as the icon button, but with an 8-pixel margin: width 200 and
                // text 400 wide gives 400 then 208 then 16, so three lines.
                while (textDestRect.Width > 8 && actualTextWidth > (textDestRect.Width - 8))
                {
                    actualTextHeight += size.Height;
                    actualTextWidth -= textDestRect.Width - 8;
                }
                StringFormat df = new StringFormat();
                df.FormatFlags = StringFormatFlags.NoWrap;//指定該屬性表示為文字不斷行，其塑型定義於Drawing 的Enum類別



                float startPointX = 0;
                HorizontalAlignment alignText = GraphicsHelper.HorizonAlign(Alignment);
                //非靠左亦非靠右者，一律置中
                if (alignText == HorizontalAlignment.Center)
                {
                    df.Alignment = StringAlignment.Center;
                    startPointX = (textDestRect.Width - size.Width) / 2;
                }
                else if (alignText == HorizontalAlignment.Left)
                {
                    df.Alignment = StringAlignment.Near;
                    startPointX = 8;
                }
                else//剩餘靠右
                {
                    df.Alignment = StringAlignment.Far;
                    // Example: width 200 and text 120 wide. Right alignment gives 200-120-8 = 72,
                    // centre gives 40, and any start below 8 is raised to 8.
                    startPointX = textDestRect.Width - size.Width - 8;
                }
                if (startPointX < 8) startPointX = 8;
                df.LineAlignment = StringAlignment.Near;

                float startPointY = 0;
                VerticalAlignment alignTextY = GraphicsHelper.VerticalAlign(Alignment);
                if (alignTextY == VerticalAlignment.Middle)
                {
                    startPointY = (textDestRect.Height - actualTextHeight) / 2;
                }
                else if (alignTextY == VerticalAlignment.Top)
                {
                    startPointY = 2;
                }
                else
                {
                    startPointY = textDestRect.Height - actualTextHeight - 2;
                }


                SolidBrush drawBrush = new SolidBrush(forClr);
                // X is not offset by textDestRect.Left, because here the box is the client area
                // starting at 0. The width is limited to the box width minus 10.
                RectangleF destRect = new RectangleF(startPointX, startPointY, textDestRect.Width - 10 > size.Width ? size.Width : textDestRect.Width - 10, actualTextHeight);//設定畫的範圍大小
                gTemp.DrawString(s, myFont, drawBrush, destRect, df);//用前面設定的筆刷、字型、向量設置，繪畫出座標為,width，height的矩形。
                drawBrush.Dispose();
                df.Dispose();
                if (isDispose)
                    myFont.Dispose();
            }
            #endregion

            #region 繪畫切換開關圖片
            //切換開關圖片
            Point closeOpenImageStartPoint = new Point(Width - switch_Closebmp.Width - 20, (Height - switch_Closebmp.Height) / 2);
            if (switchLocation != Point.Empty)
            {
                closeOpenImageStartPoint = switchLocation;
            }
            // The open picture is shown when the state is true and the closed one when it is
            // false. Both use the colour-key draw.
            if (switchOptions)
            {
                GraphicsHelper.DrawImageWithDefaultColorKey(gTemp, switch_Openbmp, closeOpenImageStartPoint.X, closeOpenImageStartPoint.Y);
            }
            else
            {
                GraphicsHelper.DrawImageWithDefaultColorKey(gTemp, switch_Closebmp, closeOpenImageStartPoint.X, closeOpenImageStartPoint.Y);
            }
            #endregion

            // The buffer is copied to the screen the same way as in the icon button, with KeyColor
            // when IsVacateArc is set.
            if (IsVacateArc)
            {
                GraphicsHelper.DrawImageWithDefaultColorKey(e.Graphics, bmpTemp, ClientRectangle, ClientRectangle, KeyColor);
            }
            else
            {
                e.Graphics.DrawImage(bmpTemp, 0, 0);
            }

            gTemp.Dispose();
            bmpTemp.Dispose();
            normalZone.Dispose();
        }

        /// <summary>
        /// 不使用繪製背景事件
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
        }
        #endregion
    }
}
