/*
 * Plain data holder for the header of a quick-test result: the instrument's ID, name, serial
 * number and category, the operator, the execution time and a decimal symbol index. Every value is
 * set by the constructor except DecimalSymbolIndex, which stays 0 until assigned.
 */
namespace VALDENOR.Documenting.DataInterface.QuickTest
{
    using VALDENOR.Documenting.Common;
    using VALDENOR.Documenting.Instruments;
    using System;

    public class DIQuickTestResultHeader
    {
        private int _decimalSymbolIndex;
        public int DecimalSymbolIndex
        {
            get { return _decimalSymbolIndex; }
            set { _decimalSymbolIndex = value; }
        }

        // 仪表ID
        private Guid _ID;
        public Guid ID
        { get { return _ID; } set { _ID = value; } }

        private String _name;
        /// <summary>
        /// 仪表的名字
        /// </summary>
        public String Name
        { get { return _name; } set { _name = value; } }

        private String _sn;
        /// <summary>
        /// 仪表的出厂号码
        /// </summary>
        public String SN
        { get { return _sn; } set { _sn = value; } }

        private InstrumentCategory _category;
        /// <summary>
        /// 仪表的类别
        /// </summary>
        public InstrumentCategory Category
        { get { return _category; } set { _category = value; } }

        private string _operator;
        /// <summary>
        /// 压力的操作者
        /// </summary>
        public string Operator
        { get { return _operator; } set { _operator = value; } }

        private DateTime _executeDateTime;
        /// <summary>
        /// 执行日期
        /// </summary>
        public DateTime ExecuteDateTime
        { get { return _executeDateTime; } set { _executeDateTime = value; } }
        
        /// <summary>
        /// The person argument is stored as Operator and executeDate as ExecuteDateTime. There is
        /// no parameterless constructor, so every one of these six values is needed to create a
        /// header.
        /// </summary>
        public DIQuickTestResultHeader(Guid id, String name, String sn, InstrumentCategory category, String person, DateTime executeDate)
        {
            this.ID = id;
            this.Name = name;
            this.SN = sn;
            this.Category = category;
            this.Operator = person;
            this.ExecuteDateTime = executeDate;
        }
    }
}
