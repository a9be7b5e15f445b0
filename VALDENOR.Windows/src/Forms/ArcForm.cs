/*
 * Draws a ring gauge for a pressure value straight onto the screen device context, driven by a
 * timer. SetData and SetLimitData turn the value and alarm limits into arc angles. Full-circle
 * mode starts at 90 degrees and spans 360; scale mode runs from 135 to 405. On each tick,
 * timer_Arc_Tick picks the quadrant and colour. Ontimer then draws the base arc, the alarm-band
 * arcs and the value arc into a copy of an 800-pixel bitmap through AGGManager, and copies the
 * result to the screen with black as the transparent colour. Only the quadrants swept since the
 * last tick are copied, unless NeedDrawAll, isToDraw or over-range forces a full copy.
 */
using System;

using System.ComponentModel;
using System.Drawing;

using VALDENOR.Windows.Helper;
using VALDENOR.Windows.Controls;
using VALDENOR.Core;
using VALDENOR.Resources;

using System.Windows.Forms;
using System.Drawing.Imaging;

using SelreFen.IO.Log;
using SelreFen.OS;

namespace VALDENOR.Windows.Forms
{
    public partial class ArcForm : ucForm
    {
        /// <summary>
        /// Guards only the first creation of the single instance inside Entity.
        /// </summary>
        private static object lockbobj = new object();
        /// <summary>
        /// Private, so the form can only be reached through Entity. Both base circles start as full
        /// 0–360 rings in the background colour; SetLimitData later narrows them to the alarm band.
        /// </summary>
        private ArcForm()
        {        
            InitializeComponent();
            // Replaces the designer's 300 ms. At 250 ms a tick, the over-range blink, which holds
            // each colour for two ticks, switches every 500 ms.
            timer_Arc.Interval = 250;
            bottomCircle = new CircleDescribe(new Point(SizeofWin / 2, SizeofWin / 2), radius, lineWidth, backColor, 0, 360);
            bottomCircleScale = new CircleDescribe(new Point(SizeofWin / 2, SizeofWin / 2), radius, lineWidth, backColor, 0, 360);
            BitmapData bmpData = BackGround.LockBits(new Rectangle(0, 0, BackGround.Width, BackGround.Height), ImageLockMode.ReadWrite, PixelFormat.Format32bppPArgb);
            IntPtr ptr = bmpData.Scan0;
            BackGround.UnlockBits(bmpData);


       
        }        
        /// <summary>
        /// Must agree with the 800-pixel BackGround bitmap and with the centre (400, 400)
        /// hard-coded in the tick and in Ontimer, because the base circles are drawn with SizeofWin
        /// as the buffer width and height.
        /// </summary>
        private int SizeofWin = 800;

        //圖形內外圓之間的寬
        private int lineWidth = 8;

        //圖形的半徑
        private int radius = 396;
        /// <summary>
        /// Written by SetData. With both angles at 90 at start, the first ticks draw an empty value
        /// arc.
        /// </summary>
        private float start_Angel = 90;
        private float end_Angel = 90;
        /// <summary>
        /// Full-circle alarm limit angles; these defaults hold until SetLimitData is called.
        /// </summary>
        private float alarm_low_Angel = 45;
        private float alarm_high_Angel = 270;
        /// <summary>
        /// 0 means the value is at or below the low limit, 1 between the limits, 2 above the high
        /// limit, 3 over range. preDrawState keeps the previous tick's state so that a change can
        /// force a full copy.
        /// </summary>
        private int drawRegionState = 0;
        private int preDrawState = 0;
        #region circleDescribe

        //圖形描述類
        private CircleDescribe cir;

        //圖形背景描述類
        private CircleDescribe bottomCircle;
        #endregion
        /// <summary>
        /// isAlarmOpen mirrors the last isEnble given to SetLimitData. AlarmRangeDraw is true only
        /// when the two limits map to different angles.
        /// </summary>
        private bool isAlarmOpen = false;
        private bool AlarmRangeDraw = false;

        /// <summary>
        /// Only ever copied, never drawn into, so every frame in Ontimer starts from a fresh blank
        /// bitmap rather than the previous frame.
        /// </summary>
        private Bitmap BackGround = new Bitmap(800, 800);

