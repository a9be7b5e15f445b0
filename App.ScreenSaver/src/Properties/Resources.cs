/*
 * Exposes the assembly's embedded string resources through a ResourceManager built on first
 * access, plus a settable culture value.
 */
using System.ComponentModel;
using System.Resources;
using System.Globalization;

namespace App.ScreenSaver.Properties
{
	/// <summary>
	/// Provides access to string resources.
	/// </summary>
	internal class Resources
	{
		private static ResourceManager _resMgr;
		private static CultureInfo _resCulture;
		internal Resources()
		{
		}
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public static ResourceManager ResourceManager
		{
			get
			{
				// Built only on the first read; later reads return the same cached manager.
				if (object.ReferenceEquals(_resMgr, null))
				{
					ResourceManager temp1 = new ResourceManager("App.ScreenSaver.Properties.Resources", typeof(Resources).Assembly);
					_resMgr = temp1;
				}
				return _resMgr;
			}
		}
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public static CultureInfo Culture
		{
			get
			{
				return _resCulture;
			}
			set
			{
				_resCulture = value;
			}
		}
	}
}
