/*
 * Entry point: hides the taskbar and input panel, starts logging, runs ITool.InitializeSystem,
 * then runs the Main launcher form until it closes.
 */
using System;
using System.Windows.Forms;
using SelreFen.IO.Log;
using SelreFen.OS;

namespace Tool.MainBoardCheck
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [MTAThread]
        static void Main()
        {            
            Native.HideTaskBar();
            Native.HideIMPanel();

            #region Log
            LogHelper.Start();
            LogHelper.WriteInfo(typeof(Program), "Program Start!");
            #endregion

            ITool.InitializeSystem();
            
            Application.Run(new Main());
        }
    }
}
