/*
 * Shows a composition line and a grid of candidate strings read from a native IMECore context, and
 * turns key input or taps into committed text. Keys arrive through the TempChar setter, which
 * feeds the context and calls RefreshCandidate. RefreshCandidate reads the candidate strings, and
 * GetCandidates lays them out in cells and allocates the Frame bitmap. OnPaint draws that frame at
 * frameLocation below a 40-pixel input strip, and the mouse handlers run the close button, the
 * expand button, drag scrolling and candidate taps. Committed text leaves through
 * OnCandidateClick. Every instance shares one static context, and ImeResetContext hides and
 * collapses the control.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using VALDENOR.Resources;
using System.Drawing;
using System.Threading;
using System.Runtime.InteropServices;
using VALDENOR.Windows.Controls.Keyboard;
using VALDENOR.Windows.Helper;
using VALDENOR.Core;
using SelreFen.OS;

namespace VALDENOR.Windows.Controls
{
    public class ucCondidate : ucBaseControl
    {
        /// <summary>
        /// Images, theme colors and fonts are read once, when each instance is constructed.
        /// </summary>
        private Image candidate_close = ImagesManager.Control.Candidate_Close;
        private Image candidate_collapse = ImagesManager.Control.Candidate_Collapse;
        private Image candidate_expand = ImagesManager.Control.Candidate_Expand;
        private Color borderClr = ThemesManager.Theme.KeyPadBackColor;
        private Color inputClr = ThemesManager.Theme.ForeColor;
        private Color selectClr = ThemesManager.Theme.ActiveButtonColor;
        private Font candidateFont = new Font("Lucida Sans Unicode", 18);
        private Font inputFont = new Font("Bitstream Vera Sans Mono", 18);
        /// <summary>
        /// Candidate under the current press; a drag and every mouse-up clear it, so only a
        /// press-and-release on the same cell selects.
        /// </summary>
        private Candidate activeCandidate = null;
        private List<string> candidateStrs = new List<string>();
        /// <summary>
        /// Laid-out candidates whose rectangles are in frame coordinates, with y = 0 at the top of
        /// the Frame bitmap rather than the control.
        /// </summary>
        private List<Candidate> candidates = new List<Candidate>();
        private OnCandidateClickEventHandler candidateClickHandler = null;
        /// <summary>
        /// Fixed control and frame width; the Size setter forces it.
        /// </summary>
        private const int CANDIDATE_WIDTH = 650;
        private const int INPUT_HEIGHT = 40;
        private const int CANDIDATE_HEIGHT = 50;
        /// <summary>
        /// Besides being the cell width, this value caps how many candidates RefreshCandidate reads
        /// and is passed as the third argument to ImeSelectCandidate.
        /// </summary>
        private const int each_candidate_width = 100;
        private const int btnWidth = 40;
        private const int margin = 5;
        /// <summary>
        /// Once the composition reaches this many characters, further letter keys are ignored.
        /// </summary>
        private const int input_limit = 25;

        public event OnCandidateClickEventHandler OnCandidateClick
        {
            add
            {
                candidateClickHandler += value;
            }
            remove
            {
                candidateClickHandler -= value;
            }
        }

        /// <summary>
        /// Shared by all instances; it stays Zero until the background thread finishes, or for good
        /// when the language check fails, and calls made before then pass Zero to IMECore.
        /// </summary>
        private static IntPtr _imeContext = IntPtr.Zero;
        private int _candidateCount;
        private bool _isCloseBtnDown;
        private bool _isExpand;
        private bool _isExpandBtnDown;
        private char _tempChar;
        /// <summary>
        /// Y position at which the frame is drawn in the control; INPUT_HEIGHT means scrolled to
        /// the top, and dragging moves it down to Height - Frame.Height.
        /// </summary>
        private Point frameLocation = new Point(0, INPUT_HEIGHT);
        /// <summary>
        /// Anchor of the current drag, moved forward after each accepted scroll step.
        /// </summary>
        private Point startPoint = new Point(0, INPUT_HEIGHT);
        private bool isMouseDown = false;

        /// <summary>
        /// Runs once before first use of the type; the context is built on a background thread so
        /// resource loading does not block the caller, and IsBackground keeps that thread from
        /// holding the process open.
        /// </summary>
        static ucCondidate()
        {
            if (!Utility.IsDesignTime)
            {
                Thread thd = new Thread(new ThreadStart(CreateContext));
                thd.IsBackground = true;
                thd.Start();
            }
        }

        /// <summary>
        /// Hides the base Size so the width is pinned; setting 300x90 yields 650x90. Assigning
        /// through a base-class reference bypasses this because it is "new", not an override.
        /// </summary>
        public new Size Size
        {
            get
            {
                return base.Size;
            }
            set
            {
                base.Size = new Size(CANDIDATE_WIDTH, value.Height);
            }
        }

        // used by designer.
        private bool ShouldSerializeWidth()
        {
            return true;
        }

        /// <summary>
        /// The root directory is set and resources are loaded before the context is created from
        /// them.
        /// </summary>
        private static void CreateContext()
        {
            if (StringsManager.IsSimplifiedChinese)
            {
                IMECore.ImeSetWordLibraryRootDirectory(FilePath.IME);
                IMECore.ImeLoadResources();
                _imeContext = IMECore.ImeCreateContext();
            }
            else
                _imeContext = IntPtr.Zero;
        }

        public ucCondidate()
        {
            this.BackColor = ThemesManager.Theme.FullScreenBackColor;
        }


        public void Clear()
        {
            ImeResetContext();
        }

        /// <summary>
        /// Returns IMECore's integer result unchanged.
        /// </summary>
        public int SaveInputCache()
        {
            return IMECore.ImeSaveResources(_imeContext);
        }

        /// <summary>
        /// Clears the composition and returns to the collapsed 90-pixel height (40 + 50) and the
        /// hidden state; every commit path ends here.
        /// </summary>
        private void ImeResetContext()
        {
            IMECore.ImeResetContext(_imeContext);
            this.Height = INPUT_HEIGHT + CANDIDATE_HEIGHT;
            this._isExpand = false;
            this.Visible = false;
        }

        /// <summary>
        /// Rereads the candidate list after each change to the context and rebuilds the layout,
        /// which also replaces the Frame bitmap.
        /// </summary>
        private void RefreshCandidate()
        {
            candidateStrs.Clear();

            // 33 slots while only 32 are requested, so the last slot keeps its zero and
            // IndexOf('\0') below finds a terminator.
            char[] str = new char[33];
            int candidateCount = IMECore.ImeGetCandidateCount(_imeContext);
            this._candidateCount = candidateCount;
            // At most 100 candidates are read, because the bound reuses the cell width constant.
            for (int i = 0; (i < each_candidate_width) && (i < candidateCount); i++)
            {
                IMECore.ImeGetCandidateString(_imeContext, i, str, 32);
                string candidate = new string(str);
                candidateStrs.Add(candidate.Substring(0, candidate.IndexOf('\0')));
            }
            this.Visible = true;

            candidates.Clear();
            candidates.AddRange(GetCandidates(candidateStrs));
        }

        /// <summary>
        /// Measures each string, rounds its width up to whole 100-pixel cells and fills rows left
        /// to right, wrapping when the running width passes 500. For widths 100, 200, 200 and 100:
        /// x = 0, 100 and 300 in row 0 (a total of exactly 500 does not wrap), then the fourth
        /// candidate wraps to row 1 at x = 0.
        /// </summary>
        private List<Candidate> GetCandidates(List<string> cands)
        {
            Graphics Gx = CreateGraphics();
            List<Candidate> Cands = new List<Candidate>();

            int width = 0;
            int height = 0;
            int offsetX = 0;
            int offsetY = 0;

            for (int i = 0; i < cands.Count; i++)
            {
                int tw = (int)Gx.MeasureString(cands[i], candidateFont).Width;
                // Ceiling division: a 130-pixel text gives 1 + 1 = 2 cells, so w = 200, and a
                // 100-pixel text stays at one cell.
                int w = tw / each_candidate_width + ((tw % each_candidate_width > 0) ? 1 : 0);
                w *= each_candidate_width;

                width += w;
                // On a wrap the running width restarts at this candidate's width, because the
                // candidate becomes the first cell of the new row.
                if (width > 500)
                {
                    height++;
                    width = w;
                    offsetX = 0;
                }

                Candidate c = new Candidate(i, cands[i], new Rectangle(offsetX, offsetY + CANDIDATE_HEIGHT * height, w, CANDIDATE_HEIGHT));

                offsetX = offsetX + w;

                Cands.Add(c);
            }
            Gx.Dispose();

            // height holds the last row index, so the rows need CANDIDATE_HEIGHT * (height + 1).
            // With INPUT_HEIGHT added, two rows give a bitmap 40 + 100 = 140 pixels tall.
            Frame = new Bitmap(CANDIDATE_WIDTH, INPUT_HEIGHT + (CANDIDATE_HEIGHT * height + CANDIDATE_HEIGHT));
            frameLocation = new Point(0, INPUT_HEIGHT);
            return Cands;
        }

        private Bitmap frame = null;

        /// <summary>
        /// Replacing the frame disposes the previous bitmap first, and any exception from Dispose
        /// is swallowed.
        /// </summary>
        public Bitmap Frame
        {
            get
            {
                return frame;
            }
            protected set
            {
                if (frame != null)
                {
                    try
                    {
                        frame.Dispose();
                        frame = null;
                    }
                    catch
                    {
                    }
                }
                frame = value;
            }
        }

        /// <summary>
        /// Hit zones are tested in order: the close button (right 40 pixels of the input strip),
        /// then the expand button (right 40 pixels of the frame's first row, offered only when the
        /// last candidate sits below row 0), then the candidate area. Press feedback is drawn
        /// directly with CreateGraphics, outside OnPaint.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            Graphics Gx = CreateGraphics();
            SolidBrush b = new SolidBrush(selectClr);

            if (e.X >= this.Width - btnWidth && e.X <= this.Width && e.Y >= 0 && e.Y <= INPUT_HEIGHT)
            {
                _isCloseBtnDown = true;
                Gx.FillRectangle(b, new Rectangle(this.Width - btnWidth, 0, btnWidth, INPUT_HEIGHT));
                GraphicsHelper.DrawImageWithDefaultColorKey(Gx, candidate_close, new Rectangle(this.Width - btnWidth, 0, btnWidth, INPUT_HEIGHT), Alignment.MiddleCenter);
            }
            else if (e.X >= this.Width - btnWidth && e.X <= this.Width && e.Y - frameLocation.Y >= 0 && e.Y - frameLocation.Y <= CANDIDATE_HEIGHT && candidates.Count > 0 && candidates[candidates.Count - 1].CandidateRec.Top > 0)
            {
                _isExpandBtnDown = true;
                Gx.FillRectangle(b, new Rectangle(this.Width - btnWidth, INPUT_HEIGHT, btnWidth, CANDIDATE_HEIGHT));
                if (_isExpand)
                    GraphicsHelper.DrawImageWithDefaultColorKey(Gx, candidate_expand, new Rectangle(this.Width - btnWidth, INPUT_HEIGHT, btnWidth, CANDIDATE_HEIGHT), Alignment.MiddleCenter);
                else
                    GraphicsHelper.DrawImageWithDefaultColorKey(Gx, candidate_collapse, new Rectangle(this.Width - btnWidth, INPUT_HEIGHT, btnWidth, CANDIDATE_HEIGHT), Alignment.MiddleCenter);
            }
            else if (e.Y > INPUT_HEIGHT)
            {
                isMouseDown = true;
                // Records the drag origin even when the press misses every cell.
                startPoint = new Point(e.X, e.Y);
                foreach (Candidate c in candidates)
                {
                    // Control y becomes frame y by subtracting frameLocation.Y. At frameLocation.Y
                    // = 40, a tap at y = 95 gives 55, which lands in row 1 (50..100). Bounds are
                    // inclusive, so a shared edge matches the earlier candidate.
                    if (e.X >= c.CandidateRec.Left && e.X <= (c.CandidateRec.Left + c.CandidateRec.Width) && (e.Y - frameLocation.Y >= c.CandidateRec.Top && e.Y - frameLocation.Y <= (c.CandidateRec.Top + c.CandidateRec.Height)))
                    {
                        activeCandidate = c;
                        // The offset -frameLocation.Y makes DrawClick add the frame position back,
                        // so the highlight lands at control coordinates.
                        activeCandidate.DrawClick(Gx, candidateFont, b, -frameLocation.Y);
                        break;
                    }
                }
            }
            b.Dispose();
            Gx.Dispose();
        }

        /// <summary>
        /// Scrolls only while a candidate-area press is held in expanded mode, and only when the
        /// frame is taller than the space below the input strip.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (this.isMouseDown && this._isExpand && (Frame.Height > Height - INPUT_HEIGHT))
            {
                // Movements of 10 pixels or less are ignored, so a slightly shaky tap still counts
                // as a selection.
                if (Math.Abs(e.Y - startPoint.Y) > 10)//move enough
                {
                    int offsetY = e.Y - startPoint.Y;
                    if (offsetY > 0)//move down
                    {
                        // Any accepted drag step drops the pressed candidate, so releasing after a
                        // scroll commits nothing.
                        activeCandidate = null;
                        if (frameLocation.Y + offsetY <= (INPUT_HEIGHT))
                        {
                            frameLocation.Y = frameLocation.Y + offsetY;
                            startPoint = new Point(e.X, e.Y);
                        }
                        else
                        {
                            // Clamped at the top; clearing isMouseDown ends the drag until the
                            // next press.
                            frameLocation.Y = INPUT_HEIGHT;
                            startPoint = new Point(0, INPUT_HEIGHT);
                            isMouseDown = false;
                        }
                    }
                    else//move up
                    {
                        activeCandidate = null;
                        // The lowest allowed position is Height - Frame.Height. With Height 240
                        // and a 290-pixel frame, that is -50.
                        if (frameLocation.Y + offsetY >= (Height - Frame.Height))
                        {
                            frameLocation.Y = frameLocation.Y + offsetY;
                            startPoint = new Point(e.X, e.Y);
                        }
                        else
                        {
                            frameLocation.Y = Height - Frame.Height;
                            startPoint = new Point(0, Height - Frame.Height);
                            isMouseDown = false;
                        }
                    }
                    this.Refresh();
                }
            }
        }

        /// <summary>
        /// An action fires only if the release lands in the zone where the matching press began.
        /// State is cleared and the control repainted at the end in every case.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            if (_isCloseBtnDown && e.X >= this.Width - btnWidth && e.X <= this.Width && e.Y >= 0 && e.Y <= INPUT_HEIGHT)
            {                
                Utils.TouchingSound();
                ImeResetContext();
            }
            else if (_isExpandBtnDown && e.X >= this.Width - btnWidth && e.X <= this.Width && e.Y - frameLocation.Y >= 0 && e.Y - frameLocation.Y <= CANDIDATE_HEIGHT)
            {                
                Utils.TouchingSound();
                this._isExpand = !this._isExpand;
                // Expanded height is 40 + 200 = 240 and collapsed is 90; the scroll position
                // resets to the top either way.
                if (this._isExpand)
                    this.Height = INPUT_HEIGHT + CANDIDATE_HEIGHT * 4;
                else
                    this.Height = INPUT_HEIGHT + CANDIDATE_HEIGHT;
                frameLocation.Y = INPUT_HEIGHT;
            }
            else if (e.Y > INPUT_HEIGHT && activeCandidate != null)
            {
                // The sound plays on any release after a candidate press, even when the release
                // lands outside the cell.
                Utils.TouchingSound();
                if (e.X >= activeCandidate.CandidateRec.Left && e.X <= (activeCandidate.CandidateRec.Left + activeCandidate.CandidateRec.Width) && (e.Y - frameLocation.Y >= activeCandidate.CandidateRec.Top && e.Y - frameLocation.Y <= (activeCandidate.CandidateRec.Top + activeCandidate.CandidateRec.Height)))
                {
                    // On success the result string is sent to the handler and the context is
                    // reset; otherwise the candidate list is reread from the context, and the
                    // control stays open.
                    if (IMECore.ImeSelectCandidate(_imeContext, activeCandidate.CandidateIndex, each_candidate_width))
                    {
                        string str = Marshal.PtrToStringUni(IMECore.ImeGetResultString(_imeContext));
                        if (candidateClickHandler != null)
                            candidateClickHandler(str);
                        ImeResetContext();
                    }
                    else
                    {
                        RefreshCandidate();
                    }
                }
                else
                {
                    // Released outside the pressed cell, so the cell text is redrawn in the normal
                    // color over the highlight.
                    SolidBrush b = new SolidBrush(inputClr);
                    Graphics Gx = CreateGraphics();
                    activeCandidate.DrawClick(Gx, candidateFont, b, -frameLocation.Y);
                    b.Dispose();
                    Gx.Dispose();
                }
            }
            isMouseDown = false;
            activeCandidate = null;
            this.Refresh();
        }

        /// <summary>
        /// Read fresh from the native context on every access, so each use below makes a new call.
        /// </summary>
        public string InputText
        {
            get
            {
                IntPtr ptr = IMECore.ImeGetComposeString(_imeContext);
                return Marshal.PtrToStringUni(ptr);
            }
        }

        /// <summary>
        /// Takes one key per assignment. Backspace (0x08) edits the composition, or is forwarded
        /// as-is when the composition is empty. Enter (0x0D) commits the composition without
        /// apostrophes. Space commits the first candidate or forwards " ". Letters a to z and 0x07
        /// feed the context. Any other character commits the first candidate followed by that
        /// character.
        /// </summary>
        public char TempChar
        {
            set
            {
                this._tempChar = value;
                if (this._tempChar == 0x08)
                {
                    if (!string.IsNullOrEmpty(this.InputText) && this.InputText.Length > 0)
                    {
                        IMECore.ImeProcessKeyEx(_imeContext, 0, 0, this._tempChar);
                        this.RefreshCandidate();
                        // When the backspace empties the input, the control is reset and hidden
                        // instead of staying open with no candidates.
                        if (IMECore.ImeGetInputStringLength(_imeContext) == 0)
                            ImeResetContext();
                    }
                    else
                    {
                        this.Visible = false;
                        if (candidateClickHandler != null)
                            candidateClickHandler(this._tempChar.ToString());
                    }
                }
                else if (this._tempChar == 0x0D)
                {
                    //search
                    if (candidateClickHandler != null)
                    {
                        if (!string.IsNullOrEmpty(this.InputText) && this.InputText.Length > 0)
                            candidateClickHandler(this.InputText.Replace("'", string.Empty));
                    }
                    ImeResetContext();
                }
                else if (this._tempChar == 0x20)
                {
                    //space
                    if (!string.IsNullOrEmpty(this.InputText) && candidates.Count > 0)
                    {
                        if (candidateClickHandler != null)
                            candidateClickHandler(candidates[0].CandidateText);
                        ImeResetContext();
                    }
                    else
                    {
                        if (candidateClickHandler != null)
                            candidateClickHandler(" ");
                    }
                }
                else if ((this._tempChar >= 'a' && this._tempChar <= 'z') || this._tempChar == 0x07)
                {
                    //input method letter
                    if (string.IsNullOrEmpty(InputText) || InputText.Length < input_limit)
                    {
                        // 0x07 is fed to the context as an apostrophe.
                        if (this._tempChar == 0x07)
                            this._tempChar = '\'';
                        IMECore.ImeProcessKeyEx(_imeContext, 0, 0, this._tempChar);
                        this.RefreshCandidate();
                    }
                }
                else
                {
                    //other letter
                    string input = "";
                    // With a composition open, typing ',' after a first candidate "X" commits
                    // "X,"; with no composition, only "," is sent.
                    if (!string.IsNullOrEmpty(InputText) && candidates.Count > 0)
                        input = candidates[0].CandidateText + this._tempChar.ToString();
                    else
                        input = this._tempChar.ToString();

                    if (candidateClickHandler != null)
                        candidateClickHandler(input);

                    ImeResetContext();
                }
                // Repaints after every key, including keys that were ignored because of
                // input_limit.
                this.Refresh();
            }
        }

        /// <summary>
        /// Redraws every visible candidate into the Frame bitmap. When there is more than one row,
        /// the toggle icon sits at the frame's top-right. Collapsed mode draws only the first five
        /// candidates, since at most five cells of 100 pixels or more fit within the 500-pixel row
        /// limit.
        /// </summary>
        private void OnDrawFrame()
        {
            if (Frame != null)
            {
                Graphics FrameGx = Graphics.FromImage(Frame);
                SolidBrush inputBrush = new SolidBrush(inputClr);
                FrameGx.Clear(this.BackColor);
                if (candidates.Count > 0)
                {
                    if (candidates[candidates.Count - 1].CandidateRec.Top > 0)
                    {
                        if (_isExpand)
                        {
                            GraphicsHelper.DrawImageWithDefaultColorKey(FrameGx, candidate_expand, new Rectangle(Width - btnWidth, 0, btnWidth, CANDIDATE_HEIGHT), Alignment.MiddleCenter);
                            for (int i = 0; i < candidates.Count; i++)
                                candidates[i].DrawFrame(FrameGx, candidateFont, inputBrush);
                        }
                        else
                        {
                            GraphicsHelper.DrawImageWithDefaultColorKey(FrameGx, candidate_collapse, new Rectangle(Width - btnWidth, 0, btnWidth, CANDIDATE_HEIGHT), Alignment.MiddleCenter);
                            for (int i = 0; i < 5 && i < candidates.Count; i++)
                                candidates[i].DrawFrame(FrameGx, candidateFont, inputBrush);
                        }
                    }
                    else
                    {
                        for (int i = 0; i < candidates.Count; i++)
                            candidates[i].DrawFrame(FrameGx, candidateFont, inputBrush);
                    }
                }
                inputBrush.Dispose();
                FrameGx.Dispose();
            }
        }

        /// <summary>
        /// Composes everything on a temporary bitmap and copies it to the screen in one DrawImage
        /// call. The frame is drawn first at its scrolled offset, then the input strip is filled
        /// over it, so scrolled-up rows do not show behind the composition text. The separator,
        /// text and close icon follow.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics gx = e.Graphics;
            Image floatingEle_image = new Bitmap(Width, Height);
            Graphics FloatGX = Graphics.FromImage(floatingEle_image);
            FloatGX.Clear(this.BackColor);

            if (Visible && !Utility.IsDesignTime)
            {
                SolidBrush inputBrush = new SolidBrush(inputClr);
                Pen pen = new Pen(borderClr);

                OnDrawFrame();
                FloatGX.DrawImage(Frame, frameLocation.X, frameLocation.Y, new Rectangle(0, 0, Frame.Width, Frame.Height), GraphicsUnit.Pixel);

                FloatGX.FillRectangle(new SolidBrush(this.BackColor), new Rectangle(0, 0, Width, INPUT_HEIGHT));
                FloatGX.DrawLine(pen, 0, INPUT_HEIGHT, Width, INPUT_HEIGHT);

                if (!string.IsNullOrEmpty(this.InputText))
                    FloatGX.DrawString(this.InputText, inputFont, inputBrush, new Rectangle(margin, margin, Width - margin - btnWidth, Height));

                GraphicsHelper.DrawImageWithDefaultColorKey(FloatGX, candidate_close, new Rectangle(Width - btnWidth, 0, btnWidth, INPUT_HEIGHT), Alignment.MiddleCenter);
            }
            gx.DrawImage(floatingEle_image, 0, 0);
            FloatGX.Dispose();
            floatingEle_image.Dispose();

        }

        /// <summary>
        /// Left empty because OnPaint fills the whole client area with BackColor itself.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
        }
    }

    /// <summary>
    /// One laid-out candidate: its index in the IME candidate list, its text, and its cell in frame
    /// coordinates.
    /// </summary>
    public class Candidate
    {
        private int _candidateIndex;
        private Rectangle _candidateRec;
        private string _candidateText;

        public int CandidateIndex
        {
            get
            {
                return this._candidateIndex;
            }
            set
            {
                _candidateIndex = value;
            }
        }

        public Rectangle CandidateRec
        {
            get
            {
                return this._candidateRec;
            }
            set
            {
                _candidateRec = value;
            }
        }

        public String CandidateText
        {
            get
            {
                return this._candidateText;
            }
            set
            {
                _candidateText = value;
            }
        }
        public Candidate(int index, string text, Rectangle rec)
        {
            this.CandidateIndex = index;
            this.CandidateRec = rec;
            this.CandidateText = text;
        }

        /// <summary>
        /// Centers the text in its cell using integer division. A 130x30 text in a 200x50 cell at x
        /// = 100 starts at x = 135, 10 pixels below the cell top.
        /// </summary>
        public void DrawFrame(Graphics g, Font font, Brush brush)
        {
            SizeF s = g.MeasureString(CandidateText, font);
            int top = CandidateRec.Y + (CandidateRec.Height - (int)s.Height) / 2;
            int left = CandidateRec.X + (CandidateRec.Width - (int)s.Width) / 2;

            g.DrawString(CandidateText, font, brush, new Rectangle(left, top, CandidateRec.Width, CandidateRec.Height));
        }

        /// <summary>
        /// Same centering, minus offset; callers pass -frameLocation.Y, so frame coordinates map
        /// onto the control's surface.
        /// </summary>
        public void DrawClick(Graphics g, Font font, Brush brush, int offset)
        {
            SizeF s = g.MeasureString(CandidateText, font);
            int top = CandidateRec.Y + (CandidateRec.Height - (int)s.Height) / 2 - offset;
            int left = CandidateRec.X + (CandidateRec.Width - (int)s.Width) / 2;

            g.DrawString(CandidateText, font, brush, new Rectangle(left, top, CandidateRec.Width, CandidateRec.Height));
        }
    } 
}
