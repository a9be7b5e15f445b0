using System;
using System.Collections.Generic;
using System.Reflection;
using System.Xml;
using SelreFen.Application.Core;
using VALDENOR.Core.Settings;
using VALDENOR.FieldBus.HART;
using VALDENOR.FieldBus.HARTDD.Parser.Common;
using VALDENOR.FieldBus.HARTDD.Parser.Xml;
using VALDENOR.Resources;
using Xunit;

namespace VALDENOR.Tests {
    /// <summary>
    /// The language file that the build lays out has a text for every name that the code builds
    /// rather than passes to GetString: the enums' descriptions, the time-out units, the name
    /// constants and the pop-up menus' items.
    /// </summary>
    public class LanguageFileTests {
        [Fact]
        public void EveryNameTheCodeBuildsHasAText() {
            StringsManager.SetCurrentLanguage("en-US");
            Assembly program = typeof(StringsManager).Assembly;
            List<string> names = new List<string>(Enum.GetNames(typeof(TimeOutUnit)));
            foreach (Type type in program.GetTypes()) {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Public | BindingFlags.Static)) {
                    if (type.IsEnum && field.IsDefined(typeof(EnumDescriptionAttribute), false))
                        names.Add(((Enum)field.GetValue(null)).GetEnumDescription());
                    else if (field.IsLiteral && field.FieldType == typeof(string) && (type.Name == "StringKey" || type.Name == "StringKeys" || field.Name.StartsWith("MSG_")))
                        names.Add((string)field.GetValue(null));
                }
                // The menus name their items by string literals (ldstr) handed to PopMenuItem.
                foreach (MethodBase method in type.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly)) {
                    MethodBody body = method.GetMethodBody();
                    byte[] il = body == null ? new byte[0] : body.GetILAsByteArray();
                    for (int i = 0; i + 4 < il.Length; i++) {
                        if (il[i] != 0x72 || il[i + 4] != 0x70) continue;
                        string text;
                        try { text = type.Module.ResolveString(BitConverter.ToInt32(il, i + 1)); } catch (ArgumentException) { continue; }
                        if (text.StartsWith("Menu_")) names.Add(text);
                    }
                }
            }
            Assert.Contains("Menu_EditPageNumber", names);
            Assert.Contains("DateTimeInternal_OneWeek", names);
            Assert.Empty(names.FindAll(name => string.IsNullOrEmpty(StringsManager.GetString(name))));
        }

        /// <summary>
        /// The HART screens title each menu of a device's description, and list the service
        /// menu's items, by "HART_" and the menu's label.
        /// </summary>
        [Fact]
        public void EveryMenuOfTheDefaultHartDescriptionHasAText() {
            StringsManager.SetCurrentLanguage("en-US");
            XmlDocument doc = new XmlDocument();
            doc.Load(typeof(StringsManager).Assembly.GetManifestResourceStream("VALDENOR.DD.HartDDDevcie.xml"));
            List<Param> parameters; List<HARTCommand> commands; List<ResponseCode> codes; HartMenu root;
            Assert.True(XmlDevice.Parse(doc, HARTRev.REV_5, out parameters, out commands, out root, out codes));
            List<string> labels = new List<string>();
            Action<HartMenu> walk = null;
            walk = menu => {
                foreach (HartMenu child in menu.ChildMenuList)
                    if (child.MenuType == MenuType.Menu) { labels.Add(child.Label.Trim()); walk(child); }
            };
            walk(root);
            Assert.Contains("Re-range", labels);
            Assert.Empty(labels.FindAll(label => string.IsNullOrEmpty(StringsManager.GetString("HART_" + label))));
        }
    }
}
