/*
 * Checks SDCMainForm's back navigation: after two menus are entered, each StepBack returns true
 * and leaves DialogResult unset, and a third StepBack with no menu left returns false and sets
 * Cancel.
 */
using System.Windows.Forms;
using SDCModule.SDCDrawClass;
using VALDENOR.SDCControls.Forms;
using Xunit;

namespace VALDENOR.Tests {
    public class SDCMainFormTests {
        [Fact]
        public void BackStepsToTheMenuAMenuWasOpenedFromThenClosesTheScreen() {
            // The form is a shared instance, so finally closes and disposes it.
            SDCMainForm form = SDCMainForm.SDCMainFormInstance;
            try {
                form.Show();
                form.EnterMenu(new SDCDrawMenu(null));
                form.EnterMenu(new SDCDrawMenu(null));

                Assert.True(form.StepBack());
                Assert.True(form.StepBack());
                Assert.Equal(DialogResult.None, form.DialogResult);
                Assert.False(form.StepBack());
                Assert.Equal(DialogResult.Cancel, form.DialogResult);
            } finally {
                form.Close();
                form.Dispose();
            }
        }
    }
}