        /// <summary>
        /// Theme colours are read once, when the single instance is created.
        /// </summary>
        private Color backColor = ThemesManager.Theme.ArcFormCircleBackClr;
        private Color NormalColor = ThemesManager.Theme.ArcFormCircleNormalClr;
        private Color AlarmColor = ThemesManager.Theme.AlarmTextClr;
        private Color preColor = ThemesManager.Theme.ArcFormCircleBackClr;

        /// <summary>
        /// Regions 1–4 come from end_Angel in the tick. Keeping the previous region tells Ontimer
        /// which quadrants a partial copy must cover.
        /// </summary>
        private int PreviousRegion = 1;
        private int CurrentRegion = 1;
        /// <summary>
        /// Counts consecutive over-range ticks and drops back to 0 on the first tick that is not
        /// over range.
        /// </summary>
        private int redCount = 0;
        private bool isOverRange = false;

        //強制整個bitmap重新刷新
        public bool NeedDrawAll = false;



        /// <summary>
        /// Scale-mode counterparts of the alarm angles, placed on the 135–405 sweep.
        /// </summary>
        private float alarm_low_AngelScale = 135;
        private float alarm_high_AngelScale = 45;

        private CircleDescribe bottomCircleScale;
        #region component

        //計時器
        private System.Windows.Forms.Timer timer_Arc;
        private System.ComponentModel.IContainer components = null;
        #endregion

        #region instance
		/// <summary>
		/// Double-checked lock: the form is created on first read, on whichever thread reads Entity
		/// first, and the same instance is returned afterwards.
		/// </summary>
		public static ArcForm Entity
		{
			get
			{
				if (_entity == null)
				{
					lock (lockbobj)
					{
						if (_entity == null)
						{
							_entity = new ArcForm();
						}
					}
				}
				return _entity;
			}
		}
		private static ArcForm _entity = null;
        #endregion


        #region Tick

        /// <summary>
        /// Runs every timer tick, and also synchronously from DrawAllBmp with a null sender.
        /// </summary>
        private void timer_Arc_Tick(object sender, EventArgs e)
        {
            float angel = end_Angel;
            // Examples: an end angle of 135 gives region 1, 180 gives region 2, 300 gives region
            // 3, and the over-range 450 gives region 4.
            if (angel < 180) CurrentRegion = 1;
            else if (angel >= 180 && angel <= 270) CurrentRegion = 2;
            else if (angel > 270 && angel <= 360) CurrentRegion = 3;
            else CurrentRegion = 4;
            if (isOverRange) redCount += 1;
            else redCount = 0;
            Color ncolor = NormalColor;
            // Blink trace: redCount 1 gives (0)%2, the background colour; 2 and 3 give 1, the
            // alarm colour; 4 and 5 give 2%2=0, the background again.
            if (isOverRange) ncolor = (redCount / 2) % 2 == 0 ? backColor : AlarmColor;
            // Only needed when not over range, because Ontimer already does a full copy on every
            // over-range tick.
            if (preColor != ncolor && !isOverRange)
            {
                NeedDrawAll = true;
            }
            preColor = ncolor; 

            // Rebuilt on every tick. In alarm mode, Ontimer then overwrites its colour and start
            // angle before drawing it.
            cir = new CircleDescribe(new Point(400, 400), radius, lineWidth, ncolor, start_Angel, angel);
            Ontimer();
        }

