/*
 * Sets the shared date-time profile and time zone from the system settings profile, then runs
 * MainForm until it closes.
 */
using System;
using System.Windows.Forms;

using VALDENOR.Core.Settings;
using SelreFen.Application.Core;

namespace App.ScreenSaver
{
	static class Program
	{
		/// <summary>
		/// 应用程序的主入口点。
		/// </summary>
		[MTAThread]
		static void Main()
		{
			DateTimeEx.Profile = SystemSettings.Profile;
			TimeZoneEx.Initialize(SystemSettings.Profile, true);

			Application.Run(new MainForm());
		}
	}
}
