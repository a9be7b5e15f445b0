using VALDENOR.Windows.Controls;

namespace VALDENOR.UI.Setup
{
    /// <summary>
    /// 设置页面板的基类：各设置页提供标题、返回处理和关闭时的清理。
    /// </summary>
    public class ucSetupPanel : ucPanel
    {
        /// <summary>
        /// Title shown for the page.
        /// </summary>
        public virtual string GetTitle()
        {
            return Text;
        }

        /// <summary>
        /// Handles a back request inside the page; true when the page handled it itself.
        /// </summary>
        public virtual bool Back()
        {
            return false;
        }

        /// <summary>
        /// Releases what the page holds when the setup screen closes.
        /// </summary>
        public virtual void DisposeOnClose()
        {
        }
    }
}
