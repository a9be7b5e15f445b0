/*
 * Lists the three modes for a record: view, new and edit.
 */
namespace VALDENOR.UI.Documenting.Creation
{
    public enum CreationMode
    {
        VIEW = 0,
        NEW = 1,
        EDIT = 2
    }
}
