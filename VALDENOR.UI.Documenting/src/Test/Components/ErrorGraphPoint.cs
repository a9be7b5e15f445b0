/*
 * Holds one point of the error graph: an error value, the X position as a percent of the plot
 * width, and the process direction that picks its curve color.
 */
using VALDENOR.Documenting.Common;

namespace VALDENOR.UI.Documenting.Test.Components
{
    public struct ErrorGraphPoint
    {
        public const int XScale = 100;
        private double _error;
        private double _xPercent;
        private ProcessDirection _processDirection;

        #region Property

        public double Error
        {
            get { return _error; }
            set { _error = value; }
        }

        public double XPercent
        {
            get { return _xPercent; }
            set { _xPercent = value; }
        }

        public ProcessDirection ProcessDirection
        {
            get { return _processDirection; }
            set { _processDirection = value; }
        }

        /// <summary>
        /// True only for ProcessDirection.UP; ucErrorGraph uses it to choose between the up and
        /// down curve pens and brushes.
        /// </summary>
        public bool IsUp { get { return ProcessDirection == ProcessDirection.UP; } }
        #endregion
        #region ctor
        public ErrorGraphPoint(double error, double percent, ProcessDirection dir)
        {
            _error = error;
            _xPercent = percent;
            _processDirection = dir;
        }
        #endregion
    }
}
