/*
 * Holds the free-text criteria for a fuzzy task search, namely name, serial, owner, location and
 * note, plus a dictionary keyed by operator name. It can be built from plain strings or from the
 * interface-data key DITaskFuzzySearchKey.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace VALDENOR.Documenting.Search
{
    public class TaskFuzzySearchKey
    {
        private string _name;
        private string _SN;
        private string _owner;
        private string _location;
        private string _note;

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public string SN
        {
            get { return _SN; }
            set { _SN = value; }
        }

        public string Owner
        {
            get { return _owner; }
            set { _owner = value; }
        }

        public string Location
        {
            get { return _location; }
            set { _location = value; }
        }

        public string Note
        {
            get { return _note; }
            set { _note = value; }
        }

        /// <summary>
        /// ToString reads only the keys, and the int values are not used in this class. The public
        /// constructor starts it empty, but the interface-data constructor may set it to null.
        /// </summary>
        private Dictionary<string, int> _operatorDic = null;

        public Dictionary<string, int> OperatorDic
        {
            get { return _operatorDic; }
            set { _operatorDic = value; }
        }

        public TaskFuzzySearchKey(string name, string sn, string owner, string location, string note)
        {
            this.Name = name;
            this.SN = sn;
            this.Owner = owner;
            this.Location = location;
            this.Note = note;
            this.OperatorDic = new Dictionary<string, int>();
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            if (!String.IsNullOrEmpty(Name))
                sb.AppendFormat("{0}\u00A0", this.Name);
            if (!String.IsNullOrEmpty(SN))
                sb.AppendFormat("{0}\u00A0", this.SN);
            if(!String.IsNullOrEmpty(Owner))
                sb.AppendFormat("{0}\u00A0", this.Owner);
            if(!String.IsNullOrEmpty(Location))
                sb.AppendFormat("{0}\u00A0", this.Location);
            if (!String.IsNullOrEmpty(Note))
                sb.AppendFormat("{0}\u00A0", this.Note);
            if (OperatorDic != null && OperatorDic.Keys != null && OperatorDic.Keys.Count > 0)
            {
                foreach (string operatorName in OperatorDic.Keys)
                    sb.AppendFormat("{0}\u00A0", operatorName);
            }
            return sb.ToString();
        }

        public TaskFuzzySearchKey(VALDENOR.Documenting.DataInterface.Search.DITaskFuzzySearchKey diInfo)
        {
            this.Name = diInfo.Name;
            this.SN = diInfo.SN;
            this.Owner = diInfo.Owner;
            this.Location = diInfo.Location;
            this.Note = diInfo.Note;
            // Assigns the same dictionary instance rather than a copy, so later changes to the
            // operators through either key show in both.
            this.OperatorDic = diInfo.OperatorDic;
        }
    }
}
