/*
 * Finds plug-in applications among the DLL files in the apps folder, either by a direct LoadApps
 * call or on a background thread that replaces the shared static list and passes it to
 * OnApplicationsLoadFinished. A DLL is loaded only when its settings section marks it visible. The
 * first type in it implementing IApplication is instantiated and given its configured index. It is
 * kept if enabled, and the result is sorted by index.
 */
using System;
using System.Collections.Generic;

using System.IO;
using System.Reflection;
using System.Threading;

using SelreFen.IO.Profile;

namespace VALDENOR.App.Base
{
    public class Applications
    {
        public delegate void OnApplicationsLoadFinishedHandle(List<IApplication> apps);
        /// <summary>
        /// Invoked on the background loader thread rather than the caller's, so handlers that touch
        /// UI have to marshal back themselves.
        /// </summary>
        public static OnApplicationsLoadFinishedHandle OnApplicationsLoadFinished = null;

        private static List<IApplication> apps = new List<IApplication>();
        /// <summary>
        /// Only the background initializer replaces this list; calling LoadApps directly returns a
        /// new list and leaves this one unchanged.
        /// </summary>
        public static List<IApplication> Apps
        {
            get { return apps; }
        }

        public static void StartInitializer()
        {
            Thread thread = new Thread(new ThreadStart(OnAppInitializeProc));
            // As a background thread, an unfinished load does not keep the process alive at exit.
            thread.IsBackground = true;
            thread.Start();
        }

        private static void OnAppInitializeProc()
        {
            apps = LoadApps();

            if (OnApplicationsLoadFinished != null)
                OnApplicationsLoadFinished(apps);
        }

        public static List<IApplication> LoadApps()
        {
            iProfile profile = new iProfile(string.Format("{0}\\Applications.setting", VALDENOR.Core.FilePath.Apps));
            FileInfo[] filesInfo = null;
            string[] files;

            // A failure to read the folder leaves filesInfo null, so the method returns an empty
            // list instead of throwing.
            try
            {
                files = Directory.GetFiles(VALDENOR.Core.FilePath.Apps, "*.dll");
                DirectoryInfo di = new DirectoryInfo(VALDENOR.Core.FilePath.Apps);
                filesInfo = di.GetFiles("*.dll");
            }
            catch
            { }

            List<IApplication> appList = new List<IApplication>();

            if (filesInfo != null)
            {
                Type interfaceType = typeof(IApplication);

                foreach (FileInfo fi in filesInfo)
                {
                    // Drops only the last extension to form the settings section name, e.g.
                    // "Foo.Bar.dll" gives section "Foo.Bar".
                    int xIndex = fi.Name.LastIndexOf('.');
                    string name = xIndex != -1 ? fi.Name.Substring(0, xIndex) : fi.Name;

                    // Any failure for one DLL, such as an unparseable setting, a load error or a
                    // failed instantiation, skips only that DLL.
                    try
                    {
                        bool visible = bool.Parse(profile.GetValue(name, "Visible", false.ToString()));
                        IApplication IApp = null;

                        if (visible)
                        {
                            // Load time in milliseconds is only written to debug output.
                            int beginTimer = Environment.TickCount;
                            Assembly ass = Assembly.LoadFrom(fi.FullName);
                            int finalTimer = Environment.TickCount;

                            System.Diagnostics.Debug.WriteLine(string.Format("{0}:{1}", fi.FullName, finalTimer - beginTimer));

                            string fullName = string.Empty;

                            // GetInterfaces includes inherited interfaces, so subclasses of
                            // ApplicationBase match too; an abstract match makes CreateInstance
                            // throw and the DLL is skipped.
                            Type type = GetTypeInheritFromInterface(ass, interfaceType);

                            if (type != null)
                                fullName = type.FullName;
                            IApp = !string.IsNullOrEmpty(fullName) ? (IApplication)ass.CreateInstance(fullName) : null;

                            if (IApp != null)
                            {
                                // Falls back to "0", so unconfigured entries sort together at the
                                // front unless others use negative indexes.
                                IApp.Index = int.Parse(profile.GetValue(name, "Index", "0"));

                                if (IApp.Enable)
                                {
                                    appList.Add(IApp);
                                }
                            }
                        }
                    }
                    catch
                    { }
                }
            }

            // List.Sort is not stable, so apps sharing an index have no guaranteed order.
            appList.Sort(delegate(IApplication x, IApplication y) { return x.Index.CompareTo(y.Index); });
            return appList;
        }

        /// <summary>
        /// Compares Type identity, so a plug-in only matches if it binds to the same loaded
        /// IApplication type; GetTypes errors propagate to the caller's catch.
        /// </summary>
        private static Type GetTypeInheritFromInterface(Assembly assembly, Type interfaceType)
        {
            Type[] types = assembly.GetTypes();

            foreach (Type type in types)
            {
                Type[] interfaceTypes = type.GetInterfaces();

                if (interfaceTypes != null && interfaceTypes.Length > 0)
                {
                    foreach (Type inType in interfaceTypes)
                    {
                        if (inType == interfaceType)
                            return type;
                    }
                }
            }

            return null;
        }
    }
}
