using System;
using System.IO;
using SelreFen.Resources.Strings;
using Xunit;

namespace VALDENOR.Tests {
    public class StringResourceTests {
        [Fact]
        public void CurrentLanguageGivesItsStringsAndNullForUnknownNamesAndOneWithoutAFileTheShippedOnes() {
            string root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(root);
            // The root element carries a display name and a LangName, and each String element maps
            // its Name to its text.
            File.WriteAllText(Path.Combine(root, "en-US.xml"),
                "<StringResource Name=\"English\" LangName=\"en-US\"><String Name=\"Warning\">Warning!</String></StringResource>");
            StringResourceManager manager = new StringResourceManager("file://" + root);
            manager.SetCurrentLanguage("en-US");
            Assert.Equal("Warning!", manager.GetString("Warning"));
            // An unknown name gives null, not an empty string or the name itself.
            Assert.Null(manager.GetString("NoSuchName"));
            Assert.Equal("en-US", manager.LoadStringResourceInfo("en-US").LangName);
            Assert.Equal("en-US", manager.CurrentStringResource.LangName);

            // A language without a file (lang/de-DE.xml) gets the shipped language's strings.
            manager = new StringResourceManager("file://" + root);
            manager.SetCurrentLanguage("de-DE");
            Assert.Equal("Warning!", manager.GetString("Warning"));
        }
    }
}
