/*
 * Serializable search key built from an instrument's name, serial number, owner, location and
 * note, plus a dictionary of operator names. ToString flattens these into one text separated by
 * non-breaking spaces. The implicit operators convert to and from the working TaskFuzzySearchKey
 * and map null to null in both directions.
 */
using VALDENOR.Documenting.Common;
using VALDENOR.Documenting.DataInterface.Instruments;
using VALDENOR.Documenting.DataInterface.XFerFunction;
using VALDENOR.Documenting.Instruments;
using VALDENOR.Documenting.Search;
using VALDENOR.Module.Functions;
using System.Collections.Generic;
using System.Text;

namespace VALDENOR.Documenting.DataInterface.Search
{
    [ProtoBuf.ProtoContract]
    public class DITaskFuzzySearchKey
    {
        #region 字段

        private string _name = null;
        private string _SN = null;
        private string _owner = null;
        private string _location = null;
        private string _note = null;

        #endregion 字段
        #region 属性

        [ProtoBuf.ProtoMember(1)]
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        [ProtoBuf.ProtoMember(2)]
        public string SN
        {
            get { return _SN; }
            set { _SN = value; }
        }

        [ProtoBuf.ProtoMember(3)]
        public string Owner
        {
            get { return _owner; }
            set { _owner = value; }
        }

        [ProtoBuf.ProtoMember(4)]
        public string Location
        {
            get { return _location; }
            set { _location = value; }
        }

        [ProtoBuf.ProtoMember(5)]
        public string Note
        {
            get { return _note; }
            set { _note = value; }
        }

        /// <summary>
        /// 操作者Dic
        /// </summary>
        private Dictionary<string, int> _operatorDic = null;
        /// <summary>
        /// 操作者Dic
        /// </summary>
        [ProtoBuf.ProtoMember(6, IsRequired = true, OverwriteList = true)]
        public Dictionary<string, int> OperatorDic
        {
            // OverwriteList makes protobuf-net replace the dictionary's contents when reading,
            // instead of adding to an existing dictionary. IsRequired makes the member written
            // even when it holds its default.
            get
            {
                return _operatorDic;
            }
            set
            {
                _operatorDic = value;
            }
        }        

        #endregion 属性
        #region 方法

        /// <summary>
        /// Leaves OperatorDic null, unlike the field-taking constructor, which starts it as an
        /// empty dictionary.
        /// </summary>
        public DITaskFuzzySearchKey()
        { }
        public DITaskFuzzySearchKey(string name, string sn, string owner, string location, string note)
        {
            this.Name = name;
            this.SN = sn;
            this.Owner = owner;
            this.Location = location;
            this.Note = note;
            this.OperatorDic = new Dictionary<string, int>();
        }

        /// <summary>
        /// Appends each non-empty text field in fixed order, each followed by a non-breaking space
        /// (U+00A0), then every operator name; the dictionary's int values are ignored. Example:
        /// Name "A", an empty SN and Owner "B" with no operators give "A", a separator, "B" and a
        /// trailing separator.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            if (!string.IsNullOrEmpty(this.Name))
                sb.AppendFormat("{0}\u00A0", this.Name);
            if (!string.IsNullOrEmpty(this.SN))
                sb.AppendFormat("{0}\u00A0", this.SN);
            if (!string.IsNullOrEmpty(this.Owner))
                sb.AppendFormat("{0}\u00A0", this.Owner);
            if (!string.IsNullOrEmpty(this.Location))
                sb.AppendFormat("{0}\u00A0", this.Location);
            if (!string.IsNullOrEmpty(this.Note))
                sb.AppendFormat("{0}\u00A0", this.Note);

            // Operator names follow in the dictionary's enumeration order.
            if (this.OperatorDic != null && this.OperatorDic.Keys != null && this.OperatorDic.Keys.Count > 0)
                foreach (string oper in this.OperatorDic.Keys)
                    sb.AppendFormat("{0}\u00A0", oper);

            return sb.ToString();
        }

        #endregion 方法
        #region 互操作方法

        /// <summary>
        /// Copies each field from the working key; OperatorDic is taken as info provides it.
        /// </summary>
        public DITaskFuzzySearchKey(VALDENOR.Documenting.Search.TaskFuzzySearchKey info)
        {
            this.Name = info.Name;
            this.SN = info.SN;
            this.Owner = info.Owner;
            this.Location = info.Location;
            this.Note = info.Note;
            this.OperatorDic = info.OperatorDic;
        }

        /// <summary>
        /// Null stays null, so an absent key remains absent after conversion.
        /// </summary>
        public static implicit operator VALDENOR.Documenting.Search.TaskFuzzySearchKey(DITaskFuzzySearchKey diInfo)
        {
            if (diInfo == null)
                return null;
            else
                return new VALDENOR.Documenting.Search.TaskFuzzySearchKey(diInfo);
        }

        public static implicit operator DITaskFuzzySearchKey(VALDENOR.Documenting.Search.TaskFuzzySearchKey info)
        {
            if (info == null)
                return null;
            else
                return new DITaskFuzzySearchKey(info);
        }

        #endregion 互操作方法
    }
}
