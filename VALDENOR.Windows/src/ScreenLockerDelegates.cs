/*
 * Delegate types for screen-lock callbacks: one receives the new locked state, the other takes no
 * arguments.
 */
namespace VALDENOR.Windows
{
    public delegate void OnScreenLockChangedEventHandler(bool locked);
    public delegate void OnScreentLockPromptHandler();
}
