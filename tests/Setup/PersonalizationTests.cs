/*
 * Tests language and theme personalization. Scpi feeds a command and then a query into the shared
 * ScpiListener's buffer with a ReplyClient that keeps the last reply and signals an event. The
 * language test writes a one-string zh-CN resource next to the resources assembly, sets the
 * language over SCPI, reads it back from the host profile, applies it as the start does and checks
 * a form's title. The other tests check the language list and theme name stored in the profiles,
 * and finally blocks restore en-US and Dark.
 */
using System;
using System.IO;
using System.Text;
using System.Threading;
using SelreFen.Comm.Core;
using SelreFen.IO.Profile;
using SelreFen.Protocols.SCPI;
using VALDENOR.Core;
using VALDENOR.Core.Settings;
using VALDENOR.Resources;
using VALDENOR.Resources.Themes;
using VALDENOR.SCPI;
using VALDENOR.UI.Components;
using VALDENOR.UI.Setup.Power;
using Xunit;

namespace VALDENOR.Tests
{
    /// <summary>
    /// Language and theme: each choice is stored in the profiles and taken by the program's start
    /// (Program.Main sets both before the first screen). Run under Xvfb.
    /// </summary>
    public class PersonalizationTests : IClassFixture<HartModemPort>
    {
        class ReplyClient : IClient
        {
            /// <summary>
            /// Only the last reply is kept; a second one replaces the first.
            /// </summary>
            public string Reply;
            /// <summary>
            /// Set by each Send and reset when a wait on it returns.
            /// </summary>
            public readonly AutoResetEvent Replied = new AutoResetEvent(false);
            public void Send(string message) { Send(Encoding.UTF8.GetBytes(message)); }
            public void Send(byte[] bytes) { Reply = Encoding.UTF8.GetString(bytes); Replied.Set(); }
        }

        /// <summary>Sends the command, then the query, which the listener runs after it.</summary>
        static string Scpi(string command, string query)
        {
            // Registers the application commands before each use of the listener.
            SCPICommand.InitialApplicationCommands();
            ReplyClient client = new ReplyClient();
            // Each line ends with \n, which ends a command in the buffer.
            ScpiListener.Entity.WriteToCommandBuffer(Encoding.UTF8.GetBytes(command + "\n"), client);
            ScpiListener.Entity.WriteToCommandBuffer(Encoding.UTF8.GetBytes(query + "\n"), client);
            // Waits up to 10 s; the message names the query left unanswered.
            Assert.True(client.Replied.WaitOne(10000), "no reply to " + query);
            return client.Reply;
        }

        [Fact]
        public void LanguageSetOverScpiIsStoredAndTheStartShowsItsStrings()
        {
            string file = Path.Combine(Path.GetDirectoryName(typeof(StringsManager).Assembly.Location), "lang", "zh-CN.xml");
            // A minimal resource holding only Battery_Title, enough for the battery form's title.
            File.WriteAllText(file, "<StringResource Name=\"Chinese\" LangName=\"zh-CN\"><String Name=\"Battery_Title\">电池</String></StringResource>");
            try
            {
                // The second parameter 0: no reboot.
                Assert.Equal("zh-CN", Scpi("SYST:LANG zh-CN,0", "SYST:LANG?").Trim());
                // Stored as General/CurrentLanguage in VALDENOR.Host; the null default makes a
                // missing key fail the check.
                Assert.Equal("zh-CN", new iProfile(FilePath.Profiles + "\\VALDENOR.Host").GetValue("General", "CurrentLanguage", null));

                // Applies the stored name the way the start does, which switches the strings.
                StringsManager.SetCurrentLanguage(Helper.GetCurrentLanguageName());
                Assert.True(StringsManager.IsSimplifiedChinese);
                using (BatteryManagementForm form = new BatteryManagementForm(false))
                {
                    form.Show();
                    Assert.Equal("电池", ((ucTitleBar)typeof(BatteryManagementForm).GetField("titleBar", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(form)).Title);
                }
            }
            finally
            {
                // Restores both the stored and the active language before removing the file.
                Helper.SetCurrentLanguageName("en-US");
                StringsManager.SetCurrentLanguage("en-US");
                File.Delete(file);
            }
        }

        [Fact]
        public void LanguageListSetOverScpiIsKeptApartFromTheCurrentLanguage()
        {
            try
            {
                Assert.Equal("en-US,zh-CN", Scpi("SYST:LANG:CONF \"en-US,zh-CN\"", "SYST:LANG:CONF?").Trim());
                // Setting the list again leaves the current language at en-US.
                Assert.Equal("en-US", Scpi("SYST:LANG:CONF \"en-US,zh-CN\"", "SYST:LANG?").Trim());
                // Where App.Updater appends languages to the list.
                Assert.Equal("en-US,zh-CN", new iProfile(FilePath.Profiles + "\\VALDENOR.Host").GetValue("General", "Language", null));
            }
            finally
            {
                VALDENORHost.Language = "en-US";
            }
        }

        [Fact]
        public void ThemeChoiceIsStoredAndTheStartLoadsIt()
        {
            try
            {
                // Setting the property writes Theme to SystemSettings.config.
                SystemSettings.SelectedThemeName = "Light";
                Assert.Equal("Light", new iProfile(FilePath.Profiles_Config + "\\SystemSettings.config").GetValue("General", "Theme", null));
                ThemeResourceManager.CurrentThemeName = SystemSettings.SelectedThemeName;
                // The stored name Light loads the theme whose Name is Default.
                Assert.Equal("Default", ThemesManager.Theme.Name);
            }
            finally
            {
                SystemSettings.SelectedThemeName = "Dark";
                ThemeResourceManager.CurrentThemeName = SystemSettings.SelectedThemeName;
            }
            // Checked after restoring: Dark loads a theme named Dark.
            Assert.Equal("Dark", ThemesManager.Theme.Name);
        }
    }
}
