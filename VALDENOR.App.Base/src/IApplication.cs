/*
 * Contract every plug-in DLL implements so the loader can order it by Index, filter it by Enable,
 * and open or factory-restore it.
 */
using System;

using System.Drawing;
using SelreFen.Application.Core;

namespace VALDENOR.App.Base
{
    public interface IApplication
    {
        string AppName { get; }
        Image AppImage { get; }
        Image AppActiveImage { get; }
        void Open();
        int Index { get; set; }
        bool Enable { get; }
        void FactoryRestore(Roles role);
    }
}
