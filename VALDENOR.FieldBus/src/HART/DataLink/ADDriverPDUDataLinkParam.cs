namespace VALDENOR.FieldBus.HART.DataLink
{
    /// <summary>
    /// Runtime settings of the AD5700 driver link: the PDU link settings under the name
    /// ADDriverPDUDataLink uses.
    /// </summary>
    public class ADDriverPDUDataLinkParam : PDUDataLinkParam
    {
    }
}
