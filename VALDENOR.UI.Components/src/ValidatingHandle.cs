/*
 * Delegate type taking any number of doubles through params and returning bool.
 */
namespace VALDENOR.UI.Components
{
    public delegate bool ValidatingHandle(params double[] value);
}
