namespace VALDENOR.FieldBus.HARTDD.Parser.Common
{
    /// <summary>
    /// A request item written "name(info)" in the device description: the parameter is sent to ask
    /// for information about it, and a reply never writes back into it.
    /// </summary>
    public class InfoDataItem : DataItem
    {
        public InfoDataItem(Param param)
            : base(param)
        {
        }

        public override bool SetValue(byte[] bigEndianBytes, int startIndex)
        {
            return DataParam != null;
        }
    }
}
