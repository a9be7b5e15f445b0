/*
 * Sets up font linking and loads bundled font files at startup, and routes program exit through a
 * delegate that other code can assign.
 */
using System;
using System.Collections.Generic;
using VALDENOR.Core.Platform;
using SelreFen.OS;

namespace VALDENOR.Core
{
    public class ApplicationEx
    {
        /// <summary>
        /// While this stays null, Exit does nothing and returns false; whoever assigns it decides
        /// both the exit behaviour and the returned result.
        /// </summary>
        public static Func<bool, bool> ExitFunc = null;

        public static void InitializeFonts()
        {
            // Font links are written only when they are not already enabled: five families are
            // linked to simsun.ttc in the font folder, and the registry is then saved.
            if (!FontManager.FontLinkMethodsEnabled)
            {
                var p = new Dictionary<string, string>();
                p.Add(@"Lucida Sans Unicode", string.Format(@"{0}\simsun.ttc,NSimSun", FilePath.Font));
                p.Add(@"Tahoma", string.Format(@"{0}\simsun.ttc,NSimSun", FilePath.Font));
                p.Add(@"Arial Narrow", string.Format(@"{0}\simsun.ttc,NSimSun", FilePath.Font));
                p.Add(@"Arial", string.Format(@"{0}\simsun.ttc,NSimSun", FilePath.Font));
                p.Add(@"Bitstream Vera Sans Mono", string.Format(@"{0}\simsun.ttc,NSimSun", FilePath.Font));
                FontManager.SetRegFontLink(p);
                PlatformHelper.SaveRegistry();
            }


            // Runs in both branches, so the bundled fonts are loaded even when the links already
            // existed.
            FontManager.AddFontResources(FilePath.Font);
        }

        /// <summary>
        /// 退出程序。
        /// </summary>
        public static bool Exit(bool bShowExplorer)
        {
            if (ExitFunc != null)
                return ExitFunc(bShowExplorer);

            return false;
        }
    }
}