        private void Ontimer()
        {
            /*
             *獲得顯示器的DC
             */
            IntPtr ptScreen = Native.GetDC(IntPtr.Zero);
            // Drawing on a copy keeps BackGround blank, so arcs from earlier ticks never build up.
            Bitmap local_bitmap = new Bitmap(BackGround);
            // AGGManager writes through local_ptr into this locked 32-bit premultiplied ARGB
            // buffer.
            BitmapData local_bmpData = local_bitmap.LockBits(new Rectangle(0, 0, local_bitmap.Width, local_bitmap.Height), ImageLockMode.ReadWrite, PixelFormat.Format32bppPArgb);
            IntPtr local_ptr = local_bmpData.Scan0;
            if (IsScaleMode)
            {
                if (!isOverRange)
                {

                    if (isAlarmOpen)
                    {
                        // In scale mode highCircle covers 135 up to the low limit, and lowCircle
                        // covers the high limit up to 45, which is 405 wrapped past 360. Both are
                        // drawn in the background colour unless recoloured below.
                        CircleDescribe highCircle = new CircleDescribe(new Point(400, 400), radius, lineWidth, backColor, 135, alarm_low_AngelScale);
                        CircleDescribe lowCircle = new CircleDescribe(new Point(400, 400), radius, lineWidth, backColor, alarm_high_AngelScale, 45);
                        if (alarm_high_AngelScale > 360) lowCircle.Angle_start = alarm_high_AngelScale - 360;
                        // Three cases, by where end_Angel lies: above the low limit and also above
                        // the high limit, between the limits, or at or below the low limit.
                        if (end_Angel > alarm_low_AngelScale)
                        {
                            // The colour field takes packed integers with blue in the high byte,
                            // B<<16|G<<8|R, unlike Color.ToArgb.
                            highCircle.color = (NormalColor.B << 16 | NormalColor.G << 8 | NormalColor.R);

                            if (end_Angel > alarm_high_AngelScale)
                            {
                                lowCircle.Angle_start = alarm_high_AngelScale;
                                bottomCircleScale.color = 0x6CAA08;

                                cir.color = 0xFF;
                                cir.Angle_start = alarm_high_AngelScale;
                                drawRegionState = 2;
                            }
                            else
                            {
                                cir.Angle_start = alarm_low_AngelScale;
                                bottomCircleScale.color = 0x3E6204;
                                cir.color = 0x6CAA08;
                                drawRegionState = 1;
                            }
                        }
                        else
                        {
                            bottomCircleScale.color = 0x3E6204;
                            cir.color = 0xFF;
                            cir.Angle_start = 135;
                            // At or below the low limit, the value arc runs from 135 to the value,
                            // and the band arc covers the rest, from the value up to the low
                            // limit.
                            highCircle.Angle_start = end_Angel;
                            drawRegionState = 0;
                        }

                        // Draw order matters: base band first, then the alarm-range arcs, then the
                        // value arc last so it lies on top.
                        AGGManager.DrawArcLine(local_ptr, SizeofWin, SizeofWin, bottomCircleScale);
                        if (AlarmRangeDraw)
                        {

                            AGGManager.DrawArcLine(local_ptr, local_bitmap.Width, local_bitmap.Height, highCircle);
                            AGGManager.DrawArcLine(local_ptr, local_bitmap.Width, local_bitmap.Height, lowCircle);
                        }
                        AGGManager.DrawArcLine(local_ptr, local_bitmap.Width, local_bitmap.Height, cir);
                    }
                    else
                    {

                        // With alarms off, the base ring is drawn in the background colour, packed
                        // in the same blue-first order.
                        bottomCircleScale.color = (backColor.B << 16 | backColor.G << 8 | backColor.R);
                        AGGManager.DrawArcLine(local_ptr, SizeofWin, SizeofWin, bottomCircleScale);
                        AGGManager.DrawArcLine(local_ptr, local_bitmap.Width, local_bitmap.Height, cir);
                    }
                }
                else
                {
                    // Over range: only the base and the full-sweep value arc are drawn. The value
                    // arc's blinking colour comes from the tick, and state 3 makes the next state
                    // change force a full copy.
                    AGGManager.DrawArcLine(local_ptr, SizeofWin, SizeofWin, bottomCircleScale);
                    AGGManager.DrawArcLine(local_ptr, local_bitmap.Width, local_bitmap.Height, cir);
                    drawRegionState = 3;
                }
            }
            else 
            {
                if (!isOverRange)
                {

                    if (isAlarmOpen)
                    {
                         // Mirrors the scale branch with 90 as the zero angle: lowCircle runs 90
                         // to the low limit and highCircle runs from the high limit back to 90.
                         CircleDescribe lowCircle = new CircleDescribe(new Point(400, 400), radius, lineWidth, backColor, 90, alarm_low_Angel);//多餘的圓由底圖的顏色填補
                         CircleDescribe highCircle = new CircleDescribe(new Point(400, 400), radius, lineWidth, backColor, alarm_high_Angel, 90);//多餘的圓由底圖的顏色填補
                        if (alarm_high_Angel > 360) highCircle.Angle_start = alarm_high_Angel - 360;
                        // Example with limits at 162 and 378: end 200 gives a value arc from 162
                        // to 200 (state 1); end 400 gives one from 378 to 400 (state 2); end 150
                        // gives 90 to 150, with lowCircle covering 150 to 162 (state 0).
                        if (end_Angel > alarm_low_Angel)
                        {
                            lowCircle.color = (NormalColor.B << 16 | NormalColor.G << 8 | NormalColor.R);

                            if (end_Angel > alarm_high_Angel)
                            {
                                highCircle.Angle_start = alarm_high_Angel;
                                bottomCircle.color = 0x6CAA08;

                                cir.color = 0xFF;
                                cir.Angle_start = alarm_high_Angel;
                                drawRegionState = 2;
                            }
                            else
                            {
                                cir.Angle_start = alarm_low_Angel;
                                bottomCircle.color = 0x3E6204;
                                cir.color = 0x6CAA08;
                                drawRegionState = 1;

                            }
                        }
                        else
                        {
                            bottomCircle.color = 0x3E6204;
                            cir.color = 0xFF;
                            cir.Angle_start = 90;
                            lowCircle.Angle_start = end_Angel;
                            drawRegionState = 0;

                        }

                        AGGManager.DrawArcLine(local_ptr, SizeofWin, SizeofWin, bottomCircle);
                        if (AlarmRangeDraw)
                        {

                            AGGManager.DrawArcLine(local_ptr, local_bitmap.Width, local_bitmap.Height, lowCircle);
                            AGGManager.DrawArcLine(local_ptr, local_bitmap.Width, local_bitmap.Height, highCircle);
                        }
                        AGGManager.DrawArcLine(local_ptr, local_bitmap.Width, local_bitmap.Height, cir);
                    }
                    else
                    {

                        bottomCircle.color = (backColor.B << 16 | backColor.G << 8 | backColor.R);
                        AGGManager.DrawArcLine(local_ptr, SizeofWin, SizeofWin, bottomCircle);
                        AGGManager.DrawArcLine(local_ptr, local_bitmap.Width, local_bitmap.Height, cir);
                    }

                }
                else 
                {
                    AGGManager.DrawArcLine(local_ptr, SizeofWin, SizeofWin, bottomCircle);
                    AGGManager.DrawArcLine(local_ptr, local_bitmap.Width, local_bitmap.Height, cir);
                    drawRegionState = 3;
                }
            }
            // A state change recolours arcs outside the quadrants a partial copy would cover, so
            // the whole bitmap has to reach the screen.
            if (drawRegionState != preDrawState)
            {
                NeedDrawAll = true;
            }
            preDrawState = drawRegionState;
            // Unlocked before Graphics.FromImage so that GDI+ can use the bitmap that AGGManager
            // filled.
            local_bitmap.UnlockBits(local_bmpData);


            using (Graphics g = Graphics.FromImage(local_bitmap))
            {
                IntPtr hdc = g.GetHdc();
                // Both flags are cleared once used. While over range, this branch runs on every
                // tick so the blink covers the whole ring.
                if (isToDraw || isOverRange || NeedDrawAll)
                {
                    isToDraw = NeedDrawAll = false;
                    // Copies to screen coordinates 0,0 on the desktop DC, not relative to the
                    // window. Black pixels are skipped as transparent.
                    AGGManager.TransparentImage(ptScreen, 0, 0, local_bitmap.Width, local_bitmap.Height, hdc, 0, 0, local_bitmap.Width, local_bitmap.Height, (uint)Color.FromArgb(0, 0, 0).ToArgb());
                }
                else
                {
                    int start, end;
                    // Copies every quadrant between the previous and current region. For example,
                    // previous 1 and current 3 copies A, B and C; if the two are equal, only one
                    // quadrant is copied.
                    start = CurrentRegion > PreviousRegion ? PreviousRegion : CurrentRegion;
                    end = CurrentRegion < PreviousRegion ? PreviousRegion : CurrentRegion;
                    while (start <= end)
                    {
                        switch (start)
                        {
                            case 1:
                                DrawRegionA(ptScreen, hdc, local_bitmap);
                                break;
                            case 2:
                                DrawRegionB(ptScreen, hdc, local_bitmap);

                                break;
                            case 3:
                                DrawRegionC(ptScreen, hdc, local_bitmap);

                                break;
                            case 4:
                                DrawRegionD(ptScreen, hdc, local_bitmap);

                                break;
                        }
                        start++;
                    }
                }
                // Updated after full copies too, so the next partial copy starts from this tick's
                // region.
                PreviousRegion = CurrentRegion;
                g.ReleaseHdc(hdc);
            }
            // The screen DC is released and the bitmap disposed on every call, so nothing carries
            // over between ticks.
            Native.ReleaseDC(IntPtr.Zero, ptScreen);
            local_bitmap.Dispose();
        }

