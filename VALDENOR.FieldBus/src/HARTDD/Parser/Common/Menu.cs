namespace VALDENOR.FieldBus.HARTDD.Parser.Common
{
}
