using VALDENOR.Windows.Helper;

namespace VALDENOR.Windows.Controls
{
    partial class ucListBox
    {
        /// <summary>
        /// The row style a new list box starts with: the detail arrow at each row's tail.
        /// </summary>
        public static readonly ListItemStyle DefaultItemStyle = ListItemStyle.Next;
    }
}
