/*
 * Summary of one instrument task that is serialized with protobuf-net. The list, search and paging
 * methods of InstrumentTableManager return it instead of the full DIInstrument. It implements
 * IDocumentItem, so task headers and TGroup objects can be shown through one interface. The Item*
 * properties only map onto the tagged properties and are not serialized themselves.
 */
using System;

using VALDENOR.Documenting.Common;

using ProtoBuf;

namespace VALDENOR.Documenting.DataInterface
{
    /// <summary>
    /// 任务头信息。任务列表显示内容包括：名称，序列号，备注，拥有人，位置， 设备型号，检测时间，更新时间及执行结果数目。
    /// </summary>
    [ProtoContract]
    public class DITTaskHeader : IDocumentItem
    {
        #region Private define
        /// <summary>
        /// Backing fields. Only the tagged properties below are serialized, not these fields
        /// directly.
        /// </summary>
        private Guid _id;       
        private String _name;
        private String _sn;
        private String _note;
        private String _owner;
        private String _location;
        private String _model;
        private CreationFlag _creationFlag;
        private InstrumentCategory _category;
        private DateTime _createTime;
        private DateTime _updateTime;
        private Int32 _resultCount;
        private Guid _groupID;
        private String _searchKey;
        #endregion

        /// <summary>
        /// IDocumentItem view of the header. ItemID, ItemName, ItemCategory, ItemCreationTime and
        /// ItemSN return the matching stored values.
        /// </summary>
        public Guid ItemID
        {
            get { return ID; }
        }

        public string ItemName
        {
            get { return Name; }
        }

        public InstrumentCategory ItemCategory
        {
            get { return Category; }
        }

        public DateTime ItemCreationTime
        {
            get { return CreateTime; }
        }

        public string ItemSN
        {
            get { return SN; }
        }

        /// <summary>
        /// A task has no child tasks or child groups, so both counts are fixed at 0; TGroup returns
        /// its real counts here.
        /// </summary>
        public Int32 ItemChildTaskCount
        {
            get { return 0; }
        }

        public Int32 ItemChildGroupCount
        {
            get { return 0; }
        }

        #region Public Property
        /// <summary>
        /// Tags 1 to 14 identify each value in the serialized data. Changing or reusing a number
        /// stops existing data from reading back into the right property, so a new property needs a
        /// new, unused tag.
        /// </summary>
        [ProtoMember(1)]
        public Guid ID
        {
            get { return _id; }
            set { _id = value; }
        }       

        [ProtoMember(2)]
        public String Name
        {
            get { return _name; }
            set { _name = value; }
        }

        [ProtoMember(3)]
        public String SN
        {
            get { return _sn; }
            set { _sn = value; }
        }

        [ProtoMember(4)]
        public String Note
        {
            get { return _note; }
            set { _note = value; }
        }

        [ProtoMember(5)]
        public String Owner
        {
            get { return _owner; }
            set { _owner = value; }
        }

        [ProtoMember(6)]
        public String Location
        {
            get { return _location; }
            set { _location = value; }
        }

        [ProtoMember(7)]
        public String Model
        {
            get { return _model; }
            set { _model = value; }
        }

        [ProtoMember(8)]
        public CreationFlag CreationFlag
        {
            get { return _creationFlag; }
            set { _creationFlag = value; }
        }

        [ProtoMember(9)]
        public InstrumentCategory Category
        {
            get { return _category; }
            set { _category = value; }
        }

        [ProtoMember(10)]
        public DateTime CreateTime
        {
            get
            {
                return _createTime;
            }
            set
            {
                _createTime = value;
            }
        }

        [ProtoMember(11)]
        public DateTime UpdateTime
        {
            get
            {
                return _updateTime;
            }
            set
            {
                _updateTime = value;
            }
        }

        /// <summary>
        /// Number of results shown for this task in a list; it is only carried here, not counted.
        /// </summary>
        [ProtoMember(12)]
        public Int32 ResultCount
        {
            get
            {
                return _resultCount;
            }
            set
            {
                _resultCount = value;
            }
        }

        /// <summary>
        /// Guid.Empty means the task is in no group, the same convention InstrumentTableManager
        /// checks before touching group counts.
        /// </summary>
        [ProtoMember(13)]
        public Guid GroupID
        {
            get
            {
                return _groupID;
            }
            set
            {
                _groupID = value;
            }
        }

        [ProtoMember(14)]
        public String SearchKey
        {
            get
            {
                return _searchKey;
            }
            set
            {
                _searchKey = value;
            }
        }
        #endregion

        /// <summary>
        /// Parameterless constructor that gives protobuf-net an instance to fill when
        /// deserializing.
        /// </summary>
        public DITTaskHeader() { }

        /// <summary>
        /// Copies every argument as given, with no checks, so callers must supply consistent values
        /// such as a real GroupID or Guid.Empty.
        /// </summary>
        public DITTaskHeader(Guid id, String name, String sn, String note, String owner, String location, String model, CreationFlag creationFlag,
            InstrumentCategory category, DateTime createTime, DateTime updateTime, Int32 resultCount, Guid groupID, String searchKey)
        {
            this.ID = id;

            this.Name = name;
            this.SN = sn;
            this.Note = note;
            this.Owner = owner;
            this.Location = location;
            this.Model = model;

            this.CreationFlag = creationFlag;

            this.Category = category;

            this.CreateTime = createTime;
            this.UpdateTime = updateTime;

            this.ResultCount = resultCount;

            this.GroupID = groupID;

            this.SearchKey = searchKey;
        }
    }
}
