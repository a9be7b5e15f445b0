/*
 * Diagnosis result holding a list of exceptions; the constructor stores the caller's list
 * reference without copying it.
 */
using System.Collections.Generic;

namespace SelreFen.Application.ExceptionV2
{
    public class MultiDiagnosisResult : IDiagnosisResult
    {
        public List<TException> Exceptions { get; private set; }

        public MultiDiagnosisResult(List<TException> exceptions)
        {
            this.Exceptions = exceptions;
        }
    }
}
