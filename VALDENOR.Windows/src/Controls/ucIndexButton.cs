using System;
using System.Drawing;
using System.Windows.Forms;
using VALDENOR.Resources;
using VALDENOR.Windows.Helper;

namespace VALDENOR.Windows.Controls
{
    /// <summary>
    /// How a ucIndexButton behaves when tapped: Normal is a plain button, CheckBox toggles
    /// Checked and shows a check box in the right part of the button.
    /// </summary>
    public enum IndexButtonStyle
    {
        Normal,
        CheckBox,
    }

    /// <summary>
    /// A button that shows a small index text ("(3)") in its top left corner above its text, used
    /// for the numbered set points of a list. In the CheckBox style a tap toggles Checked before
    /// the Tapped handlers run.
    /// </summary>
    public class ucIndexButton : ucButton
    {
        private string _indexText = string.Empty;
        private IndexButtonStyle _buttonStyle = IndexButtonStyle.Normal;
        private bool _checked;

        public ucIndexButton()
        {
            Tapped += delegate(object sender, EventArgs e)
            {
                if (_buttonStyle == IndexButtonStyle.CheckBox)
                    Checked = !Checked;
            };
        }

        public string IndexText
        {
            get { return _indexText; }
            set { _indexText = value ?? string.Empty; Invalidate(); }
        }

        public IndexButtonStyle ButtonStyle
        {
            get { return _buttonStyle; }
            set { _buttonStyle = value; Invalidate(); }
        }

        public bool Checked
        {
            get { return _checked; }
            set { _checked = value; Invalidate(); }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Color color = Enabled ? ForeColor : ThemesManager.Theme.DisabledTextClr;
            using (Font small = new Font(Font.Name, Math.Max(6f, Font.Size * 0.6f), FontStyle.Regular))
                GraphicsHelper.DrawString(e.Graphics, _indexText, small, color, new Rectangle(4, 2, Width - 8, Height / 2), Alignment.TopLeft, false);

            if (_buttonStyle == IndexButtonStyle.CheckBox)
            {
                int size = Math.Min(24, Height / 2);
                Rectangle box = new Rectangle(Width - size - 8, (Height - size) / 2, size, size);
                using (Pen pen = new Pen(color, 2))
                {
                    e.Graphics.DrawRectangle(pen, box);
                    if (_checked)
                    {
                        e.Graphics.DrawLine(pen, box.Left + 4, box.Top + size / 2, box.Left + size / 2 - 1, box.Bottom - 5);
                        e.Graphics.DrawLine(pen, box.Left + size / 2 - 1, box.Bottom - 5, box.Right - 4, box.Top + 4);
                    }
                }
            }
        }
    }
}
