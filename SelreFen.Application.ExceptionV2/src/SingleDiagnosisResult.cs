/*
 * Diagnosis result wrapping one exception, assigned in the constructor through a private setter.
 */
namespace SelreFen.Application.ExceptionV2
{
    public class SingleDiagnosisResult : IDiagnosisResult
    {
        public TException Exception { get; private set; }
        public SingleDiagnosisResult(TException exception)
        {
            this.Exception = exception;
        }
    }
}
