/*
 * Shows the licence expiration form with a code that cannot be valid and checks it is refused. The
 * manager singleton is reset, enabled and given a date a day in the past so a password is needed,
 * and finally resets the dates so other tests start clean. The Done button is tapped through the
 * base control's non-public OnTap, and Close must leave the form visible while the password is
 * still needed.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using VALDENOR.Marketing.Authoriaztion;
using VALDENOR.UI.Setup.Service.Authorization;
using VALDENOR.Windows.Controls;
using VALDENOR.Windows.Helper;
using Xunit;

namespace VALDENOR.Tests
{
    /// <summary>
    /// The licence prompt the program shows at start, run under Xvfb.
    /// </summary>
    [Collection("AuthorizationExpiration")]
    public class AuthorizationExpirationFormTests
    {
        /// <summary>
        /// Reads a non-public instance field by name; it throws if no such field exists.
        /// </summary>
        static object Field(object owner, string name)
        {
            return owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);
        }

        [Fact]
        public void WrongAuthorizationCodeIsRefusedAndTheFormStaysOpen()
        {
            AuthorizationExpirationManager m = AuthorizationExpirationManager.Entity;
            m.ResetAllDate();
            m.Enable = true;
            m.SetSingleDate(0, DateTime.Today.AddDays(-1));
            try
            {
                Assert.True(m.IsNeedPassword);
                using (AuthorizationExpirationForm form = new AuthorizationExpirationForm(true))
                {
                    form.Show();
                    // The code is eight digits, so seven can never match.
                    form.AuthorizationCode = "1234567";
                    // OnTap is non-public, so reflection invokes it on the button with a gesture
                    // at 20, 20.
                    typeof(ucBaseControl).GetMethod("OnTap", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(Field(form, "btnDone"), new object[] { new GestureEventArgs(20, 20) });

                    Assert.NotEqual(DialogResult.OK, form.DialogResult);
                    // The box is marked and its text selected for typing again.
                    Assert.True(((ucTextBox)Field(form, "textBox")).TextSelected);
                    // Close does not close the form while the code is wrong.
                    form.Close();
                    Assert.True(form.Visible);
                    Assert.True(m.IsNeedPassword);
                }
            }
            finally
            {
                m.ResetAllDate();
            }
        }
    }
}
