/*
 * This form edits the task search filters: key text, instrument category, creation time range,
 * update time range and executed state. The constructor loads the settings object and copies each
 * value into a private field, then shows each value as the tail text of its list item. Tapping an
 * item opens a picker whose result callback updates only that field and that label. Nothing
 * reaches the settings object until OK is chosen from the menu. At that point the fields are
 * copied back and saved, IsSearchAll is computed and DialogResult becomes OK. Back returns Cancel
 * and leaves the settings as loaded.
 */
using VALDENOR.Documenting.Common;
using VALDENOR.Documenting.Search;
using VALDENOR.Resources;
using VALDENOR.UI.Components;
using VALDENOR.UI.Documenting.Helper;
using VALDENOR.Windows.Controls;
using VALDENOR.Windows.Forms;
using System.ComponentModel;
using System.Windows.Forms;
using SelreFen.Application.Core;

namespace VALDENOR.UI.Documenting.Search
{
    public partial class SearchSettingForm : ucForm
    {
        /// <summary>
        /// The constructor calls Load on this object and Ok calls Save on it; between those calls
        /// every edit lives only in the fields below.
        /// </summary>
        private TaskSearchSettings _settings = TaskSearchSettings.SearchSettings;
        private string _searchKey;
        /// <summary>
        /// The key text split at spaces and commas. For example, "ab, cd " is trimmed to "ab, cd"
        /// and then splits into "ab", "" and "cd", because a comma followed by a space leaves an
        /// empty entry. Ok ignores blank entries.
        /// </summary>
        public string[] _searchKeys;
        /// <summary>
        /// When this is false, _category keeps its last value but is neither shown nor treated as a
        /// filter in the IsSearchAll check.
        /// </summary>
        private bool _isCategoryEnable;
        private InstrumentCategory _category;
        private DateTimeInternal _creationTime;
        private DateTimeInternal _updateTime;
        /// <summary>
        /// When this is false, _isExecuted keeps its value but is shown as "All" and does not count
        /// as a filter in the IsSearchAll check.
        /// </summary>
        private bool _isExecutedEnable;
        private bool _isExecuted;
        /// <summary>
        /// Ok sets this to true when any key is non-blank; nothing here sets it back to false.
        /// </summary>
        private bool _searchKeysEnable = false;

        /// <summary>
        /// Becomes true only inside Ok, when every filter is at its default, so callers should read
        /// it after an OK result.
        /// </summary>
        private bool _isSearchAll = false;
        public bool IsSearchAll
        {
            get { return _isSearchAll; }
        }

        private System.Drawing.Image _background = VALDENOR.Resources.ImagesManager.MainScreen.BackGround;

