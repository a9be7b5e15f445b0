/*
 * Empty base type for the single and multiple diagnosis results.
 */
namespace SelreFen.Application.ExceptionV2
{
    public class IDiagnosisResult
    {
    }
}
