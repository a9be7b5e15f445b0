/*
 * Drives the main menu, the setup screens and the control centre's date picker by calling the
 * non-public OnTap handler and reading private fields through reflection. In the first test, a
 * Windows Forms timer on the test thread closes each modal form the taps open and records its type
 * name, so each tap returns. The first test then checks the names against one fixed order. The
 * second test moves the clock through the picker and checks that an expiry date moves by the same
 * days. Its finally block restores the clock and the expiry dates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using SelreFen.Application.Core;
using VALDENOR.Marketing.Authoriaztion;
using VALDENOR.Resources;
using VALDENOR.UI.Base;
using VALDENOR.UI.Base.SettingForms;
using VALDENOR.UI.Components;
using VALDENOR.UI.Setup;
using VALDENOR.Windows.Controls;
using VALDENOR.Windows.Helper;
using Xunit;

namespace VALDENOR.Tests
{
    /// <summary>
    /// The setup menu the main menu opens, and the date the control centre sets, run under Xvfb.
    /// </summary>
    [Collection("AuthorizationExpiration")]
    public class SetupMenuTests
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so each test sets the language before any
        /// form loads its strings.
        /// </summary>
        public SetupMenuTests()
        {
            // As the program's start does.
            StringsManager.SetCurrentLanguage(VALDENOR.Core.Helper.GetCurrentLanguageName());
        }

        /// <summary>
        /// Looks the field up only on the object's runtime type; an unknown name leaves a null
        /// FieldInfo, so the call throws.
        /// </summary>
        static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);
        }

        /// <summary>
        /// Looked up on ucBaseControl so that one call serves ucButton and ucListItem alike; an
        /// exception thrown by the handler arrives wrapped in TargetInvocationException.
        /// </summary>
        static void Tap(ucBaseControl control)
        {
            typeof(ucBaseControl).GetMethod("OnTap", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(control, new object[] { new GestureEventArgs(20, 20) });
        }

        [Fact]
        public void MainMenuOpensTheSetupMenuAndItOpensEachSetupScreen()
        {
            List<string> opened = new List<string>();
            // Each screen a tap opens modally is noted and closed from inside its own message loop.
            Timer closer = new Timer();
            closer.Interval = 50;
            closer.Tick += delegate
            {
                foreach (Form form in Application.OpenForms.Cast<Form>().ToArray())
                    if (form.Modal && form.Visible && form.DialogResult == DialogResult.None)
                    {
                        opened.Add(form.GetType().Name);
                        form.DialogResult = DialogResult.Cancel;
                    }
            };
            closer.Start();
            try
            {
                using (MainMenuForm menu = new MainMenuForm())
                {
                    menu.Show();
                    // This tap opens SetupForm modally; the timer records it first and cancels it.
                    Tap(Field<ucButton>(menu, "btnSetup"));
                }
                using (SetupForm setup = new SetupForm())
                {
                    setup.Show();
                    // The order of btnGroups fixes the order of the names after "SetupForm" in the
                    // expected list.
                    foreach (ucButton group in Field<ucButton[]>(setup, "btnGroups"))
                    {
                        Tap(group);
                        // Read again after every tap, because the tap replaces the page.
                        Control page = Field<Control>(setup, "_page");
                        // A ucSetupPanel page is shown in place and is never modal, so the timer
                        // would not see it.
                        if (page is ucSetupPanel)
                            opened.Add(page.GetType().Name);
                        foreach (ucListItem item in page.Controls.OfType<ucListItem>().ToArray())
                            Tap(item);
                    }
                }
            }
            finally
            {
                // Stopped here so that the timer does not tick into later tests.
                closer.Stop();
            }
            Assert.Equal(new[] { "SetupForm",
                "AccessPointsForm", "CloudLinkInfoForm",
                "SingleCaliForm", "MultiCaliForm", "CalibrationRecordMgrForm", "RepairRecordMgrForm", "PModuleHistoryForm",
                "PMOverRangeForm", "AutoZeroSettingForm", "UpdateSettingsForm", "MoreFuncForm",
                "BatteryManagementForm", "InformationPanel" }, opened.ToArray());
        }

        [Fact]
        public void DateSetInTheControlCenterMovesTheClockAndTheExpiryDates()
        {
            AuthorizationExpirationManager m = AuthorizationExpirationManager.Entity;
            m.ResetAllDate();
            m.Enable = true;
            // Example: if today is day D, slot 0 expires on D+60 and is expected at D+70 after the
            // clock moves.
            DateTime t0 = DateTime.Today.AddDays(60);
            m.SetSingleDate(0, t0);
            DateTime now = DateTimeEx.Now;
            DateTime target = now.Date.AddDays(10);
            try
            {
                using (ControlCenterForm center = new ControlCenterForm(null))
                {
                    center.Show();
                    Tap(Field<ucButton>(center, "btnDate"));
                    // The tap returns with the picker still open, and exactly one picker must be
                    // open.
                    EditDateForm picker = Application.OpenForms.OfType<EditDateForm>().Single();
                    Field<ucNumsSelect>(picker, "Num_Year").ResetRange(2020, 2048, target.Year);
                    Field<ucNumsSelect>(picker, "Num_Month").ResetRange(1, 12, target.Month);
                    // The day range follows the target month, so a target day such as 31 is always
                    // inside the range.
                    Field<ucNumsSelect>(picker, "Num_Day").ResetRange(1, DateTime.DaysInMonth(target.Year, target.Month), target.Day);
                    Tap(Field<ucIconButton>(picker, "btnOK"));

                    // Only the date is compared, because the picker does not set the time of day.
                    Assert.Equal(target, DateTimeEx.Now.Value.Date);
                    Assert.Equal(t0.AddDays(10), m.GetDateByNumber(0));
                    Assert.Equal(DateTime.MaxValue, m.GetDateByNumber(1));
                }
            }
            finally
            {
                // The clock goes back to the moment captured before the test, so the time the test
                // took is not added back.
                SystemClock.SetSystemTime(new DateTimeEx(now));
                m.ResetAllDate();
            }
        }
    }
}
