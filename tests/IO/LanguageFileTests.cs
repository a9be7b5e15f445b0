using System;
using System.Collections.Generic;
using System.Reflection;
using SelreFen.Application.Core;
using VALDENOR.Core.Settings;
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
    }
}
