/*
 * Delegate type for handlers that take a parent Control and return nothing.
 */
using System.Windows.Forms;

namespace VALDENOR.UI.Components
{
    public delegate void OnCallControlCenterEventHandler(Control parent);
}
