/*
 * Builds a new DiagnosisLogger on each call from the directory, backup count, size limit and
 * append flag.
 */
using SelreFen.Conversion;

namespace VALDENOR.Diagnosis.Log
{
    public class DiagnosisLogManager
    {
        public static DiagnosisLogger GetLogger(string fileDir, int fileNum, long fileSize, bool isAppend) { return new DiagnosisLogger(fileDir, fileNum, fileSize, isAppend); }
    }
}
