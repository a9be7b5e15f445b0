/*
 * Drives the apps the loader finds in its Apps folder, and the pressure unit converter form,
 * through private members reached by reflection. Field reads a private instance field. Tap calls a
 * control's OnTap with a gesture at (20, 20), as a tap would. The converter tests set
 * UnitConverterConfig's statics before each form is built. What a form writes back there outlives
 * it and is read by the next form.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using VALDENOR.App.Base;
using SelreFen.Application.Core;
using VALDENOR.App.PressureUnitConverter;
using VALDENOR.Core;
using VALDENOR.UI.Components;
using VALDENOR.Windows.Controls;
using VALDENOR.Windows.Helper;
using Xunit;

namespace VALDENOR.Tests
{
    /// <summary>
    /// The applications as the program loads them from its Apps folder, and the pressure unit
    /// converter's form, run under Xvfb.
    /// </summary>
    public class AppsTests
    {
        /// <summary>
        /// GetField returns null for a misspelt or missing name, and the cast call then throws.
        /// </summary>
        static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);
        }

        static void Tap(ucBaseControl button)
        {
            button.GetType().GetMethod("OnTap", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(button, new object[] { new GestureEventArgs(20, 20) });
        }

        [Fact]
        public void LoaderListsTheFourAppsOfTheAppsFolderInIndexOrder()
        {
            // The Apps folder as the build lays it out beside the program.
            string built = Path.Combine(Path.Combine(Path.Combine(SelreFen.OS.Utility.StartupPath, ".."), ".."), Path.Combine("out", "Apps"));
            // Copies every built app file into FilePath.Apps, overwriting older copies, before the
            // loader scans that folder.
            Directory.CreateDirectory(FilePath.Apps);
            foreach (string file in Directory.GetFiles(built))
                File.Copy(file, Path.Combine(FilePath.Apps, Path.GetFileName(file)), true);

            // Only the full type names are compared, and in the order LoadApps returns them.
            List<string> names = Applications.LoadApps().ConvertAll(app => app.GetType().FullName);

            Assert.Equal(new[] {
                "VALDENOR.App.HARTCommunicator.HARTCommunicatorApp",
                "VALDENOR.App.PressureUnitConverter.PressureUnitConverterApp",
                "VALDENOR.App.LeakTest.LeakTestApp",
                "VALDENOR.App.PSVTest.PressureSafetyValveTestApp" }, names);
        }

        /// <summary>
        /// The converter with bar, psi, kPa and atm, reading 1 in bar, kept as its settings keep them.
        /// </summary>
        static UnitConverterForm OpenConverter()
        {
            // Reading 1 at index 0, with units 1134, 1133, 1139 and 1141 for rows 0 to 3, so row 0
            // shows 1 bar.
            UnitConverterConfig.CurrentIndex = 0;
            UnitConverterConfig.CurrentValue = 1;
            UnitConverterConfig.UnitID1 = 1134;
            UnitConverterConfig.UnitID2 = 1133;
            UnitConverterConfig.UnitID3 = 1139;
            UnitConverterConfig.UnitID4 = 1141;
            return new UnitConverterForm();
        }

        static double Row(UnitConverterForm form, int row)
        {
            // A row's value is parsed back from the text of its button in _btnValues.
            return double.Parse(Field<ucButton[]>(form, "_btnValues")[row].Text);
        }

        [Fact]
        public void ConverterShowsOneBarInPsiAndKPa()
        {
            using (UnitConverterForm form = OpenConverter())
            {
                Assert.Equal(1, Row(form, 0), 6);
                // 1 bar shows as 14.50377377 psi and 100 kPa, matched to six decimals.
                Assert.Equal(14.50377377, Row(form, 1), 6);
                Assert.Equal(100, Row(form, 2), 6);
            }
        }

        [Fact]
        public void ConverterRefusesAnEmptyEntryAndTakesANumber()
        {
            using (UnitConverterForm form = OpenConverter())
            {
                // Tapping the first value button opens a NumericBox, found among the open forms;
                // the last match is kept.
                form.GetType().GetMethod("btnValue_Tapped", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(form, new object[] { Field<ucButton>(form, "btnValue1"), EventArgs.Empty });
                NumericBox box = null;
                foreach (Form open in Application.OpenForms)
                    if (open is NumericBox) box = (NumericBox)open;
                Assert.NotNull(box);

                // An empty entry leaves the box open and row 1 at its 1-bar value.
                Field<ucTextBox>(box, "textBox").Text = string.Empty;
                Tap(Field<ucButton>(box, "btnDone"));
                Assert.False(box.IsDisposed);
                Assert.Equal(14.50377377, Row(form, 1), 6);

                // Entering 2 converts from 2 bar: 2 × 14.50377377 = 29.00754754 psi and 200 kPa,
                // and 2 is stored as CurrentValue.
                Field<ucTextBox>(box, "textBox").Text = "2";
                Tap(Field<ucButton>(box, "btnDone"));
                Assert.Equal(29.00754754, Row(form, 1), 6);
                Assert.Equal(200, Row(form, 2), 6);
                Assert.Equal(2, UnitConverterConfig.CurrentValue);
            }
        }

        [Fact]
        public void ReadingKeptAfterTheReferenceRowsUnitChangesAndTheConverterIsLeft()
        {
            using (UnitConverterForm form = OpenConverter())
            {
                // Row 0's unit button opens a ucUnitHalfForm; selecting unit 1139 and firing
                // Unit_Tapped switches that row to kPa.
                Tap(Field<ucButton>(form, "btnUnit1"));
                ucUnitHalfForm units = null;
                foreach (Form open in Application.OpenForms)
                    if (open is ucUnitHalfForm) units = (ucUnitHalfForm)open;
                Assert.NotNull(units);
                Field<ucUnit>(units, "Unit").SelectedUnit = Units.GetUnitById(1139);
                units.GetType().GetMethod("Unit_Tapped", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(units, new object[] { units, EventArgs.Empty });
                // btnMenu leaves the converter, and the settings it writes carry the changed unit
                // and reading to the next form.
                form.GetType().GetMethod("btnMenu", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, null);
            }
            // The next start shows the same reading: 1 bar as 100 kPa in the changed row.
            using (UnitConverterForm form = new UnitConverterForm())
            {
                // Nothing is reset before this form, so it starts from what the first one left.
                Assert.Equal(100, Row(form, 0), 6);
                Assert.Equal(14.50377377, Row(form, 1), 6);
            }
        }
    }
}
