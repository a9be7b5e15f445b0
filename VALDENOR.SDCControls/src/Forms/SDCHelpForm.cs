namespace VALDENOR.SDCControls.Forms
{
    /// <summary>
    /// Shows the help text of an SDC item under the item's label.
    /// </summary>
    public class SDCHelpForm : SDCMessageForm
    {
        public SDCHelpForm(string help, string label)
            : base()
        {
            this.DisableStatusButton = true;
            this.Title = label;
            this.Message = help;
        }
    }
}
