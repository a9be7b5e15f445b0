/*
 * A page grid whose checked-dictionary value is the row value itself, with one type serving both
 * generic arguments.
 */
namespace VALDENOR.Windows.Controls
{
    public class ucPageGrid<T> : ucGenericPageGrid<T, T>
    {
        public ucPageGrid() : base()
        {
        }

        protected override T GetCheckedDictionaryValue(T value)
        {
            return value;
        }
    }
}
