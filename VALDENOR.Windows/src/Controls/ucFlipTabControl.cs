using System;
using System.Drawing;
using System.Windows.Forms;
using VALDENOR.Resources;

namespace VALDENOR.Windows.Controls
{
    public delegate void OnFlipTabControlSelectIndexChangedHandler(int index);

    /// <summary>
    /// Holds ucFlipTabPage pages, one shown at a time, flipped by a horizontal pan or flick on the
    /// page (see ucFlipTabPage). The pages register themselves in TabPages when added to Controls.
    /// With FooterEnable a footer below the pages shows one dot per page; CycleEnable lets the last
    /// page flip on to the first and back.
    /// </summary>
    public class ucFlipTabControl : ucUserControl
    {
        const int FOOTER_HEIGHT = 30;
        const int DOT_SIZE = 10;

        private int _SelectedIndex = 0;

        public ucFlipTabControl()
        {
            TabPages = new ucFlipTabPageCollection(this);
            FooterEnable = true;
            TransitionAreaWidth = 80;
            BackColor = ThemesManager.Theme.FullScreenBackColor;
            // The window is made at once, as on CE, so the pages (whose windows exist from their
            // construction) are put in it when added; Mono would later move in only the shown one.
            CreateHandle();
        }

        public event OnFlipTabControlSelectIndexChangedHandler OnFlipTabControlSelectIndexChanged;

        public ucFlipTabPageCollection TabPages { get; private set; }

        public int TabpageCount
        {
            get { return TabPages.Count; }
        }

        public bool FooterEnable { get; set; }

        public bool CycleEnable { get; set; }

        /// <summary>
        /// How far a pan must go before the page flips, in pixels.
        /// </summary>
        public int TransitionAreaWidth { get; set; }

        public int FooterHeight
        {
            get { return FooterEnable ? FOOTER_HEIGHT : 0; }
        }

        /// <summary>
        /// The page shown. Setting it shows that page, hides the others and raises
        /// OnFlipTabControlSelectIndexChanged when the index changed.
        /// </summary>
        public int SelectedIndex
        {
            get { return _SelectedIndex; }
            set
            {
                bool changed = value != _SelectedIndex;
                _SelectedIndex = value;
                ShowSelectedPage();
                if (changed && OnFlipTabControlSelectIndexChanged != null)
                    OnFlipTabControlSelectIndexChanged(_SelectedIndex);
            }
        }

        /// <summary>
        /// Flips to the next (or previous) page. Returns false when there is none in that
        /// direction, that is at either end unless CycleEnable.
        /// </summary>
        public bool ScrollPage(bool next, int away)
        {
            int count = TabPages.Count;
            if (count < 2) return false;
            int index = _SelectedIndex + (next ? 1 : -1);
            if (index < 0 || index >= count)
            {
                if (!CycleEnable)
                {
                    PanPage(0);
                    return false;
                }
                index = (index + count) % count;
            }
            SelectedIndex = index;
            return true;
        }

        /// <summary>
        /// Shifts the shown page sideways by offset pixels while a pan is under way; 0 puts it
        /// back.
        /// </summary>
        public void PanPage(int offset)
        {
            if (_SelectedIndex >= 0 && _SelectedIndex < TabPages.Count)
                TabPages[_SelectedIndex].Left = offset;
        }

        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);
            ShowSelectedPage();
        }

        private void ShowSelectedPage()
        {
            for (int i = 0; i < TabPages.Count; i++)
            {
                ucFlipTabPage page = TabPages[i];
                if (i == _SelectedIndex)
                {
                    page.Left = 0;
                    page.Visible = true;
                    page.BringToFront();
                }
                else
                    page.Visible = false;
            }
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            int count = TabPages.Count;
            if (!FooterEnable || count == 0) return;

            // One dot per page, centred in the footer; the selected one is filled.
            int gap = DOT_SIZE;
            int left = (Width - count * DOT_SIZE - (count - 1) * gap) / 2;
            int top = Height - FOOTER_HEIGHT + (FOOTER_HEIGHT - DOT_SIZE) / 2;
            using (Brush selected = new SolidBrush(ThemesManager.Theme.ForeColor))
            using (Pen normal = new Pen(ThemesManager.Theme.ForeColor))
            {
                for (int i = 0; i < count; i++)
                {
                    Rectangle dot = new Rectangle(left + i * (DOT_SIZE + gap), top, DOT_SIZE, DOT_SIZE);
                    if (i == _SelectedIndex) e.Graphics.FillEllipse(selected, dot);
                    else e.Graphics.DrawEllipse(normal, dot);
                }
            }
        }
    }
}
