/*
 * Signature for handlers told of loading progress as a float percent.
 */
namespace App.Updater
{
    public delegate void OnPMLoadingProgressChangedEventHandler(float percent);
}
