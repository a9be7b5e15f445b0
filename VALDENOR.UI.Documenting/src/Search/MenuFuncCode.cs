/*
 * Declares the function codes Reset and Ok for the search settings menu.
 */
namespace VALDENOR.UI.Documenting.Search
{
    /// <summary>
    /// 搜索设置菜单的功能码
    /// </summary>
    internal enum MenuFuncCode
    {
        Reset,
        Ok
    }
}
