/*
 * Applies a LanguageOption in two independent parts. When Language is set, it writes that
 * culture's LCID as CurLang under the current user's MUI key, but only if the value differs and
 * the culture is supported. When LanguageAppend is set, it merges the new comma-separated
 * languages into the General/Language list of the host profile under userdataPath, dropping
 * duplicates and optionally reordering the result. Any exception ends the whole update and is only
 * logged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using VALDENOR.Core;
using VALDENOR.Resources;
using System.Globalization;
using Microsoft.Win32;
using SelreFen.OS;
using VALDENOR.Core.Utility;
using SelreFen.IO.Profile;
using System.Text.RegularExpressions;


namespace App.Updater
{
    public class LanguageHelper
    {
        public static void UpdateLanguage(LanguageOption languageOption, string userdataPath)
        {
            if (languageOption == null)
            {
                return;
            }
            try
            {
                string language = languageOption.Language;
                if (!string.IsNullOrEmpty(language))
                {
                    #region Default Language
                    Log.WriteLine("Program", "Update Language...");

                    Splash.Entity.ShowMessage(Resources.GetString("Update_Language"));
                    RegistryKey mui = Registry.CurrentUser.OpenSubKey(@"\MUI", true);
                    int keyOld = (int)mui.GetValue("CurLang");
                    // new CultureInfo throws for an unknown name; that exception lands in the
                    // catch, so the append part below is skipped as well.
                    int keyNew = (new CultureInfo(language)).LCID;
                    if (keyOld != keyNew)
                    {
                        if (CultureInfoHelper.IsSupport(keyNew))
                        {
                            mui.SetValue("CurLang", keyNew);
                            Registry.CurrentUser.Flush();
                            //需要延时，必须有MUI->CurLang，并且Flush后，才能保证切换
                            System.Threading.Thread.Sleep(500);
                        }
                        else
                        {
                            Log.WriteLine("Program", "CultureInfo Not Support Language!");
                        }
                    }


                    Log.WriteLine("Program", "Update Language Complete !");
                    #endregion
                }
                #region Support Language Append
                if (!string.IsNullOrEmpty(languageOption.LanguageAppend))
                {
                    Log.WriteLine("Program", "Append New Languages...");

                    Splash.Entity.ShowMessage(Resources.GetString("Update_Language"));

                    List<string> languages = new List<string>();

                    iProfile profile = new iProfile(string.Format(@"{0}\{1}", userdataPath, FilePathHelper.AppHostProfile));
                    //old languages
                    languages.AddRange(profile.GetValue("General", "Language").Split(',').Select(x => x.Trim()));
                    //new languages
                    languages.AddRange(languageOption.LanguageAppend.Split(',').Select(x => x.Trim()));
                    // Only entries containing a word, a hyphen and a word, such as en-US, are
                    // kept; the pattern is unanchored, and blank items from an empty list are
                    // removed here too.
                    languages.RemoveAll(lan => !Regex.IsMatch(lan, @"\w+-\w+"));
                    if (languages.Count > 0)
                    {
                        List<string> uniqueLanguages = new List<string>();
                        // The first spelling of each language wins, compared case-insensitively,
                        // so languages already in the profile keep their places ahead of appended
                        // ones.
                        for (int index = 0; index < languages.Count; index++)
                        {
                            if (!uniqueLanguages.Exists(x => x.Equals(languages[index], StringComparison.OrdinalIgnoreCase)))//Remove duplicated;
                                uniqueLanguages.Add(languages[index]);
                        }
                        if (!string.IsNullOrEmpty(languageOption.LanguageOrder) && uniqueLanguages.Count > 1)
                        {
                            List<string> languageOrder = languageOption.LanguageOrder.Split(',').Select(x => x.Trim()).ToList();//List contains specifid element(s);

                            // OrderBy is stable: languages named in LanguageOrder come first in
                            // that order, and the rest get int.MaxValue and keep their relative
                            // order at the end. Example: de-DE,en-US,fr-FR with order en-US
                            // becomes en-US,de-DE,fr-FR.
                            uniqueLanguages = uniqueLanguages.OrderBy(lan =>
                            {
                                int index = languageOrder.FindIndex(x => x.Equals(lan, StringComparison.OrdinalIgnoreCase));
                                return index < 0 ? int.MaxValue : index;
                            }).ToList();
                            Log.WriteLine("Program", "Set Languages In Order !");
                        }
                        //set new languages
                        profile.SetValue("General", "Language", (string.Join(",", uniqueLanguages.ToArray())));
                    }

                    Log.WriteLine("Program", "Append Languages Complete !");
                }
                #endregion
            }
            catch (Exception ex)
            {
                Log.WriteLine("Program", "Update Language: " + ex.Message);
            }

        }
    }
}
