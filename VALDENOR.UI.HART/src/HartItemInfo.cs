namespace VALDENOR.UI.HART
{
    /// <summary>
    /// 菜单项信息
    /// </summary>
    public class HartItemInfo
    {
        /// <summary>
        /// 菜单项名称
        /// </summary>
        public string Name { get; private set; }
        /// <summary>
        /// 菜单项显示名称
        /// </summary>
        public string Label { get; private set; }
        /// <summary>
        /// 是否是菜单
        /// </summary>
        public bool IsMenu { get; private set; }

        /// <summary>
        /// 菜单项扩展参数
        /// </summary>
        public object Tag { get; set; }

        /// <summary>
        /// 是否可编辑
        /// </summary>
        public bool IsCanEdit { get; set; }

        /// <summary>
        /// 菜单项初始化
        /// </summary>
        /// <param name="name">菜单项名称</param>
        /// <param name="label">菜单项显示名称</param>
        /// <param name="isMenu">是否是菜单</param>
        public HartItemInfo(string name, string label, bool isMenu)
        {
            // Name, label and menu flag are fixed at construction; only Tag and IsCanEdit change
            // later.
            Name = name;
            Label = label;
            IsMenu = isMenu;
            // Editability starts equal to the menu flag, so menus begin editable and plain items
            // do not until a caller changes it.
            IsCanEdit = isMenu;
            Tag = null;
        }

    }
}
