/*
 * Tests the screen controls on a form shown under X in two ways. Some send real pointer events
 * through xdotool and pump messages until the control reacts. Others call a control's protected
 * mouse or paint handlers through reflection, painting into a bitmap so that pixels can be checked
 * for colour and position. Host gives each control an 800×800 form that the test disposes.
 * PumpUntil bounds every wait, and the assertions after it report what did not happen.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using VALDENOR.Resources;
using VALDENOR.Windows.Controls;
using VALDENOR.Windows.Helper;
using Xunit;

namespace VALDENOR.Tests
{
    /// <summary>
    /// The screens' own controls on a form (run under Xvfb): a click and a drag on the screen, a
    /// paged list and the on-screen keyboard typing into a text box.
    /// </summary>
    public class WindowsControlsTests
    {
        /// <summary>
        /// Binds the exact non-public overload that takes MouseEventArgs and passes one left-button
        /// click at (x, y).
        /// </summary>
        static void Mouse(Control control, string method, int x, int y)
        {
            control.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { typeof(MouseEventArgs) }, null)
                .Invoke(control, new object[] { new MouseEventArgs(MouseButtons.Left, 1, x, y, 0) });
        }

        /// <summary>
        /// The form is shown and pumped once so the control has a handle and a screen position
        /// before the test uses PointToScreen; the caller disposes the form.
        /// </summary>
        static Form Host(Control control)
        {
            Form form = new Form();
            form.ClientSize = new Size(800, 800);
            form.Controls.Add(control);
            form.Show();
            Application.DoEvents();
            return form;
        }

        /// <summary> Pointer actions on the X display (the test run's DISPLAY). </summary>
        static void Xdotool(string arguments)
        {
            // Waits for xdotool to exit, so its events are already on the display when the test
            // starts pumping.
            using (Process xdotool = Process.Start(new ProcessStartInfo("xdotool", arguments) { UseShellExecute = false }))
                xdotool.WaitForExit();
        }

        /// <summary>
        /// Copies one screen pixel into a 1×1 bitmap and returns its ARGB value, for comparison
        /// with Color.ToArgb.
        /// </summary>
        static int ScreenColor(Point at)
        {
            using (Bitmap pixel = new Bitmap(1, 1))
            {
                using (Graphics g = Graphics.FromImage(pixel))
                    g.CopyFromScreen(at, Point.Empty, new Size(1, 1));
                return pixel.GetPixel(0, 0).ToArgb();
            }
        }

        /// <summary>
        /// Pumps messages for at most 150 × 20 ms, about 3 s, and returns quietly if the condition
        /// never holds.
        /// </summary>
        static void PumpUntil(Func<bool> done)
        {
            for (int i = 0; i < 150 && !done(); i++)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
        }

        [Fact]
        public void ButtonRaisesTappedWhenClickedOnTheScreen()
        {
            ucButton button = new ucButton();
            button.Size = new Size(200, 60);
            int tapped = 0;
            button.Tapped += (s, e) => tapped++;
            using (Form form = Host(button))
            {
                // The press shows the pressed look; the release is a tap (CE's GID_SELECT).
                Point at = button.PointToScreen(new Point(20, 20));
                // The press is sent alone so the pressed state can be seen before any release.
                Xdotool(string.Format("mousemove {0} {1} mousedown 1", at.X, at.Y));
                PumpUntil(() => button.Active);
                Assert.True(button.Active);
                Assert.Equal(0, tapped);
                // The release is what raises Tapped, and it also clears Active.
                Xdotool("mouseup 1");
                PumpUntil(() => tapped > 0);
                Assert.Equal(1, tapped);
                Assert.False(button.Active);
            }
        }

        [Fact]
        public void MessagesWaitingForABusyScreenComeInTheirOrder()
        {
            ucButton button = new ucButton();
            button.Size = new Size(200, 60);
            using (Form form = Host(button))
            {
                // Once some have come, a busy screen's backlog (presses, releases, updates) outgrows the ring
                // that Mono keeps them in, wrapped round.
                List<int> expected = new List<int>(), came = new List<int>();
                // Posts 500 delegates and records the order in which they run.
                for (int i = 0; i < 500; i++)
                {
                    // A for loop's variable is shared by all closures, so each delegate gets its
                    // own copy.
                    int n = i;
                    expected.Add(n);
                    form.BeginInvoke((MethodInvoker)delegate { came.Add(n); });
                    // Running the first three moves the queue's start forward, so the remaining
                    // 497 wrap round the ring.
                    if (i == 2) PumpUntil(() => came.Count == 3);
                }
                PumpUntil(() => came.Count == 500);
                Assert.Equal(expected, came);
            }
        }

        [Fact]
        public void DragFromAButtonTurnsTheFlipTabControlToTheNextPage()
        {
            // The second page is red, so a screen pixel can show when it is the page on view.
            ucFlipTabControl tabs = new ucFlipTabControl();
            tabs.Size = new Size(800, 600);
            ucFlipTabPage first = new ucFlipTabPage();
            tabs.Controls.Add(first);
            ucFlipTabPage second = new ucFlipTabPage();
            second.BackColor = Color.Red;
            tabs.Controls.Add(second);
            ucButton button = new ucButton();
            button.Size = new Size(600, 200);
            // The button lies on the first page; the drag starts at x 550 inside it.
            button.Parent = first;
            int tapped = 0;
            button.Tapped += (s, e) => tapped++;
            using (Form form = Host(tabs))
            {
                // The button leaves the pan to its page, which flips once the drag passes 80 px.
                Point at = button.PointToScreen(new Point(550, 100));
                // The pointer goes down, moves 50 px left and then 300 px left of the start, and
                // is released; the 300 px is well past the page's 80 px flip threshold.
                Xdotool(string.Format("mousemove {0} {1} mousedown 1 mousemove {2} {1} mousemove {3} {1} mouseup 1", at.X, at.Y, at.X - 50, at.X - 300));
                PumpUntil(() => tabs.SelectedIndex == 1);
                Assert.Equal(1, tabs.SelectedIndex);
                // No tap means the drag was not taken as a press on the button.
                Assert.Equal(0, tapped);
                // The next page shows on the screen where the first one was.
                PumpUntil(() => ScreenColor(at) == Color.Red.ToArgb());
                Assert.Equal(Color.Red.ToArgb(), ScreenColor(at));
            }
        }

        [Fact]
        public void DragUpOnAPanelBringsItsLastRowIntoView()
        {
            // Five 100-high rows make 500 px of content in a 200-high panel, leaving 300 px to
            // scroll.
            ucPanel panel = new ucPanel();
            panel.Size = new Size(400, 200);
            ucButton last = null;
            for (int i = 0; i < 5; i++)
            {
                last = new ucButton();
                last.Bounds = new Rectangle(0, i * 100, 380, 100);
                last.Parent = panel;
            }
            using (Form form = Host(panel))
            {
                panel.InitializeScrollBar();
                Point at = panel.PointToScreen(new Point(200, 190));
                // Drags up 340 px from y 190, more than the 300 px overflow, with a pause before
                // release. The last row's bottom goes from 500 to 200, so it must stop exactly at
                // the panel's edge rather than past it.
                Xdotool(string.Format("mousemove {0} {1} mousedown 1 mousemove {0} {2} mousemove {0} {3} sleep 0.3 mouseup 1", at.X, at.Y, at.Y - 50, at.Y - 340));
                PumpUntil(() => last.Bottom <= panel.Height);
                Assert.Equal(panel.Height, last.Bottom);
            }
        }

        [Fact]
        public void PageGridTurnsToTheNextPageAndNotPastTheLast()
        {
            ucPageGrid<string> grid = new ucPageGrid<string>();
            grid.Size = new Size(600, 400);
            List<int> requested = new List<int>();
            List<string> drawn = new List<string>();
            int changedTo = -1, pageCount = 0;
            // Serves page data from 13 items. Math.Min cuts the last page short: at 12 a page,
            // index 1 gives i from 12 to min(13, 24), only item12.
            grid.GetPageData = index =>
            {
                requested.Add(index);
                List<string> page = new List<string>();
                for (int i = index * grid.ItemsPerPage; i < Math.Min(13, (index + 1) * grid.ItemsPerPage); i++) page.Add("item" + i);
                return page;
            };
            grid.OnDrawItem = (g, item, rect, font, brush) => drawn.Add(item);
            grid.OnPageIndexChanged = (index, count) => { changedTo = index; pageCount = count; };
            using (Form form = Host(grid))
            {
                grid.TotalItemCount = 13;
                Assert.Equal(2, grid.TotalPageCount);
                // Cleared after setting the total, so only the page turns below are recorded.
                requested.Clear();
                drawn.Clear();

                // Page 1 exists; page 2 is past the last page and is refused.
                Assert.True(grid.SetCurrentPage(1));
                Assert.False(grid.SetCurrentPage(2));
            }
            // Checked after the form is disposed. The refused turn requested no data, drew nothing
            // and left the index and callback values as page 1 set them.
            Assert.Equal(1, grid.CurrentPageIndex);
            Assert.Equal(1, changedTo);
            Assert.Equal(2, pageCount);
            Assert.Equal(new[] { 1 }, requested.ToArray());
            Assert.Equal(new[] { "item12" }, drawn.ToArray());
        }

        [Fact]
        public void KeypadTypesIntoTextBox()
        {
            // The text box sits below the keypad at y 400 and is added to the same form.
            ucKeypad keypad = new ucKeypad();
            keypad.Size = new Size(800, 341);
            ucTextBox textBox = new ucTextBox();
            textBox.BoxStyle = BoxStyle.KeypadBox;
            textBox.Style = TextStyle.Normal;
            textBox.MaxLength = 20;
            textBox.Location = new Point(0, 400);
            textBox.Size = new Size(600, 60);
            // Joined as the keypad box joins them.
            keypad.OnFullKeyboardClick += c => textBox.InputChar(c.ToString());
            using (Form form = Host(keypad))
            {
                // Each Press sends a down and an up at keypad coordinates, so no xdotool input is
                // needed.
                form.Controls.Add(textBox);
                Press(keypad, 50, 30);    // Q (the keypad opens on the upper-case panel)
                Press(keypad, 140, 30);   // W
                Press(keypad, 200, 200);  // Z
                Press(keypad, 80, 200);   // shift: the lower-case panel
                Press(keypad, 140, 30);   // w
                Assert.Equal("QWZw", textBox.Text);
            }
        }

        [Fact]
        public void NumericPadEnterHeldPastTheRepeatDelayIsHandledOnce()
        {
            // OnPadEnter is counted each time it is raised.
            ucNumericKeyPad pad = new ucNumericKeyPad();
            int entered = 0;
            pad.OnPadEnter += (sender, e) => entered++;
            using (Form form = Host(pad))
            {
                Mouse(pad, "OnMouseDown", 700, 200);   // Enter, the tall key on the right
                Stopwatch held = Stopwatch.StartNew();
                // The key is held past 800 ms while messages pump, so any repeat on Enter would
                // have time to fire.
                PumpUntil(() => held.ElapsedMilliseconds > 800);
                Mouse(pad, "OnMouseUp", 700, 200);
                Assert.Equal(1, entered);
            }
        }

        [Fact]
        public void LabelDrawsItsTextInItsColourCentredInItsRectangle()
        {
            ucLabel label = new ucLabel();
            label.Size = new Size(300, 60);
            label.IsEllipsis = true;    // the label's text goes through Native.DrawText (CE's DrawText)
            label.BackColor = Color.Black;
            label.ForeColor = Color.FromArgb(255, 0, 0);
            label.Font = new Font("Arial", 20F, FontStyle.Bold);
            label.Text = "88.8";
            using (Form form = Host(label))
            using (Bitmap screen = new Bitmap(300, 60))
            {
                using (Graphics g = Graphics.FromImage(screen))
                    typeof(ucLabel).GetMethod("OnPaint", BindingFlags.Instance | BindingFlags.NonPublic)
                        .Invoke(label, new object[] { new PaintEventArgs(g, label.ClientRectangle) });
                // Finds the leftmost and rightmost columns holding the exact foreground colour.
                int left = int.MaxValue, right = -1;
                for (int y = 0; y < screen.Height; y++)
                    for (int x = 0; x < screen.Width; x++)
                        if (screen.GetPixel(x, y).ToArgb() == label.ForeColor.ToArgb())
                        {
                            left = Math.Min(left, x);
                            right = Math.Max(right, x);
                        }
                // A span of more than 30 px shows that the text was drawn.
                Assert.True(right - left > 30, "the text's pixels in the label's colour");
                // Compares the left margin with the right margin. For example, left 100 and right
                // 199 give a right margin of 300 − 1 − 199 = 100, a difference of 0.
                Assert.InRange(left - (screen.Width - 1 - right), -6, 6);
            }
        }

        [Fact]
        public void ArcScrollBarOfAnOverfullPanelDrawsItsThumbAndTrackOnTheScreenCircle()
        {
            // A borderless form at the origin puts client coordinates on screen coordinates across
            // an 800×800 area.
            using (Form form = new Form { FormBorderStyle = FormBorderStyle.None, StartPosition = FormStartPosition.Manual, Location = Point.Empty, ClientSize = new Size(800, 800) })
            using (Bitmap screen = new Bitmap(120, 500))
            {
                form.Show();
                // As the quick test's save form: a panel 500 high at (125, 150) with 640 of rows, laid
                // out, then made an arc panel.
                ucPanel panel = new ucPanel { Location = new Point(125, 150), Size = new Size(675, 500) };
                for (int i = 0; i < 8; i++)
                    new ucButton { Location = new Point(0, i * 80), Size = new Size(550, 80), Parent = panel };
                panel.Parent = form;
                panel.IsArcScrollBar = true;
                // The vertical bar is a private field; its bounds are checked before it is
                // painted.
                Control bar = (Control)typeof(ucPanel).GetField("_VScrollBar", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(panel);
                Assert.Equal(new Rectangle(564, 0, 110, 500), bar.Bounds);
                // The bar is painted into its own bitmap, so a screen point maps to a pixel by
                // subtracting the panel's 125 plus the bar's 564, which is 689, across, and the
                // panel's 150 down.
                using (Graphics g = Graphics.FromImage(screen))
                    bar.GetType().GetMethod("OnPaint", BindingFlags.Instance | BindingFlags.NonPublic)
                        .Invoke(bar, new object[] { new PaintEventArgs(g, bar.ClientRectangle) });
                // The ring of radius 380 round the screen's centre, 7 wide, from -40° to 39°: the thumb
                // covers its first 500/640, through 0° (screen 776, 400); the track shows at 35° (708, 616).
                Assert.Equal(ThemesManager.Theme.VAnimationScrollBarScrollColor.ToArgb(), screen.GetPixel(776 - 689, 400 - 150).ToArgb());
                Assert.Equal(ThemesManager.Theme.VAnimationScrollBarBaseColor.ToArgb(), screen.GetPixel(708 - 689, 616 - 150).ToArgb());
            }
        }

        [Fact]
        public void TableRowsAddedAfterTheRowsWereClearedDrawTheirText()
        {
            // As a running test's table: its rows are cleared and new ones added, all with the
            // table's one RowFont.
            ucTable table = new ucTable();
            // With no header, the single row fills the table's 60 px height.
            table.Size = new Size(300, 60);
            table.ColumnHeadHeight = 0;
            table.BackColor = Color.Black;
            table.AddColumn("A", 300);
            table.AddRow(60, "1");
            // Rows are added, all removed and then added again, the sequence under test.
            table.RemoveAllRows();
            table.AddRow(60, "88.8");
            table.SetCellText(0, 0, "88.8", Color.FromArgb(255, 0, 0));
            using (Form form = Host(table))
            using (Bitmap screen = new Bitmap(300, 60))
            {
                using (Graphics g = Graphics.FromImage(screen))
                    typeof(ucTable).GetMethod("OnPaint", BindingFlags.Instance | BindingFlags.NonPublic)
                        .Invoke(table, new object[] { new PaintEventArgs(g, table.ClientRectangle) });
                // More than 20 red pixels show that the new row's text was drawn in its cell
                // colour.
                int red = 0;
                for (int y = 0; y < screen.Height; y++)
                    for (int x = 0; x < screen.Width; x++)
                        if (screen.GetPixel(x, y).ToArgb() == Color.FromArgb(255, 0, 0).ToArgb()) red++;
                Assert.True(red > 20, "the new row's text in its colour");
            }
        }

        [Fact]
        public void LabelOnArcPutsItsImageAtTheEdgeAskedFor()
        {
            using (ucLabelOnArc label = new ucLabelOnArc())
            {
                // With a 20×20 image in an 80-high label, Bottom places it at y 80 − 20 = 60 and
                // Top at y 1; x is the 5 that is passed in.
                label.Size = new Size(200, 80);
                label.Image = new Bitmap(20, 20);
                label.InitImagePosition(5, VALDENOR.Windows.Helper.VerticalAlignment.Bottom);
                Assert.Equal(new Rectangle(5, 60, 20, 20), label.ImageRect);
                label.InitImagePosition(5, VALDENOR.Windows.Helper.VerticalAlignment.Top);
                Assert.Equal(new Rectangle(5, 1, 20, 20), label.ImageRect);
            }
        }

        /// <summary>
        /// One key press: a down followed by an up at the same point.
        /// </summary>
        static void Press(ucKeypad keypad, int x, int y)
        {
            Mouse(keypad, "OnMouseDown", x, y);
            Mouse(keypad, "OnMouseUp", x, y);
        }
    }
}
