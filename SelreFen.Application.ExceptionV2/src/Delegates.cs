/*
 * Callback signatures the exception manager calls from its worker thread; the log callback's flag
 * is true for added exceptions and false for removed ones.
 */
using System.Collections.Generic;

namespace SelreFen.Application.ExceptionV2
{
    public delegate void LogExceptionHandler(List<TException> exceptions, bool isAdded);
    public delegate void OnExceptionDiagnosedHandler(List<TException> exceptions);
    public delegate void OnExceptionPromptedHandler(List<TException> exceptions);
    public delegate void OnExeptionDiagnosingStatusChangedHandlder(bool diagnosed);
}
