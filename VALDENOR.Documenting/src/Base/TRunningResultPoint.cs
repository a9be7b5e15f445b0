/*
 * Abstract base that holds a running point and makes each subclass supply the result point that
 * goes with it.
 */
namespace VALDENOR.Documenting.Base
{
    public abstract class TRunningResultPoint
    {
        private TRunningPoint _runningPoint;
        public abstract TResultPoint ResultPoint { get; }
        public TRunningPoint RunningPoint
        {
            get { return _runningPoint; }
            set { _runningPoint = value; }
        }

        public TRunningResultPoint(TRunningPoint runningPoint)
        {
            RunningPoint = runningPoint;
        }
    }
}
