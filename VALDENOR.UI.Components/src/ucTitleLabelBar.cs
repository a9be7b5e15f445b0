namespace VALDENOR.UI.Components
{
    /// <summary>
    /// Title bar that only shows its title: a ucTitleBar held in the plain label style.
    /// </summary>
    public class ucTitleLabelBar : ucTitleBar
    {
        public ucTitleLabelBar()
        {
            Style = TitleBarStyle.ControlCenter;
        }
    }
}
