using System.Runtime.CompilerServices;

// App.InitialRegistry, Tools.ScreenCheck and Tool.MBoardCheck are programs of their own and call the internal TdxAllLibraries bindings (update_imx7).
[assembly: InternalsVisibleTo("App.InitialRegistry")]
[assembly: InternalsVisibleTo("Tools.ScreenCheck")]
[assembly: InternalsVisibleTo("Tool.MBoardCheck")]
// App.Updater sleeps through SelreFen.Protocols.OSThread.
[assembly: InternalsVisibleTo("App.Updater")]
