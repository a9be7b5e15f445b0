/*
 * Registers the pressure unit converter as an application with a localized name and two menu
 * images. Open shows the converter form as a modal dialog and disposes it once the dialog closes.
 */
using VALDENOR.Windows.Forms;
using VALDENOR.Resources;
using System.Drawing;
using VALDENOR.App.Base;
using SelreFen.Application.Core;
using SelreFen.IO.Profile;
using VALDENOR.Core;

namespace VALDENOR.App.PressureUnitConverter
{
	public class PressureUnitConverterApp : ApplicationBase
	{
		public override string AppName { get { return StringsManager.GetString("App_PUnitConverter"); } }
		public override Image AppImage { get { return ImagesManager.Menu.UnitConverter; } }
		public override Image AppActiveImage { get { return ImagesManager.Menu.UnitConverterActive; } }

		public override void Open()
		{
			using(UnitConverterForm form = new UnitConverterForm())
			{
				form.ShowDialog();
			}
		}

		/// <summary>
		/// Nothing is reset here, so the converter's settings file keeps its stored values.
		/// </summary>
		public override void FactoryRestore(Roles role)
		{
		}
	}
}
