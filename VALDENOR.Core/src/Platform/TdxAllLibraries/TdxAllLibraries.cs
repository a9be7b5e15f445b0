namespace VALDENOR.Core.Platform.TdxAllLibraries
{
    /// <summary>
    /// The board library bindings of namespace TdxAllLibraries under the name the main program uses.
    /// </summary>
    class TdxCommon : global::TdxAllLibraries.TdxCommon
    {
    }

    class update_imx7 : global::TdxAllLibraries.update_imx7
    {
    }
}
