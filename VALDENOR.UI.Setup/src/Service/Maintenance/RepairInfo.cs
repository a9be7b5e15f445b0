/*
 * Holds one repair record: a short summary, the operator, the repair date and the full content,
 * keyed by a Guid. The Guid is assigned as soon as an instance is constructed, and ToString
 * returns it, so the Guid is what identifies the record as text.
 */
using System;

namespace VALDENOR.UI.Setup.Service.Maintenance
{
    public class RepairInfo
    {
        private Guid _id;
        public Guid Id
        {
            get
            {
                return this._id;
            }
            set
            {
                this._id = value;
            }
        }
        private string _briefInfo;
        public string BriefInfo
        {
            get
            {
                return this._briefInfo;
            }
            set
            {
                this._briefInfo = value;
            }
        }
        private string _operator;
        public string Operator
        {
            get
            {
                return this._operator;
            }
            set
            {
                this._operator = value;
            }
        }
        private DateTime _repairDate;
        public DateTime RepairDate
        {
            get
            {
                return this._repairDate;
            }
            set
            {
                this._repairDate = value;
            }
        }
        private string _repairContent;
        public string RepairContent
        {
            get
            {
                return this._repairContent;
            }
            set
            {
                this._repairContent = value;
            }
        }

        /// <summary>
        /// Every instance starts with a fresh random Id. The four-argument constructor chains here,
        /// so it gets one too. A deserializer that sets Id after construction replaces it with the
        /// stored value.
        /// </summary>
        public RepairInfo()
        {
            _id = Guid.NewGuid();
        }

        /// <summary>
        /// Calls this() first so the Id exists before the other fields are filled. The person
        /// argument is stored as Operator.
        /// </summary>
        public RepairInfo(string briefInfo, string person, DateTime date, string content)
            : this()
        {
            _briefInfo = briefInfo;
            _operator = person;
            _repairDate = date;
            _repairContent = content;
        }

        /// <summary>
        /// Returns only the Id, so comparisons by text ignore every other field. A profile's Delete
        /// matches items this way, so two RepairInfo objects with the same Id count as the same
        /// entry.
        /// </summary>
        public override string ToString()
        {
            return Id.ToString();
        }
    }
}
