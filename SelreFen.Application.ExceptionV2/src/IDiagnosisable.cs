/*
 * Contract pairing an Execute that returns a diagnosis result with a DateTime property.
 */
using System;

namespace SelreFen.Application.ExceptionV2
{
    public interface IDiagnosisable
    {
        IDiagnosisResult Execute();
        DateTime NextExecutingTime { get; }
    }
}
