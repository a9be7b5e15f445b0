/*
 * Carries one diagnosis error record: when it occurred, a numeric code, a message, its causes and
 * a suggested solution. DiagnosisLogger writes these five values as one line.
 */
using SelreFen.Application.Core;

namespace VALDENOR.Diagnosis.Log
{
    public class DiagnosisLog
    {
        private DateTimeEx _datetime;
        /// <summary>
        /// The timestamp can be set only through the constructor, while the code and text fields
        /// stay writable afterwards.
        /// </summary>
        public DateTimeEx Datetime { get { return _datetime; } private set { _datetime = value; } }

        private ushort _errorCode;
        public ushort ErrorCode { get { return _errorCode; } set { _errorCode = value; } }

        private string _errorMsg;
        public string ErrorMsg { get { return _errorMsg; } set { _errorMsg = value; } }

        private string _errorCauses;
        public string ErrorCauses { get { return _errorCauses; } set { _errorCauses = value; } }

        private string _errorSolution;
        public string ErrorSolution { get { return _errorSolution; } set { _errorSolution = value; } }

        public DiagnosisLog(DateTimeEx dt, ushort code, string msg, string causes, string solution)
        {
            _datetime = dt;
            _errorCode = code;
            _errorMsg = msg;
            _errorCauses = causes;
            _errorSolution = solution;
        }
    }
}
