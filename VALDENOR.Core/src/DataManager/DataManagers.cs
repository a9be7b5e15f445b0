/*
 * Builds the list of data views shown by the data manager. StartInitializer scans this assembly
 * once for concrete IDataView classes that are not applications, creates one instance of each, and
 * keeps those that are visible. Each read of Views returns a new list: those cached views, plus
 * every loaded application that implements IDataView and is visible at that moment. Applications
 * are found by reflection through a static Apps property, so applications loaded after startup
 * still appear.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace VALDENOR.Core.DataManager
{
    /// <summary>
    /// 所有数据视图：本程序中实现 IDataView 的类（各建一个实例）加上已加载的应用中实现 IDataView 的应用。
    /// StartInitializer 之前 Views 为 null。
    /// </summary>
    public static class DataManagers
    {
        // 应用由 App.Base（VALDENOR.App.Base.Applications.Apps）加载，按名称取用，Core 不依赖 App.Base。
        private const string APPLICATIONS = "VALDENOR.App.Base.Applications";
        private const string APP_INTERFACE = "VALDENOR.App.Base.IApplication";

        private static List<IDataView> _views = null;
        private static object locker = new object();

        public static List<IDataView> Views
        {
            get
            {
                // The field is read once into a local, so a concurrent StartInitializer can't
                // change the list while it is being copied.
                List<IDataView> views = _views;
                if (views == null)
                    return null;
                // The copy protects the cached list from callers and from the appends below.
                List<IDataView> all = new List<IDataView>(views);
                ICollection apps = LoadedApps();
                if (apps != null)
                {
                    // Copying to an array first means the loop walks a snapshot, not the live
                    // application collection.
                    object[] items = new object[apps.Count];
                    apps.CopyTo(items, 0);
                    foreach (object app in items)
                    {
                        IDataView view = app as IDataView;
                        if (view != null && view.DMVisible)
                            all.Add(view);
                    }
                }
                return all;
            }
        }

        private static ICollection LoadedApps()
        {
            // The type is looked up by name in this assembly. If it is absent, or has no public
            // static Apps property, the result is null and only the built-in views are returned.
            Type applications = typeof(DataManagers).Assembly.GetType(APPLICATIONS);
            PropertyInfo apps = applications == null ? null : applications.GetProperty("Apps", BindingFlags.Public | BindingFlags.Static);
            return apps == null ? null : apps.GetValue(null, null) as ICollection;
        }

        public static void StartInitializer()
        {
            lock (locker)
            {
                // A second call returns without rebuilding, so each built-in view is constructed
                // only once.
                if (_views != null)
                    return;
                List<IDataView> views = new List<IDataView>();
                Type appInterface = typeof(DataManagers).Assembly.GetType(APP_INTERFACE);
                foreach (Type type in typeof(DataManagers).Assembly.GetTypes())
                {
                    // Application types are skipped here because they are added from their loaded
                    // instances in Views. Creating them here as well would give a second, separate
                    // instance.
                    if (!type.IsClass || type.IsAbstract || !typeof(IDataView).IsAssignableFrom(type) || (appInterface != null && appInterface.IsAssignableFrom(type)))
                        continue;
                    // Only classes with a public parameterless constructor can be created; any
                    // others are silently left out.
                    ConstructorInfo ctor = type.GetConstructor(Type.EmptyTypes);
                    if (ctor == null)
                        continue;
                    IDataView view = (IDataView)ctor.Invoke(null);
                    // Built-in views are checked for DMVisible once, here. Applications are
                    // checked on every Views read.
                    if (view.DMVisible)
                        views.Add(view);
                }
                _views = views;
            }
        }
    }
}
