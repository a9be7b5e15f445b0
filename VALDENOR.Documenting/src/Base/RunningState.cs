/*
 * Declares the callback signature used to hand a new RunningState value to subscribers.
 */
using VALDENOR.Documenting.Common;

namespace VALDENOR.Documenting.Base
{
    public delegate void OnRunningStateChangedEventHandler(RunningState state);
}
