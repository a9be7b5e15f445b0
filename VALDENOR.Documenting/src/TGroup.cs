/*
 * A node in the tree of groups that tasks are filed under. It records its parent ID, level, and
 * counts of child groups and child tasks. It implements IDocumentItem so it can be listed
 * alongside DITTaskHeader items. Nothing in this class changes the counts; InstrumentTableManager
 * raises and lowers ChildTaskCount as tasks are added, moved and deleted.
 */
using System;
using VALDENOR.Documenting.Common;

namespace VALDENOR.Documenting
{
    public class TGroup : IDocumentItem
    {
        /// <summary>
        /// Shared root instance. Guid.Empty serves as both its own ID and its parent ID, matching
        /// the Guid.Empty that InstrumentTableManager treats as no group. Its level and counts are
        /// 0 and both times are DateTime.MinValue.
        /// </summary>
        public static TGroup RootGroup = new TGroup(Guid.Empty, CreationFlag.Local, "Root", 0, Guid.Empty, 0, 0, DateTime.MinValue, DateTime.MinValue);

        private Guid _id;
        private CreationFlag _creationFlag;
        private String _name;
        private UInt16 _level;
        private Guid _parentGroupID;
        private Int32 _childGroupCount;
        private Int32 _childTaskCount;
        private DateTime _creationTime;
        private DateTime _updateTime;

        public Guid ItemID
        {
            get { return ID; }
        }

        public string ItemName
        {
            get { return Name; }
        }

        /// <summary>
        /// Always reports the Group category, so a mixed list of IDocumentItem can tell groups from
        /// tasks, which report their instrument category.
        /// </summary>
        public InstrumentCategory ItemCategory
        {
            get { return InstrumentCategory.Group; }
        }

        public DateTime ItemCreationTime
        {
            get { return CreationTime; }
        }

        /// <summary>
        /// Groups have no serial number, so this is always an empty string.
        /// </summary>
        public string ItemSN
        {
            get { return string.Empty; }
        }

        public Int32 ItemChildTaskCount
        {
            get { return ChildTaskCount; }
        }

        public Int32 ItemChildGroupCount
        {
            get { return ChildGroupCount; }
        }

        public Guid ID
        {
            get
            {
                return _id;
            }

            set
            {
                _id = value;
            }
        }

        public CreationFlag CreationFlag
        {
            get
            {
                return _creationFlag;
            }

            set
            {
                _creationFlag = value;
            }
        }

        public String Name
        {
            get
            {
                return _name;
            }

            set
            {
                _name = value;
            }
        }

        /// <summary>
        /// Depth in the tree; RootGroup sits at level 0.
        /// </summary>
        public UInt16 Level
        {
            get
            {
                return _level;
            }

            set
            {
                _level = value;
            }
        }        

        public Guid ParentGroupID
        {
            get
            {
                return _parentGroupID;
            }

            set
            {
                _parentGroupID = value;
            }
        }

        public Int32 ChildGroupCount
        {
            get
            {
                return _childGroupCount;
            }

            set
            {
                _childGroupCount = value;
            }
        }

        /// <summary>
        /// Adjusted by InstrumentTableManager with +1 or -1 on task add, move and delete; it is not
        /// recounted from the table.
        /// </summary>
        public Int32 ChildTaskCount
        {
            get
            {
                return _childTaskCount;
            }

            set
            {
                _childTaskCount = value;
            }
        }

        public DateTime CreationTime
        {
            get
            {
                return _creationTime;
            }

            set
            {
                _creationTime = value;
            }
        }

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
        /// New local group: a fresh Guid, zero child counts, and the current time as both creation
        /// and update time.
        /// </summary>
        public TGroup(string name, UInt16 level, Guid parentID)
            : this(Guid.NewGuid(), CreationFlag.Local, name, level, parentID, 0, 0, DateTime.Now, DateTime.Now)
        { }

        /// <summary>
        /// Same as above but with a caller-chosen CreationFlag instead of Local.
        /// </summary>
        public TGroup(string name, CreationFlag creationFlag, UInt16 level, Guid parentID)
            : this(Guid.NewGuid(), creationFlag, name, level, parentID, 0, 0, DateTime.Now, DateTime.Now)
        { }

        /// <summary>
        /// Sets every field exactly as given; the two shorter constructors and RootGroup all go
        /// through here.
        /// </summary>
        public TGroup(Guid id, CreationFlag creationFlag, String name, UInt16 level, Guid parentID, Int32 childGroupCount, Int32 childTaskCount, DateTime creationTime, DateTime updateTime)
        {
            this.ID = id;
            this.CreationFlag = creationFlag;
            this.Name = name;
            this.Level = level;
            this.ParentGroupID = parentID;
            this.ChildGroupCount = childGroupCount;
            this.ChildTaskCount = childTaskCount;
            this.CreationTime = creationTime;
            this.UpdateTime = updateTime;
        }
    }
}
