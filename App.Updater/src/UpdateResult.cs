/*
 * Outcome of an update; None, the first member, is the default value.
 */
namespace App.Updater
{
    public enum UpdateResult
    {
        None,
        Fail,
        Success
    }
}
