/*
 * Protobuf data-interface form of the switch transfer function, adding nothing to DIXferFunction
 * and converting implicitly to and from TSwitchXferFunction.
 */
using VALDENOR.Module.Common;
using VALDENOR.Module.Functions;
using ProtoBuf;

namespace VALDENOR.Documenting.DataInterface.XFerFunction
{
    [ProtoContract]
    public class DISwitchXferFunction : DIXferFunction
    {
        public DISwitchXferFunction()
        {
        }

        public DISwitchXferFunction(XferFunType functionType):base(functionType)
        {
        }
        /// <summary>
        /// Returns a new default TSwitchXferFunction, and no value from diInfo is read.
        /// </summary>
        public static implicit operator TSwitchXferFunction(DISwitchXferFunction diInfo)
        {
            return new TSwitchXferFunction();
        }
        /// <summary>
        /// Only FunType is carried over, passed through the base constructor.
        /// </summary>
        public static implicit operator DISwitchXferFunction(TSwitchXferFunction info)
        {
            return new DISwitchXferFunction(info.FunType);
        }
    }
}
