/*
 * An identity transfer function registered as XferFunType.Switch: output equals input in both
 * directions, so values pass through unchanged.
 */
using VALDENOR.Module.Common;
using SelreFen.Conversion;

namespace VALDENOR.Module.Functions
{
    public class TSwitchXferFunction : TXferFunction
    {
        #region Public Method
        public TSwitchXferFunction() : base(XferFunType.Switch)
        { }
        public override double GetNominalOutput(double input)
        {
            return input;
        }
        public override double GetNominalInput(double output)
        {
            return output;
        }
        #endregion
    }
}
