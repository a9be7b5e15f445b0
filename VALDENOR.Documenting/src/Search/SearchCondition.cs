/*
 * Holds the criteria for one search: the key strings, a category with its enable flag, an execute
 * flag with its own enable flag, and creation and update times. It is a plain holder, since the
 * constructor only assigns each argument to a get/set property and nothing is checked or copied.
 * The enable flags sit beside the values they pair with, and only code that reads them decides how
 * they are combined.
 */
using VALDENOR.Documenting.Common;

namespace VALDENOR.Documenting.Search
{
    public class SearchCondition
    {
        private string[] _searchKeys;
        private bool _isCategoryEnable;
        private InstrumentCategory _category;
        private bool _isExtcuteEnable;
        private bool _isExecute;
        private DateTimeInternal _creationTime;
        private DateTimeInternal _updateTime;

        /// <summary>
        /// In this parameter list isExecute comes before isExecuteEnable, while isCategoryEnable
        /// comes before category, so callers passing arguments by position must watch the order.
        /// The keys array is stored by reference.
        /// </summary>
        public SearchCondition(string[] keys, bool isCategoryEnable, InstrumentCategory category, bool isExecute, bool isExecuteEnable, DateTimeInternal creationTime, DateTimeInternal updateTime)
        {
            SearchKeys = keys;
            IsCategoryEnable = isCategoryEnable;
            Category = category;
            IsExecute = isExecute;
            IsExtcuteEnable = isExecuteEnable;
            CreationTime = creationTime;
            UpdateTime = updateTime;
        }

        public string[] SearchKeys
        {
            get { return _searchKeys; }
            set { _searchKeys = value; }
        }
        public bool IsCategoryEnable
        {
            get { return _isCategoryEnable; }
            set { _isCategoryEnable = value; }
        }
        public InstrumentCategory Category
        {
            get { return _category; }
            set { _category = value; }
        }
        public bool IsExtcuteEnable
        {
            get { return _isExtcuteEnable; }
            set { _isExtcuteEnable = value; }
        }
        public bool IsExecute
        {
            get { return _isExecute; }
            set { _isExecute = value; }
        }
        public DateTimeInternal CreationTime
        {
            get { return _creationTime; }
            set { _creationTime = value; }
        }
        public DateTimeInternal UpdateTime
        {
            get { return _updateTime; }
            set { _updateTime = value; }
        }

    }
}
