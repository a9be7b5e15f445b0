using System.Runtime.CompilerServices;

// App.InitialRegistry and Tools.ScreenCheck are programs of their own and call the internal TdxAllLibraries bindings (update_imx7).
[assembly: InternalsVisibleTo("App.InitialRegistry")]
[assembly: InternalsVisibleTo("Tools.ScreenCheck")]
// App.Updater sleeps through SelreFen.Protocols.OSThread.
[assembly: InternalsVisibleTo("App.Updater")]