        public SearchSettingForm()
        {
            InitializeComponent();
            // Load must run before the values are copied into the fields further down, or the form
            // would show whatever the object held before loading.
            _settings.Load();

            // Layout is suspended while titles, images and tail texts change. ResumeLayout(false)
            // at the end does not force an immediate layout pass.
            this.SuspendLayout();

            #region...
            this.titleBar.Title = StringsManager.GetString("Task_SearchSettings");
            this.titleBar.Style = VALDENOR.UI.Components.TitleBarStyle.DefaultArc;
            this.titleBar.Tapped += titleBar_Tapped;

            this.btnBack.Image = ImagesManager.General.Back;
            this.btnBack.BackgroundImage = ImagesManager.General.LeftButtonBackGround;
            this.btnBack.BackgroundImageActive = ImagesManager.General.LeftButtonBackGroundActive;
            this.btnBack.IsUseLocationDrawBackbmp = false;
            // Where the icon sits inside the button's bounds. The left button places it at x 290,
            // nearer the screen centre, and the right button uses x 65.
            this.btnBack.ImageRec = new System.Drawing.Rectangle(290, 35, 40, 40);

            this.btnMenu.Image = ImagesManager.General.More;
            this.btnMenu.BackgroundImage = ImagesManager.General.RightButtonBackGround;
            this.btnMenu.BackgroundImageActive = ImagesManager.General.RightButtonBackGroundActive;
            this.btnMenu.IsUseLocationDrawBackbmp = false;
            this.btnMenu.ImageRec = new System.Drawing.Rectangle(65, 35, 40, 40);

            _searchKey = _settings.SearchKey;
            // SearchKey must not be null here, because TrimEnd would throw. The keypad callback
            // splits the text the same way.
            _searchKeys = _searchKey.TrimEnd().Split(' ', ',');
            _isCategoryEnable = _settings.IsCategoryEnable;
            _category = _settings.Category;
            _updateTime = _settings.UpdateTime;
            _creationTime = _settings.CreationDateTime;
            _isExecutedEnable = _settings.IsExtcuteEnable;
            _isExecuted = _settings.IsExecute;

            this.liSearchKey.TailText = _searchKey;
            // Shows the category name only while the category filter is on; otherwise it shows the
            // "All" string.
            this.liCategory.TailText = _isCategoryEnable ? DocumentHelper.GetCategoryName(_category) : StringsManager.GetString("Task_All");
            // The enum description serves as the key into the string resources, so each
            // DateTimeInternal member needs both a description and a matching resource entry.
            this.liCreateTime.TailText = StringsManager.GetString(SelreFen.Application.Core.EnumDescription.GetEnumDescription(_creationTime));
            this.liUpdateTime.TailText = StringsManager.GetString(SelreFen.Application.Core.EnumDescription.GetEnumDescription(_updateTime));
            // There are three states: the filter is off ("All"), it is on and executed ("Yes"), or
            // it is on and not executed ("No").
            this.liExecuted.TailText = _isExecutedEnable ? (_isExecuted ? StringsManager.GetString("Task_isExecuted_Yes") : StringsManager.GetString("Task_isExecuted_No")) : StringsManager.GetString("Task_All");
            #endregion

            this.ResumeLayout(false);
        }
        private void liSearchKey_Tapped(object sender, System.EventArgs e)
        {
            KeypadBox frm = new KeypadBox(true, false);
            frm.Title = liSearchKey.HeadText;
            frm.PadText = _searchKey;
            // Input is limited to 20 characters, and IsEmptyable lets the user clear the key,
            // which removes key filtering.
            frm.MaxLength = 20;
            frm.IsEmptyable = true;
            frm.ModalessFormResult = (entity, result) =>
            {
                // A false result leaves _searchKey, _searchKeys and the label unchanged.
                if (result)
                {
                    _searchKey = (entity as KeypadBox).PadText;
                    _searchKeys = _searchKey.TrimEnd().Split(' ', ',');
                    this.liSearchKey.TailText = _searchKey;
                }
            };
            // The fields change only inside the callback above, not when Show returns.
            frm.Show();
        }
        private void liCategory_Tapped(object sender, System.EventArgs e)
        {
            // Row 0 means "no category filter". The other rows list the four gauge categories.
            RadioListItem[] items = new RadioListItem[]
            {
                new RadioListItem(StringsManager.GetString("Task_All"), 0),
                new RadioListItem(StringsManager.GetString("PressureDialGauge"), (int)InstrumentCategory.PressureDialGauge),
                new RadioListItem(StringsManager.GetString("PressureDigitalGauge"), (int)InstrumentCategory.PressureDigitalGauge),
                new RadioListItem(StringsManager.GetString("PressureTransmitter"), (int)InstrumentCategory.PressureTransmitter),
                new RadioListItem(StringsManager.GetString("PressureSwitch"), (int)InstrumentCategory.PressureSwitch)
           };

            RadioListForm frm = new RadioListForm(liCategory.HeadText, items);
            frm.ModalessFormResult = (entity, result) =>
            {
                if (result)
                {
                    int index = (entity as RadioListForm).SelectedIndex;
                    if (index == 0)
                        _isCategoryEnable = false;
                    else
                    {
                        _isCategoryEnable = true;
                        // The row position, not the item's value, is cast to InstrumentCategory,
                        // so row n becomes enum value n. The row order has to match the enum
                        // numbering for the right category to be stored.
                        _category = (InstrumentCategory)index;
                    }
                    this.liCategory.TailText = _isCategoryEnable ? DocumentHelper.GetCategoryName(_category) : StringsManager.GetString("Task_All");
                }
            };
            frm.Show();
        }
        private void liCreateTime_Tapped(object sender, System.EventArgs e)
        {
            // The rows follow DateTimeInternal order because the callback casts the row position
            // straight to the enum.
            RadioListItem[] items = new RadioListItem[]
            {
                new RadioListItem(StringsManager.GetString(EnumDescription.GetEnumDescription(DateTimeInternal.aDay)), (int)DateTimeInternal.aDay),
                new RadioListItem(StringsManager.GetString(EnumDescription.GetEnumDescription(DateTimeInternal.aWeek)), (int)DateTimeInternal.aWeek),
                new RadioListItem(StringsManager.GetString(EnumDescription.GetEnumDescription(DateTimeInternal.aMonth)), (int)DateTimeInternal.aMonth),
                new RadioListItem(StringsManager.GetString(EnumDescription.GetEnumDescription(DateTimeInternal.threeMonths)), (int)DateTimeInternal.threeMonths),
                new RadioListItem(StringsManager.GetString(EnumDescription.GetEnumDescription(DateTimeInternal.sixMonths)), (int)DateTimeInternal.sixMonths),
                new RadioListItem(StringsManager.GetString(EnumDescription.GetEnumDescription(DateTimeInternal.aYear)), (int)DateTimeInternal.aYear),
                new RadioListItem(StringsManager.GetString(EnumDescription.GetEnumDescription(DateTimeInternal.allTime)), (int)DateTimeInternal.allTime)
            };

            RadioListForm frm = new RadioListForm(liCreateTime.HeadText, items);
            frm.ModalessFormResult = (entity, result) =>
            {
                if (result)
                {
                    // Row n becomes DateTimeInternal value n. Picking the last row gives allTime
                    // only if that is the enum's seventh value.
                    _creationTime = (DateTimeInternal)(entity as RadioListForm).SelectedIndex;
                    this.liCreateTime.TailText = StringsManager.GetString(SelreFen.Application.Core.EnumDescription.GetEnumDescription(_creationTime));
                }
            };
            frm.Show();
        }
        private void liUpdateTime_Tapped(object sender, System.EventArgs e)
        {
            RadioListItem[] items = new RadioListItem[]
            {
                new RadioListItem(StringsManager.GetString(EnumDescription.GetEnumDescription(DateTimeInternal.aDay)), (int)DateTimeInternal.aDay),
                new RadioListItem(StringsManager.GetString(EnumDescription.GetEnumDescription(DateTimeInternal.aWeek)), (int)DateTimeInternal.aWeek),
                new RadioListItem(StringsManager.GetString(EnumDescription.GetEnumDescription(DateTimeInternal.aMonth)), (int)DateTimeInternal.aMonth),
                new RadioListItem(StringsManager.GetString(EnumDescription.GetEnumDescription(DateTimeInternal.threeMonths)), (int)DateTimeInternal.threeMonths),
                new RadioListItem(StringsManager.GetString(EnumDescription.GetEnumDescription(DateTimeInternal.sixMonths)), (int)DateTimeInternal.sixMonths),
                new RadioListItem(StringsManager.GetString(EnumDescription.GetEnumDescription(DateTimeInternal.aYear)), (int)DateTimeInternal.aYear),
                new RadioListItem(StringsManager.GetString(EnumDescription.GetEnumDescription(DateTimeInternal.allTime)), (int)DateTimeInternal.allTime)
            };

            RadioListForm frm = new RadioListForm(liUpdateTime.HeadText, items);
            frm.ModalessFormResult = (entity, result) =>
            {
                if (result)
                {
                    // The same position-to-enum cast as for creation time, so both lists must keep
                    // the same order.
                    _updateTime = (DateTimeInternal)(entity as RadioListForm).SelectedIndex;
                    this.liUpdateTime.TailText = StringsManager.GetString(SelreFen.Application.Core.EnumDescription.GetEnumDescription(_updateTime));
                }
            };
            frm.Show();
        }
        private void liExecuted_Tapped(object sender, System.EventArgs e)
        {
            // Row 0 turns the executed filter off, row 1 asks for executed tasks and row 2 for
            // tasks not yet executed.
            RadioListItem[] items = new RadioListItem[]
            {
                new RadioListItem(StringsManager.GetString("Task_All"), 0),
                new RadioListItem(StringsManager.GetString("Task_isExecuted_Yes"), 1),
                new RadioListItem(StringsManager.GetString("Task_isExecuted_No"), 2)
            };

            RadioListForm frm = new RadioListForm(liExecuted.HeadText, items);
            frm.ModalessFormResult = (entity, result) =>
            {
                if (result)
                {
                    int index = (entity as RadioListForm).SelectedIndex;
                    if (index == 0)
                        _isExecutedEnable = false;
                    else
                    {
                        _isExecutedEnable = true;
                        // Index 2 gives false and index 1 gives true. Choosing row 0 leaves
                        // _isExecuted at its previous value.
                        _isExecuted = (index == 1);
                    }
                    this.liExecuted.TailText = _isExecutedEnable ? (_isExecuted ? StringsManager.GetString("Task_isExecuted_Yes") : StringsManager.GetString("Task_isExecuted_No")) : StringsManager.GetString("Task_All");
                }
            };
            frm.Show();
        }