        /// <summary>
        /// 繪制左下角數值區
        /// </summary>
        /// <param name="srcHdc"></param>
        /// <param name="destHdc"></param>
        /// <param name="bitmap"></param>
        private void DrawRegionA(IntPtr srcHdc, IntPtr destHdc, Bitmap bitmap)
        {
            // Source and destination rectangles match; for the 800-pixel bitmap this is x 0, y
            // 390, width 410, height 410, overlapping the centre lines by 10 pixels so an arc
            // crossing them is not cut.
            AGGManager.TransparentImage(srcHdc, 0, bitmap.Height / 2 - 10, bitmap.Width / 2 + 10, bitmap.Height / 2 + 10, destHdc, 0, bitmap.Height / 2 - 10, bitmap.Width / 2 + 10, bitmap.Height / 2 + 10, (uint)Color.FromArgb(0, 0, 0).ToArgb());
        }

        /// <summary>
        /// 繪制左上角數值區
        /// </summary>
        /// <param name="srcHdc"></param>
        /// <param name="destHdc"></param>
        /// <param name="bitmap"></param>
        private void DrawRegionB(IntPtr srcHdc, IntPtr destHdc, Bitmap bitmap)
        {
            // For 800 pixels this is x 0, y 0, width 410, height 410.
            AGGManager.TransparentImage(srcHdc, 0, 0, bitmap.Width / 2 + 10, bitmap.Height / 2 + 10, destHdc, 0, 0, bitmap.Width / 2 + 10, bitmap.Height / 2 + 10, (uint)Color.FromArgb(0, 0, 0).ToArgb());
        }

