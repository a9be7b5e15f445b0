/*
 * Draws a dial gauge in two stages. InitialGauge fixes the scale ends in _lower and _upper and
 * precomputes the label boxes in _scales. OnPaint draws ticks, labels and the pointer from that
 * state and the channel's current value. The static settings are shared by all instances, so an
 * editor changes them and then calls InitialGauge on Entity to rebuild. An online-state change
 * also rebuilds, while value events only repaint and, in scale mode, forward the same scale ends
 * to the ring.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using SelreFen.Application.Core;
using SelreFen.Conversion;
using SelreFen.OS;
using VALDENOR.Module.Base;
using VALDENOR.Module.Channels;
using VALDENOR.Module.Common;
using VALDENOR.Module.Pressure;
using VALDENOR.Resources;
using VALDENOR.UI.Base.SettingForms;
using VALDENOR.Windows.Controls;
using VALDENOR.Windows.Forms;

namespace VALDENOR.UI.Base
{
    /// <summary>
    /// The dial gauge screen (scale mode): the pressure reading as a pointer over a 270 degree scale
    /// with BigStepNum labelled divisions of SmallStepNum ticks each. The scale spans the pressure
    /// channel's range, or customRange while IsCustom; without NeedDrawNegtive it starts at 0 when
    /// the range reaches below zero. The settings are shared (CustomGaugeForm edits them) and the
    /// screen built last is Entity. A tap opens the scale mode's pressure menu.
    /// </summary>
    public class MainScreenCustom : ucUserControl
    {
        /// <summary>
        /// These are read on every rebuild and paint. Step counts below 1 are treated as 1 there,
        /// which avoids dividing by zero.
        /// </summary>
        public static int SmallStepNum = 10;
        public static int BigStepNum = 5;
        public static bool IsCustom = false;
        public static bool NeedDrawNegtive = false;
        /// <summary>
        /// This is set once, when the class is first used, from the channel's range at that moment
        /// or the 0 to 100 kPa default.
        /// </summary>
        public static TPressureRange customRange = DefaultRange();

        public static MainScreenCustom Entity { get; private set; }

        /// <summary>
        /// Angles follow screen coordinates, with 0 to the right and y growing downward. The scale
        /// therefore starts at lower left (135°), runs clockwise over the top, and ends at lower
        /// right (405°), leaving the gap at the bottom.
        /// </summary>
        private const float StartAngle = 135f;
        private const float SweepAngle = 270f;
        private static readonly Point Center = new Point(400, 400);
        private const int ScaleRadius = 330;

        private readonly List<PointerScale> _scales = new List<PointerScale>();
        private double _lower;
        private double _upper;
        private bool _isOnline;

        /// <summary>
        /// The channel's range, or 0 to 100 kPa gauge while the module has given none.
        /// </summary>
        private static TPressureRange DefaultRange()
        {
            TPressureRange range = ((PressureChannel)IPM.Entity).PRange;
            return range != null ? new TPressureRange(range)
                : new TPressureRange("", 6, 0, 100, double.MinValue, double.MaxValue, PressureUnit.kPa, PressureType.Gauge);
        }

        public MainScreenCustom()
        {
            Entity = this;
            SuspendLayout();
            Size = new Size(800, 800);
            BackgroundImage = ImagesManager.MainScreen.BackGround_Circle;
            IsVacateArc = true;
            KeyColor = Color.Black;
            ResumeLayout(false);
            Tapped += new EventHandler(MainScreenCustom_Tapped);
            IPM.Entity.OnProcessValueChanged += new OnProcessValueChangedEventHandler(channel_OnProcessValueChanged);
            IPM.Entity.OnIPMOnlineStateChanged += new OnIPMOnlineStateChangedEventHandler(IPM_OnIPMOnlineStateChanged);
            InitialGauge(IPM.Entity.IsOnline);
        }

        private void IPM_OnIPMOnlineStateChanged(bool online)
        {
            if (IsDisposed) return;
            UIHelper.UIThread(this, delegate { InitialGauge(online); });
        }

        /// <summary>
        /// Rebuilds the scale from the shared settings; offline, no pointer is drawn.
        /// </summary>
        public void InitialGauge(bool isOnline)
        {
            _isOnline = isOnline;
            TRange range = ((PressureChannel)IPM.Entity).PRange;
            // The channel's range is used unless custom mode is on; a channel without a range also
            // falls back to customRange.
            if (IsCustom || range == null)
                range = customRange;
            _lower = range.LRV;
            _upper = range.URV;
            // For example, −100 to 600 becomes 0 to 600. A range lying wholly below zero, such as
            // −100 to −10, is kept, because the upper end is not above zero.
            if (!NeedDrawNegtive && _lower < 0 && _upper > 0)
                _lower = 0;
            int big = BigStepNum < 1 ? 1 : BigStepNum;

            _scales.Clear();
            for (int i = 0; i <= big; i++)
            {
                // With 0 to 600 and 5 steps, the labels read 0, 120, 240, 360, 480 and 600 at
                // 135°, 189°, 243°, 297°, 351° and 405°. Each is a 120 × 40 box centred 270 pixels
                // from the centre.
                double value = _lower + (_upper - _lower) * i / big;
                PointF p = PointAt(StartAngle + SweepAngle * i / big, ScaleRadius - 60);
                _scales.Add(new PointerScale(TextConverter.Format(value, range.Decimals, false),
                    (int)p.X - 60, (int)p.Y - 20, 120, 40));
            }
            // The new scale only appears on the next paint.
            Invalidate();
        }

        private static PointF PointAt(double angle, double radius)
        {
            double rad = angle * Math.PI / 180;
            return new PointF((float)(Center.X + radius * Math.Cos(rad)), (float)(Center.Y + radius * Math.Sin(rad)));
        }

        /// <summary>
        /// The angle of value on the scale, held to its ends.
        /// </summary>
        private float AngleOf(double value)
        {
            // An empty span would divide by zero, so the pointer rests at the start of the scale.
            if (_upper == _lower) return StartAngle;
            double per = (value - _lower) / (_upper - _lower);
            // Values outside the scale are pinned to its ends. For example, 750 on 0 to 600 gives
            // 1.25, which is held to 1, so the pointer sits at 405°.
            per = per < 0 ? 0 : (per > 1 ? 1 : per);
            return (float)(StartAngle + SweepAngle * per);
        }

        private void channel_OnProcessValueChanged(IChannel sender)
        {
            if (IsDisposed) return;
            UIHelper.UIThread(this, delegate
            {
                PressureChannel channel = (PressureChannel)IPM.Entity;
                // In scale mode the ring gets this dial's adjusted ends, not the channel's LRV and
                // URV, so both show the same scale.
                if (ArcForm.Entity.IsScaleMode)
                    ArcForm.Entity.SetData(channel.PV.Value, _lower, _upper, channel.IsOverRange);
                // A repaint is requested on every value, because the pointer and value text are
                // drawn in OnPaint.
                Invalidate();
            });
        }

        private void MainScreenCustom_Tapped(object sender, EventArgs e)
        {
            new PressureMenuFormC().Show();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics g = e.Graphics;
            // There are big × small tick intervals. With the defaults, 5 × 10 = 50 intervals give
            // 51 ticks. Every tenth tick is major: 30 pixels long and thick. The others are 15
            // pixels long and thin, all ending at radius 330.
            int big = BigStepNum < 1 ? 1 : BigStepNum;
            int small = SmallStepNum < 1 ? 1 : SmallStepNum;
            using (Pen pen = new Pen(ForeColor, 3))
            using (Pen thin = new Pen(ForeColor, 1))
            {
                for (int i = 0; i <= big * small; i++)
                {
                    float angle = StartAngle + SweepAngle * i / (big * small);
                    bool major = i % small == 0;
                    g.DrawLine(major ? pen : thin, PointAt(angle, ScaleRadius - (major ? 30 : 15)), PointAt(angle, ScaleRadius));
                }
            }
            using (Font font = new Font("Arial", 16F, FontStyle.Bold))
            using (Brush brush = new SolidBrush(ForeColor))
            using (StringFormat format = new StringFormat())
            {
                format.Alignment = StringAlignment.Center;
                format.LineAlignment = StringAlignment.Center;
                foreach (PointerScale scale in _scales)
                    g.DrawString(scale.ScaleStr, font, brush, new Rectangle(scale.X, scale.Y, scale.Width, scale.Height), format);

                PressureChannel channel = (PressureChannel)IPM.Entity;
                // The pointer and reading appear only while online and once the channel has a
                // value. The pointer runs from the centre to radius 290.
                if (_isOnline && channel.PV != null)
                {
                    using (Pen pointer = new Pen(ThemesManager.Theme.Main3PointerClr, 6))
                        g.DrawLine(pointer, Center, PointAt(AngleOf(channel.PV.Value), ScaleRadius - 40));
                    using (Font valueFont = new Font("Arial", 36F, FontStyle.Bold))
                        g.DrawString(channel.PV.ValueText + " " + channel.UnitName, valueFont, brush,
                            new Rectangle(150, 520, 500, 80), format);
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                IPM.Entity.OnProcessValueChanged -= new OnProcessValueChangedEventHandler(channel_OnProcessValueChanged);
                IPM.Entity.OnIPMOnlineStateChanged -= new OnIPMOnlineStateChangedEventHandler(IPM_OnIPMOnlineStateChanged);
                // Entity is cleared only if it still points here, so disposing an older screen
                // does not drop a newer one.
                if (Entity == this) Entity = null;
            }
            base.Dispose(disposing);
        }
    }
}
