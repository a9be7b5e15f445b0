/*
 * Renders a unit enumeration as text by trying, in turn, the base indexer's string for Value, then
 * the name in the HART unit table for that code, and finally the bare number.
 */
namespace VALDENOR.FieldBus.HARTDD.Parser.Common
{
    /// <summary>
    /// 表示一个单位枚举变量
    /// </summary>
    public class UnitEnumParam : EnumParam
    {
        public UnitEnumParam(string name, string label, ushort size, StoreType storeage) : base(name, label, size, storeage) { }

        public override string ToString()
        {
            string sen = this[this.Value];
            if (sen != null) return sen;

            VALDENOR.FieldBus.HARTDD.Parser.Common.HUnit hUnit = VALDENOR.FieldBus.HARTDD.Parser.Common.HUnits.GetUnitByCode((byte)Value);
            if (hUnit != null) return hUnit.Name;
            else return Value.ToString();
        }
    }
}
