/*
 * Declares a button control type that adds nothing to ucBaseControl beyond an empty parameterless
 * constructor.
 */
using VALDENOR.Windows.Helper;
using VALDENOR.Resources;
using VALDENOR.Resources.Themes;
using System.Windows.Forms;
namespace VALDENOR.Windows.Controls
{
    public class ucBaseButton:ucBaseControl
    {

        public ucBaseButton()
        {
        }

    }//end class
}//end namespace
