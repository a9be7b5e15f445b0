/*
 * Declares two callback types that take a string and return a bool.
 */
namespace VALDENOR.SDCControls.BaseComponent
{
    public delegate bool OnCopyValueTextEventHandler(string valueText);
    public delegate bool OnValueTappedHandler(string pV);
}
