/*
 * Exercises iProfile, a sectioned key/value settings file, in three ways: plain SetValue and
 * GetValue round trips, subclasses whose attributed properties are saved and loaded, and the
 * static parser for semicolon-separated Key=Value arguments. Each test writes to a new file in its
 * own new temp folder, so the tests share no state.
 */
using System;
using System.IO;
using SelreFen.IO.Profile;
using Xunit;

namespace VALDENOR.Tests {
    public class ProfileTests {
        /// <summary>
        /// The GUID folder does not exist yet, and the first SetValue creates it, as the later
        /// reads show.
        /// </summary>
        private static string TempFile() {
            return Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"), "Test.config");
        }

        [Fact]
        public void ValueWrittenIsReadBackAndMissingKeyGivesDefault() {
            string file = TempFile();
            // Separate instances write the two sections, so the second write must keep the first
            // section rather than replace the file.
            Assert.True(new iProfile(file).SetValue("General", "Brightness", 35));
            new iProfile(file).SetValue("Apps", "Visible", true);
            iProfile profile = new iProfile(file);
            // Section and key lookups ignore case, and values come back as text: 35 as "35" and
            // true as "True".
            Assert.Equal("35", profile.GetValue("general", "BRIGHTNESS", "20"));
            Assert.Equal("True", profile.GetValue("Apps", "Visible", "False"));
            Assert.Equal("20", profile.GetValue("General", "Missing", "20"));
            // Without a default, a missing section gives the empty string.
            Assert.Equal(string.Empty, profile.GetValue("NoSection", "Brightness"));
        }

        public class Settings : iProfile {
            public Settings(string file) : base(file) { }
            [iProfileBinding] public double Accuracy { get; set; }
            [iProfileBinding] public DayOfWeek Day { get; set; }
            /// <summary>
            /// This key has an explicit section and name, and the raw GetValue below reads it from
            /// exactly there.
            /// </summary>
            [iProfileKey(Section = "Measure", Key = "Decimals")] public int Decimals { get; set; }
        }

        [Fact]
        public void BoundPropertiesPersistAndMissingOnesKeepTheirValue() {
            string file = TempFile();
            new Settings(file) { Accuracy = 0.25, Day = DayOfWeek.Friday, Decimals = 5 }.Save();
            // The values set before Load differ from the saved ones, so the assertions prove that
            // Load overwrote them, including the enum.
            Settings loaded = new Settings(file) { Accuracy = 1, Day = DayOfWeek.Monday, Decimals = 4 };
            loaded.Load();
            Assert.Equal(0.25, loaded.Accuracy);
            Assert.Equal(DayOfWeek.Friday, loaded.Day);
            Assert.Equal("5", new iProfile(file).GetValue("Measure", "Decimals"));

            // A file that was never saved leaves the properties as they were set, so Accuracy
            // stays 1.
            Settings fresh = new Settings(TempFile()) { Accuracy = 1 };
            fresh.Load();
            Assert.Equal(1, fresh.Accuracy);
        }

        [Fact]
        public void GetValueFromReadsSemicolonSeparatedArguments() {
            string args = "ServicePath=\\Temp\\Update\\x;ShowResult=False;SN=A1,B2";
            // Key lookup ignores case. A value runs to the next semicolon, so commas inside it
            // stay, and an absent key gives the empty string.
            Assert.Equal("False", iProfile.GetValueFrom(args, "showresult"));
            Assert.Equal("A1,B2", iProfile.GetValueFrom(args, "SN"));
            Assert.Equal(string.Empty, iProfile.GetValueFrom(args, "RootPath"));
        }
    }
}
