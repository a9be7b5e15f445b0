/*
 * Tests the message popups of GlobalPopupManager and the NumericBox number editor.
 * ShowMessagePopup blocks its caller, so each test calls it on a background thread and finds the
 * popup by polling Application.OpenForms. Taps on a popup go through Invoke, so they run on the
 * thread that owns the popup. The editor gets digits through its private key handler and is closed
 * with its Done button.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using VALDENOR.UI.Components;
using VALDENOR.UI.Components.PopupForms;
using VALDENOR.Windows.Controls;
using VALDENOR.Windows.Helper;
using Xunit;

namespace VALDENOR.Tests
{
    /// <summary>
    /// The popups of GlobalPopupManager and the number editor, run under Xvfb.
    /// </summary>
    public class UIComponentsTests
    {
        static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);
        }

        /// <summary>A touch on the button, as the touch panel reports it.</summary>
        static void Tap(ucBaseControl button)
        {
            // Looked up on the runtime type of the button and invoked with a gesture at (20, 20).
            button.GetType().GetMethod("OnTap", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(button, new object[] { new GestureEventArgs(20, 20) });
        }

        /// <summary>
        /// Polls up to 250 times at 20 ms, about 5 s, and returns the first open IMessagePopup, or
        /// null.
        /// </summary>
        static IMessagePopup OpenPopup()
        {
            for (int i = 0; i < 250; i++)
            {
                foreach (Form form in Application.OpenForms)
                    if (form is IMessagePopup) return (IMessagePopup)form;
                Thread.Sleep(20);
            }
            return null;
        }

        [Fact]
        public void MessagePopupOnThePopupThreadReturnsTheButtonTapped()
        {
            GlobalPopupManager.Start();
            // Waits up to 5 s for the popup thread to be ready before anything is shown.
            Assert.True(GlobalPopupManager.InitializedEvent.WaitOne(5000, false));
            DialogResult result = DialogResult.None;
            // A background thread, so it cannot keep the test process alive if it never returns.
            Thread caller = new Thread(() => result = GlobalPopupManager.ShowMessagePopup(
                "Delete the gauge?", "Gauge", MessageBoxButtons.YesNo, MessageBoxIcon.Question));
            caller.IsBackground = true;
            caller.Start();

            IMessagePopup popup = OpenPopup();
            Assert.NotNull(popup);
            Assert.False(GlobalPopupManager.NoPopup);
            // The caller waits while the popup, on its own thread, takes the tap.
            Assert.False(caller.Join(200));
            popup.Invoke((MethodInvoker)delegate { Tap(Field<ucIconButton>(popup, "btnOK")); });

            Assert.True(caller.Join(5000));
            // For YesNo buttons, btnOK answers Yes.
            Assert.Equal(DialogResult.Yes, result);
            Assert.True(GlobalPopupManager.NoPopup);
        }

        [Fact]
        public void PopupClosedByItsIdStopsTheWaitWithoutAnAnswer()
        {
            // The same id lets a second call reach this popup.
            Guid id = Guid.NewGuid();
            // Starts as OK, so the check for None proves the call returned and overwrote it.
            DialogResult result = DialogResult.OK;
            Thread caller = new Thread(() => result = GlobalPopupManager.ShowMessagePopup(
                id, "Stop the test?", "Test", MessageBoxButtons.OKCancel, MessageBoxIcon.Question));
            caller.IsBackground = true;
            caller.Start();
            Assert.NotNull(OpenPopup());

            // As the data logger does when its run ends while the question is open.
            GlobalPopupManager.CreateOrUpdateMessagePopup(id, false, "", "", MessageBoxButtons.OKCancel, MessageBoxIcon.Question, 8000, false);
            // The waiting call must return within 5 s after the popup with its id is updated.
            Assert.True(caller.Join(5000));
            Assert.Equal(DialogResult.None, result);
        }

        [Fact]
        public void NumberEditorRefusesAValueOutOfRangeAndAcceptsOneInside()
        {
            // Limits 0 to 100, so the typed 150 is out of range.
            NumericBox box = new NumericBox();
            box.LowLimit = 0;
            box.HighLimit = 100;
            int accepted = 0;
            // Counts only the results reported as accepted.
            box.ModalessFormResult = (entity, result) => { if (result) accepted++; };
            // The keypad's private handler takes the key text and a Keys value.
            MethodInfo key = typeof(NumericBox).GetMethod("numericKeyPad_OnPadKeyPressed", BindingFlags.Instance | BindingFlags.NonPublic);
            ucButton done = Field<ucButton>(box, "btnDone");

            foreach (string c in new[] { "1", "5", "0" })
                key.Invoke(box, new object[] { c, Keys.None });
            Tap(done);
            // The refused value reports nothing, and the editor stays open.
            Assert.Equal(0, accepted);
            Assert.False(box.IsDisposed);

            // The refused text stays selected, so the next digits replace it.
            foreach (string c in new[] { "4", "2" })
                key.Invoke(box, new object[] { c, Keys.None });
            Tap(done);
            Assert.Equal(1, accepted);
            // The new digits replaced 150 completely, so the value is 42 and not 15042.
            Assert.Equal(42, box.Value);
        }

        [Fact]
        public void NumberEditorPadDrawsAndTakesAKeyPressedOnIt()
        {
            NumericBox box = new NumericBox();
            box.Show();
            ucNumericKeyPad pad = Field<ucNumericKeyPad>(box, "numericKeyPad");
            // Draws the pad once into a bitmap before the press is sent.
            using (Bitmap shot = new Bitmap(pad.Width, pad.Height))
                pad.DrawToBitmap(shot, pad.ClientRectangle);
            // "4": the digit grid's second row, first column.
            MouseEventArgs press = new MouseEventArgs(MouseButtons.Left, 1, 240, 120, 0);
            // Down, then up, in the order a real press sends them.
            foreach (string name in new[] { "OnMouseDown", "OnMouseUp" })
                typeof(ucNumericKeyPad).GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(pad, new object[] { press });
            Tap(Field<ucButton>(box, "btnDone"));
            // The pressed key reaches the value after Done is tapped.
            Assert.Equal(4, box.Value);
        }
    }
}