        private void btnBack_Tapped(object sender, System.EventArgs e)
        {
            // Cancel leaves the settings object untouched, so all edits on this form are
            // discarded.
            this.DialogResult = DialogResult.Cancel;
        }
        private void btnMenu_Tapped(object sender, System.EventArgs e)
        {
            // The menu item codes are compared with MenuFuncCode in the callback below, so the
            // codes and the switch must stay in step.
            var items = new System.Collections.Generic.List<PopMenuItem>
            {
                new PopMenuItem("Menu_Reset", ImagesManager.Control.Menu.Reset, (int)MenuFuncCode.Reset),
                new PopMenuItem("Menu_OK", ImagesManager.Control.Menu.OK, (int)MenuFuncCode.Ok)
            };

            // MenuForm.Entity is a shared instance. Its items and its result callback are replaced
            // on every tap, so the callback always acts on this form.
            VALDENOR.UI.Components.MenuForm.Entity.Initial(items);
            VALDENOR.UI.Components.MenuForm.Entity.ModalessFormResult = (entity, result) =>
            {
                if (result)
                {
                    var funcCode = (entity as VALDENOR.UI.Components.MenuForm).FuncCode;
                    switch (funcCode)
                    {
                        case (int)MenuFuncCode.Reset:
                            // Reset only clears the fields and labels and leaves the form open;
                            // nothing is saved.
                            this.Reset();
                            break;
                        case (int)MenuFuncCode.Ok:
                            // Ok saves the settings and sets the OK result.
                            this.Ok();
                            break;
                    }
                }
            };
            VALDENOR.UI.Components.MenuForm.Entity.Show();
        }

