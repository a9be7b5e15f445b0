/*
 * Holds the settings for one update run; UpdateInfo reads them from Update.ini and then overrides
 * some of them from the arguments. The constructor sets defaults for the flags and for the VID and
 * PID numbers. The two lists, LanguageOption and SNLists stay null until something assigns them.
 */
using System.Collections.Generic;

namespace App.Updater
{
    public class UpdateOptions
    {
        /// <summary>
        /// Matching, result display and confirmation default to on, and FactoryRestore and
        /// LinkStart default to off. UpdateInfo later overrides MatchFirmware, MatchHardware,
        /// ShowResult and NeedConfirm when their argument keys are present.
        /// </summary>
        public UpdateOptions()
        {
            MatchFirmware = true;
            MatchHardware = true;
            ShowResult = true;
            NeedConfirm = true;
            PID = 206;
            VID = 1118;
            FactoryRestore = false;
            LinkStart = false;
        }
        private bool _MatchFirmware;

        public bool MatchFirmware
        {
            get { return _MatchFirmware; }
            set { _MatchFirmware = value; }
        }
        private bool _MatchHardware;

        public bool MatchHardware
        {
            get { return _MatchHardware; }
            set { _MatchHardware = value; }
        }
        private bool _ShowResult;

        public bool ShowResult
        {
            get { return _ShowResult; }
            set { _ShowResult = value; }
        }
        private bool _NeedConfirm;

        public bool NeedConfirm
        {
            get { return _NeedConfirm; }
            set { _NeedConfirm = value; }
        }
        private ushort _VID;

        public ushort VID
        {
            get { return _VID; }
            set { _VID = value; }
        }
        private ushort _PID;

        public ushort PID
        {
            get { return _PID; }
            set { _PID = value; }
        }
        private LanguageOption _LanguageOption;

        public LanguageOption LanguageOption
        {
            get { return _LanguageOption; }
            set { _LanguageOption = value; }
        }

        /// <summary>
        /// Not created by the constructor, so it is null unless Update.ini or a caller supplies it;
        /// readers must check for null before iterating.
        /// </summary>
        private List<FileOption> _FileOptions;

        public List<FileOption> FileOptions
        {
            get { return _FileOptions; }
            set { _FileOptions = value; }
        }

        private bool _LinkStart;

        public bool LinkStart
        {
            get { return _LinkStart; }
            set { _LinkStart = value; }
        }

        private bool _FactoryRestore;

        public bool FactoryRestore
        {
            get { return _FactoryRestore; }
            set { _FactoryRestore = value; }
        }

        /// <summary>
        /// Like FileOptions, this list starts as null.
        /// </summary>
        private List<ProfileOption> _ProfileOptions;

        public List<ProfileOption> ProfileOptions
        {
            get { return _ProfileOptions; }
            set { _ProfileOptions = value; }
        }
        /// <summary>
        /// Held as a single string rather than a list; the constructor leaves it null.
        /// </summary>
        private string _SNLists;
        public string SNLists
        {
            get { return _SNLists; }
            set { _SNLists = value; }
        }

    }
}