        /// <summary>
        /// 繪制右上角數值區
        /// </summary>
        /// <param name="srcHdc"></param>
        /// <param name="destHdc"></param>
        /// <param name="bitmap"></param>
        private void DrawRegionC(IntPtr srcHdc, IntPtr destHdc, Bitmap bitmap)
        {

            // For 800 pixels this is x 390, y 0, width 410, height 410.
            AGGManager.TransparentImage(srcHdc, bitmap.Width / 2 - 10, 0, bitmap.Width / 2 + 10, bitmap.Height / 2 + 10, destHdc, bitmap.Width / 2 - 10, 0, bitmap.Width / 2 + 10, bitmap.Height / 2 + 10, (uint)Color.FromArgb(0, 0, 0).ToArgb());
        }

        /// <summary>
        /// 繪制右下角數值區
        /// </summary>
        /// <param name="srcHdc"></param>
        /// <param name="destHdc"></param>
        /// <param name="bitmap"></param>
        private void DrawRegionD(IntPtr srcHdc, IntPtr destHdc, Bitmap bitmap)
        {

            // For 800 pixels this is x 400, y 400, width 400, height 400, with no overlap on this
            // quadrant.
            AGGManager.TransparentImage(srcHdc, bitmap.Width / 2, bitmap.Height / 2, bitmap.Width/ 2, bitmap.Height / 2, destHdc, bitmap.Width / 2, bitmap.Height / 2, bitmap.Width/ 2, bitmap.Height / 2, (uint)Color.FromArgb(0, 0, 0).ToArgb());
        }    

