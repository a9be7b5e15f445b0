/*
 * Defines the step actions and callback signatures used to report moves between running points,
 * changes of a point's reading index, and changes of its tapped state.
 */
using VALDENOR.Documenting.Common;

namespace VALDENOR.Documenting.Base
{
    public enum RunningPointActionType
    {
        ToNext, ToPrevious, Stop, Start
    }

    /// <summary>
    /// Carries the list that raised it, the current and previous points, and the action that caused
    /// the move.
    /// </summary>
    public delegate void RunningPointChangedHandler(
        TRunningPointList sender,
        TRunningPoint curPoint,
        TRunningPoint prePoint, 
        RunningPointActionType changedType);

    public delegate void RunningPointReadingIndexChangedHandler(
        TRunningPoint processRunningPoint,
        int readingIndex,
        RunningPointActionType changedType);

    public delegate void TappingPointTappedStateChangedHandler(
        TRunningPoint processRunningPoint,
        bool tapped);
}