        /// <summary>
        /// Clears every filter to its default. _category and _isExecuted keep their values, but
        /// they are hidden because both enable flags are now false. The settings object changes
        /// only if Ok follows.
        /// </summary>
        private void Reset()
        {
            this._searchKey = "";
            this._searchKeys = new string[] { };
            this._isCategoryEnable = false;
            this._updateTime = DateTimeInternal.allTime;
            this._creationTime = DateTimeInternal.allTime;
            this._isExecutedEnable = false;

            this.liSearchKey.TailText = _searchKey;
            this.liCategory.TailText = _isCategoryEnable ? DocumentHelper.GetCategoryName(_category) : StringsManager.GetString("Task_All");
            this.liCreateTime.TailText = StringsManager.GetString(SelreFen.Application.Core.EnumDescription.GetEnumDescription(_creationTime));
            this.liUpdateTime.TailText = StringsManager.GetString(SelreFen.Application.Core.EnumDescription.GetEnumDescription(_updateTime));
            this.liExecuted.TailText = _isExecutedEnable ? (_isExecuted ? StringsManager.GetString("Task_isExecuted_Yes") : StringsManager.GetString("Task_isExecuted_No")) : StringsManager.GetString("Task_All");
        }
        private void Ok()
        {
            // Copies every field back, including _category and _isExecuted while their filters are
            // off, so the next opening restores those choices.
            _settings.SearchKey = _searchKey;
            _settings.IsCategoryEnable = _isCategoryEnable;
            _settings.Category = _category;
            _settings.CreationDateTime = _creationTime;
            _settings.UpdateTime = _updateTime;
            _settings.IsExtcuteEnable = _isExecutedEnable;
            _settings.IsExecute = _isExecuted;
            _settings.Save();

            // A key that is only spaces does not count. For example, an empty key splits into a
            // single "" entry, so the key filter stays off.
            foreach (string key in _searchKeys)
            {
                if (key.Trim() != "")
                {
                    _searchKeysEnable = true;
                }
            }
            // Example: an empty key, category "All", executed "All" and both times set to allTime
            // give IsSearchAll true. Changing any one of these leaves it false.
            if ((!_searchKeysEnable) && (!_isCategoryEnable) && (!_isExecutedEnable) && (_creationTime == DateTimeInternal.allTime) && (_updateTime == DateTimeInternal.allTime))//当所有查询条件都为默认条件时，此时返回true
            {
                _isSearchAll = true;
            }
            // The OK result is set only after Save, so a caller reacting to OK sees the stored
            // filters.
            this.DialogResult = DialogResult.OK;
        }


        private void titleBar_Tapped(object sender, System.EventArgs e)
        {
            // The handler is a static delegate that may be unset, so it is checked for null before
            // it is called with this form.
            if (VALDENOR.UI.Components.ucTitleBar.OnCallControlCenter != null)
                VALDENOR.UI.Components.ucTitleBar.OnCallControlCenter(this);
        }
        protected override void OnPaint(PaintEventArgs e)
        {
            // Fills the whole client area with the background image, passing black as the
            // colour-key argument.
            VALDENOR.Windows.Helper.GraphicsHelper.DrawImageWithDefaultColorKey(e.Graphics, _background, this.ClientRectangle, this.ClientRectangle, System.Drawing.Color.Black);
            VALDENOR.Windows.Forms.ArcForm.Entity.DrawAllBmp();
        }

        protected override void Dispose(bool disposing)
        {
            // The designer container is released only on explicit disposal; the base class then
            // disposes the rest.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private System.ComponentModel.IContainer components = null;

    }
}