        /// <summary>
        /// 繪图
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPaint(PaintEventArgs e)
        {
            // Black is the same colour the TransparentImage calls treat as transparent.
            e.Graphics.Clear(Color.Black);

        }

		/// <summary>
		/// Left empty so the base class does not paint the background before OnPaint.
		/// </summary>
		protected override void OnPaintBackground(PaintEventArgs e)
		{
		}
        #endregion

        /// <summary>
        /// Does nothing while the timer is stopped. Otherwise it pauses the timer so a tick cannot
        /// run alongside, sets isToDraw so this frame is copied in full, runs one tick, and
        /// restarts the timer.
        /// </summary>
        public void DrawAllBmp()
        {
            if (timer_Arc.Enabled)
            {
                timer_Arc.Enabled = false;
                isToDraw = true;
                timer_Arc_Tick(null, new EventArgs());
                timer_Arc.Enabled = true;
            }
        } 
        /// <summary>
        /// 清空圖型
        /// </summary>
        /// <param name="color"></param>
        public void ClearArc(Color color)
        {
            // Works independently of the gauge state: it draws one full 0–360 ring in the given
            // colour into a blank bitmap and copies the whole bitmap to the screen at 0,0.
            IntPtr ptScreen = Native.GetDC(IntPtr.Zero);            
            Bitmap local_bitmap = new Bitmap(800, 800);
            CircleDescribe bottomCircle = new CircleDescribe(new Point(SizeofWin / 2, SizeofWin / 2), radius, lineWidth, color, 0, 360);
            BitmapData local_bmpData = local_bitmap.LockBits(new Rectangle(0, 0, local_bitmap.Width, local_bitmap.Height), ImageLockMode.ReadWrite, PixelFormat.Format32bppPArgb);
            IntPtr local_ptr = local_bmpData.Scan0;
            AGGManager.DrawArcLine(local_ptr, SizeofWin, SizeofWin, bottomCircle);
            local_bitmap.UnlockBits(local_bmpData);

            using (Graphics g = Graphics.FromImage(local_bitmap))
            {
                IntPtr hdc = g.GetHdc();
                AGGManager.TransparentImage(ptScreen, 0, 0, local_bitmap.Width, local_bitmap.Height, hdc, 0, 0, local_bitmap.Width, local_bitmap.Height, (uint)Color.FromArgb(0, 0, 0).ToArgb());
                g.ReleaseHdc(hdc);
            }
            Native.ReleaseDC(IntPtr.Zero, ptScreen);
            local_bitmap.Dispose();

        }

        /// <summary>
        /// 開啟計時器
        /// </summary>
        /// <param name="enable"></param>
        public void SetArcTimer(bool enable)
        {
            // Stopping the timer freezes whatever was last drawn on the screen; it does not clear
            // it.
            timer_Arc.Enabled = enable;
        }

        /// <summary>
        /// Only updates angles and the over-range flag; the next tick draws the result.
        /// </summary>
        public void SetData(double currentPressure, double rangeLower, double rangeUpper, bool overRange)
        {
            // If any argument is NaN, every field keeps its previous value, including isOverRange.
            if (!double.IsNaN(currentPressure) && !double.IsNaN(rangeLower) && !double.IsNaN(rangeUpper))
            {
                isOverRange = overRange;
                if (overRange)
                {
                    // The full-circle sweep is 0 to 450, and the scale sweep is 135 to 405, the
                    // whole 270-degree scale.
                    end_Angel = 450;
                    start_Angel = 0;
                    if (isScaleMode)
                    {
                        end_Angel = 405;
                        start_Angel = 135;
                    }
                }
                else
                {
                    // Values are clamped to the range, so per stays within 0–1 when rangeUpper >
                    // rangeLower.
                    if (currentPressure < rangeLower) currentPressure = rangeLower;
                    if (currentPressure > rangeUpper) currentPressure = rangeUpper;
                    // Example: range 0–100 with value 25 gives per 0.25, so end_Angel is 180 in
                    // full-circle mode and 202.5 in scale mode.
                    double per = (currentPressure - rangeLower) / (rangeUpper - rangeLower);
                    if (isScaleMode)
                    {
                        start_Angel = 135;
                        end_Angel = (float)(270 * per + 135);
                    }
                    else
                    {
                        end_Angel = (float)(360 * per + 90);
                        start_Angel = 90;
                    }

                }
            }
        }

