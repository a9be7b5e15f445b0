/*
 * Holds the task search filter settings (key text, category filter, executed-state filter,
 * creation and update ranges) and ties them to one profile config file. The path is handed to the
 * iProfile base, and the seven properties carry iProfileBinding. Callers normally share the static
 * SearchSettings instance.
 */
using SelreFen.IO.Profile;
using VALDENOR.Documenting.Search;
using VALDENOR.Documenting.Common;
using VALDENOR.Core;

namespace VALDENOR.UI.Documenting.Search
{
    public class TaskSearchSettings : iProfile
    {
        #region Public

        /// <summary>
        /// The base path joins FilePath.Profiles_Task and "SearchSettings.config" with a backslash,
        /// so every instance points at the same file whatever arguments it gets. isCateGoryEnable
        /// sets IsCategoryEnable, and isExecuteEnable sets IsExtcuteEnable.
        /// </summary>
        public TaskSearchSettings(string searchKey, bool isCateGoryEnable, InstrumentCategory category, bool isExecuteEnable, bool isExecute, DateTimeInternal creationTime, DateTimeInternal updateTime)
            :base(string.Format("{0}\\{1}.config",FilePath.Profiles_Task,"SearchSettings"))
        {
            SearchKey = searchKey;
            IsCategoryEnable = isCateGoryEnable;
            Category = category;
            IsExtcuteEnable = isExecuteEnable;
            IsExecute = isExecute;
            CreationDateTime = creationTime;
            UpdateTime = updateTime;
        }

        #endregion

        #region PublicProperty

        /// <summary>
        /// Accepts any string, including null, with no trimming or checking.
        /// </summary>
        [iProfileBinding]
        public string SearchKey
        {
            get { return _searchKey; }
            set { _searchKey = value; }
        }

        /// <summary>
        /// Stored separately from Category, so switching this off leaves Category's value
        /// untouched.
        /// </summary>
        [iProfileBinding]
        public bool IsCategoryEnable
        {
            get { return _isCategoryEnable; }
            set { _isCategoryEnable = value; }
        }

        [iProfileBinding]
        public InstrumentCategory Category
        {
            get { return _category; }
            set { _category = value; }
        }

        /// <summary>
        /// Works like IsCategoryEnable but for IsExecute: each flag is kept on its own, and this
        /// class never changes one when the other is set.
        /// </summary>
        [iProfileBinding]
        public bool IsExtcuteEnable
        {
            get { return _isExtcuteEnable; }
            set { _isExtcuteEnable = value; }
        }

        [iProfileBinding]
        public bool IsExecute
        {
            get { return _isExecute; }
            set { _isExecute = value; }
        }

        /// <summary>
        /// Takes DateTimeInternal values such as aDay or allTime, as in the SearchSettings
        /// defaults.
        /// </summary>
        [iProfileBinding]
        public DateTimeInternal CreationDateTime
        {
            get { return _creationDateTime; }
            set { _creationDateTime = value; }
        }

        [iProfileBinding]
        public DateTimeInternal UpdateTime
        {
            get { return _updateTime; }
            set { _updateTime = value; }
        }



        #endregion

        #region Private

        /// <summary>
        /// Shared default instance, created when the class is first used. Unless the profile is
        /// loaded later, it starts with an empty search key, the category and executed-state
        /// filters switched off, PressureDialGauge as the stored category, creation range aDay and update
        /// range allTime.
        /// </summary>
        public static TaskSearchSettings SearchSettings = new TaskSearchSettings("",
                                                                false,
                                                                InstrumentCategory.PressureDialGauge,
                                                                false,
                                                                false,
                                                                DateTimeInternal.aDay,
                                                                DateTimeInternal.allTime);
        /// <summary>
        /// Plain backing fields with no validation, so the constructor and setters store values
        /// exactly as given.
        /// </summary>
        private string _searchKey;
        private bool _isCategoryEnable;
        private InstrumentCategory _category;
        private bool _isExtcuteEnable;
        private bool _isExecute;
        private DateTimeInternal _creationDateTime;
        private DateTimeInternal _updateTime;

        #endregion

    }
}
