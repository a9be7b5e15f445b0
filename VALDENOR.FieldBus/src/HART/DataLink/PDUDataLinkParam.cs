/*
 * Supplies fixed data-link retry settings through an explicit IRuntimeVariables implementation:
 * Retries always reads 1, ResponseRetries reads its field's initial 10, and both setters discard
 * assigned values.
 */
namespace VALDENOR.FieldBus.HART.DataLink
{
    public class PDUDataLinkParam : IRuntimeVariables
    {
        #region IRuntimeVariables 成员

        int IRuntimeVariables.Retries
        {
            get
            {
                return 1;
            }
            set
            {
            }
        }

        int _ResponseRetries = 10;
        int IRuntimeVariables.ResponseRetries
        {
            get
            {
                return _ResponseRetries;
            }
            set
            {
            }
        }

        #endregion


    }
}