        /// <summary>
        /// isToDraw is set only by DrawAllBmp and cleared by the next full copy.
        /// </summary>
        private bool isToDraw = false;
        private bool isScaleMode=false;
        /// <summary>
        /// Changing the mode clears the screen ring to the background colour, because both modes
        /// draw into the same screen area.
        /// </summary>
        public bool IsScaleMode
        {
            get { return isScaleMode; }
            set {
                try
                {
                    if (value != IsScaleMode)
                    {
                        isScaleMode = value;
                        ClearArc(backColor);
                    }
                }
                catch (Exception ex)
                {
                    // Only the exception message is logged; the mode flag stays at its new value
                    // if ClearArc throws.
                    LogHelper.WriteDebug(typeof(int), ex.Message);
                }
            }
        }
        /// <summary>
        /// Stores the alarm limits as angles for both modes and narrows the base circles to the
        /// band between them.
        /// </summary>
        public void SetLimitData(double alarmLow, double alarmHigh, double rangeLower, double rangeUpper, bool isEnble)
        {

            // Returns with no change only when both limits are NaN. A single NaN limit falls back
            // to the matching range end.
            if (double.IsNaN(alarmLow) && double.IsNaN(alarmHigh)) return;
            if (isEnble)
            {
                if (double.IsNaN(alarmLow)) alarmLow = rangeLower;
                if (alarmLow < rangeLower) alarmLow = rangeLower;
                if (alarmLow > rangeUpper) alarmLow = rangeUpper;
                // Example: range 0–100 with limits 20 and 80 gives angles 162 and 378, or 189 and
                // 351 in scale mode.
                double lowPer = (alarmLow - rangeLower) / (rangeUpper - rangeLower);
                alarm_low_Angel = (float)(360 * lowPer + 90);
                alarm_low_AngelScale = (float)(270 * lowPer + 135);

                if (double.IsNaN(alarmHigh)) alarmHigh = rangeUpper;
                if (alarmHigh < rangeLower) alarmHigh = rangeLower;
                if (alarmHigh > rangeUpper) alarmHigh = rangeUpper;
                double highPer = (alarmHigh - rangeLower) / (rangeUpper - rangeLower);
                alarm_high_Angel = (float)(360 * highPer + 90);
                alarm_high_AngelScale = (float)(270 * highPer + 135);
                // Equal angles leave no band to draw, so the base circles go back to full rings.
                if (alarm_low_Angel != alarm_high_Angel)
                {
                    bottomCircle.Angle_start = alarm_low_Angel;
                    bottomCircle.Angle_end = alarm_high_Angel;

                    bottomCircleScale.Angle_start = alarm_low_AngelScale;
                    bottomCircleScale.Angle_end = alarm_high_AngelScale;
                    AlarmRangeDraw = true;
                }
                else
                {
                    bottomCircle.Angle_start = 90;
                    bottomCircle.Angle_end = 360 + 90;

                    bottomCircleScale.Angle_start = 135;
                    bottomCircleScale.Angle_end = 270 + 135;
                    AlarmRangeDraw = false;
                }
            }
            else
            {
                // With alarms disabled the rings are full again. AlarmRangeDraw is left alone,
                // since it is only read while isAlarmOpen is true.
                bottomCircle.Angle_start = 90;
                bottomCircle.Angle_end = 360 + 90;

                bottomCircleScale.Angle_start = 135;
                bottomCircleScale.Angle_end = 270 + 135;
            }
            isAlarmOpen = isEnble;
            // The next tick copies the whole bitmap, because the band arcs can change in every
            // quadrant.
            NeedDrawAll = true;
        }

    }
}
