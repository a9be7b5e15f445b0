/*
 * Builds a setup panel for authorization expiration: one on/off switch, then five rows, each with
 * a remaining-days line, a clickable date-setting line and a reset button. Every per-row control
 * stores its row number (0 to 4) in TabIndex, and the handlers read that number to pick which slot
 * of AuthorizationExpirationManager.Entity to read, edit or reset. InitListitem must run first to
 * create the controls; next the two parallel arrays are filled; then InitDisplay pulls dates and
 * authorized states from the manager and writes the texts. A reset or a date edit ends with
 * another InitDisplay call, so the rows are redrawn from the manager's state, while the switch
 * writes straight into AuthorizationExpirationSettingConfig.Entity.Enable.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using VALDENOR.Windows.Controls;
using VALDENOR.Windows.Forms;
using SelreFen.Application.Core;
using VALDENOR.Resources;
using VALDENOR.Marketing.Authoriaztion;
using VALDENOR.UI.Components;


namespace VALDENOR.UI.Setup.Service.Authorization
{
    /// <summary>
    /// Authorization Panel
    /// </summary>
    public class AuthorizationPanel : ucSetupPanel
    {
        #region private member
        /// <summary>
        /// Labels of Title
        /// </summary>
        private ucListItem[] lblTitles;
        /// <summary>
        /// Labels of set
        /// </summary>
        private ucListItem[] lableSets;
        #region listitems about authorization
        /// <summary>
        /// list item about enbale
        /// </summary>
        private ucListOnOffItem liAuthorazitionEnable = null;
        /// <summary>
        /// list item about days left of limit 0
        /// </summary>
        private ucListItem liDaysLeft0 = null;
        /// <summary>
        /// list item about setting of limit 0
        /// </summary>
        private ucListItem liSetting0 = null;
        /// <summary>
        /// button about reset of limit 0
        /// </summary>
        private ucButton btnReset0 = null;
        /// <summary>
        /// list item about setting of limit 1
        /// </summary>
        private ucListItem liSetting1 = null;
        /// <summary>
        /// list item about days left of limit 1
        /// </summary>
        private ucListItem liDaysLeft1 = null;
        /// <summary>
        /// button about reset of limit 1
        /// </summary>
        private ucButton btnReset1 = null;
        /// <summary>
        /// list item about setting of limit 2
        /// </summary>
        private ucListItem liSetting2 = null;
        /// <summary>
        /// list item about days left of limit 2
        /// </summary>
        private ucListItem liDaysLeft2 = null;
        /// <summary>
        /// button about reset of limit 2
        /// </summary>
        private ucButton btnReset2 = null;
        /// <summary>
        /// list item about setting of limit 3
        /// </summary>
        private ucListItem liSetting3 = null;
        /// <summary>
        /// list item about days left of limit 3
        /// </summary>
        private ucListItem liDaysLeft3 = null;
        /// <summary>
        /// button about reset of limit 3
        /// </summary>
        private ucButton btnReset3 = null;
        /// <summary>
        /// list item about setting of limit 4
        /// </summary>
        private ucListItem liSetting4 = null;
       /// <summary>
        /// list item about days left of limit 4
       /// </summary>
        private ucListItem liDaysLeft4 = null;
       /// <summary>
       /// button about reset of limit 4
       /// </summary>
        private ucButton btnReset4 = null;
        #endregion
        #endregion

        #region .ctor
        /// <summary>
        /// Creates the controls, collects the per-row items into arrays, then fills them with
        /// current values. The order matters because the arrays copy the field references, which
        /// are still null before InitListitem runs.
        /// </summary>
        public AuthorizationPanel()
            : base()
        {
            // Layout is suspended while the children are created and positioned, and resumed with
            // false so no extra layout pass is forced at the end.
            SuspendLayout();
            Size = new System.Drawing.Size(680,460);
            Location = new System.Drawing.Point(120,180);
            InitListitem();
            // lblTitles and lableSets are parallel: position i in both holds the controls of row
            // i, and InitDisplay walks both with one index.
            lblTitles = new ucListItem[] {liDaysLeft0, liDaysLeft1, liDaysLeft2, liDaysLeft3, liDaysLeft4 };
            lableSets = new ucListItem[] { liSetting0, liSetting1, liSetting2, liSetting3, liSetting4 };
            InitDisplay();
            ResumeLayout(false);
        }
        #endregion
        /// <summary>
        /// init ui
        /// </summary>
        private void InitListitem()
        {
            // Controls are stacked top to bottom, and each next top is the previous control's
            // Bottom plus itemMargin, so -1 makes neighbours overlap by one pixel. For example,
            // the switch spans 0 to 60, so liDaysLeft0 starts at 59 and ends at 119, and
            // liSetting0 starts at 118.
            int itemTop = 0;
            int itemMargin = -1;
            int itemHeight = 60;
            int buttonItemHeight = 80;
            // The setting item is itemWidth minus buttonWidth wide (550 - 100 = 450), and its
            // reset button sits at x = 450, so together they fill one 550-pixel row that is 80
            // pixels high.
            int buttonWidth = 100;
            int itemWidth = 550;
            liAuthorazitionEnable = new ucListOnOffItem();
            liAuthorazitionEnable.HeadText = "Enable";
            liAuthorazitionEnable.LocalizableHeadTextKeyword = "Expire_Enable";
            liAuthorazitionEnable.Location = new System.Drawing.Point(0, itemTop);
            liAuthorazitionEnable.Name = "liAuthorazitionEnable";
            liAuthorazitionEnable.Size = new System.Drawing.Size(itemWidth, itemHeight);
            // This false is only a starting value; InitDisplay replaces it with the stored Enable
            // setting once all controls exist.
            liAuthorazitionEnable.SwitchState = false;
            liAuthorazitionEnable.TabIndex = 22;
            liAuthorazitionEnable.Text = "Enable";
            // Tapping the switch calls the handler that copies SwitchState into the stored config.
            liAuthorazitionEnable.Tapped += new EventHandler(liAuthorizationEnable_OnOptionsSelectedChanged);
            liAuthorazitionEnable.Parent = this;
            
            itemTop = liAuthorazitionEnable.Bottom + itemMargin;
            liDaysLeft0 = new ucListItem();
            liDaysLeft0.ItemStyle = VALDENOR.Windows.Helper.ListItemStyle.HeadOnlyText;
            liDaysLeft0.Size = new System.Drawing.Size(itemWidth, itemHeight);
            // TabIndex is the row number as well as the tab order: InitDisplay, GetText and
            // GetTopValueText pass it to the manager as the slot index, so it must match the row.
            liDaysLeft0.TabIndex = 0;
            liDaysLeft0.Location = new System.Drawing.Point(0, itemTop);
            liDaysLeft0.Parent = this;
            
            itemTop = liDaysLeft0.Bottom + itemMargin;
            liSetting0 = new ucListItem();
            liSetting0.Location = new System.Drawing.Point(0, itemTop);
            liSetting0.Size = new System.Drawing.Size(itemWidth - buttonWidth, buttonItemHeight);
            liSetting0.BackColor = VALDENOR.Resources.ThemesManager.Theme.LableTitleBackColor;
            liSetting0.Parent = this;
            liSetting0.TabIndex = 0;
            // Clicking the setting item opens the date editor for this row, and liDaysLeft_Click
            // takes the slot from this item's TabIndex.
            liSetting0.Click += new EventHandler(liDaysLeft_Click);
            btnReset0 = new ucButton();
            btnReset0.Location = new System.Drawing.Point(itemWidth - buttonWidth, itemTop);
            btnReset0.Name = "btnReset0";
            btnReset0.Size = new System.Drawing.Size(buttonWidth, buttonItemHeight);
            // The reset handler uses the button's TabIndex as the slot to reset, so it has to
            // equal the row number of the setting item beside it.
            btnReset0.TabIndex = 0;
            btnReset0.LocalizableTextKeyword = "VALDENOR_Task_Search_Reset";
            btnReset0.TransParent = false;
            btnReset0.Parent = this;
            btnReset0.BackColor = System.Drawing.Color.FromArgb(0x1466EF);
            // BringToFront keeps the button drawn above the neighbouring setting item where their
            // edges meet.
            btnReset0.BringToFront();
            btnReset0.Tapped += new EventHandler(btnReset_Click);

            // Rows 1 to 4 repeat the same pattern of days-left line, setting line and reset
            // button, each with TabIndex equal to its row number.
            itemTop = liSetting0.Bottom + itemMargin;
            liDaysLeft1 = new ucListItem();
            liDaysLeft1.ItemStyle = VALDENOR.Windows.Helper.ListItemStyle.HeadOnlyText;
            liDaysLeft1.Size = new System.Drawing.Size(itemWidth, itemHeight);
            liDaysLeft1.TabIndex = 1;
            liDaysLeft1.Location = new System.Drawing.Point(0, itemTop);
            liDaysLeft1.Parent = this;
            
            itemTop = liDaysLeft1.Bottom + itemMargin;
            liSetting1 = new ucListItem();
            liSetting1.Location = new System.Drawing.Point(0, itemTop);
            liSetting1.Size = new System.Drawing.Size(itemWidth - buttonWidth, buttonItemHeight);
            liSetting1.BackColor = VALDENOR.Resources.ThemesManager.Theme.LableTitleBackColor;
            liSetting1.Parent = this;
            liSetting1.Click += new EventHandler(liDaysLeft_Click);
            liSetting1.TabIndex = 1;
            btnReset1 = new ucButton();
            btnReset1.Location = new System.Drawing.Point(itemWidth - buttonWidth, itemTop);
            btnReset1.Name = "btnReset0";
            btnReset1.Size = new System.Drawing.Size(buttonWidth, buttonItemHeight);
            btnReset1.TabIndex = 1;
            btnReset1.LocalizableTextKeyword = "VALDENOR_Task_Search_Reset";
            btnReset1.TransParent = false;
            btnReset1.Parent = this;
            btnReset1.Tapped += new EventHandler(btnReset_Click);
            btnReset1.BackColor = System.Drawing.Color.FromArgb(0x1466EF);
            btnReset1.BringToFront();

            itemTop = liSetting1.Bottom + itemMargin;
            liDaysLeft2 = new ucListItem();
            liDaysLeft2.ItemStyle = VALDENOR.Windows.Helper.ListItemStyle.HeadOnlyText;
            liDaysLeft2.Size = new System.Drawing.Size(itemWidth, itemHeight);
            liDaysLeft2.TabIndex = 2;
            liDaysLeft2.Location = new System.Drawing.Point(0, itemTop);
            liDaysLeft2.Parent = this;
            
            itemTop = liDaysLeft2.Bottom + itemMargin;
            liSetting2 = new ucListItem();
            liSetting2.Location = new System.Drawing.Point(0, itemTop);
            liSetting2.Size = new System.Drawing.Size(itemWidth - buttonWidth, buttonItemHeight);
            liSetting2.BackColor = VALDENOR.Resources.ThemesManager.Theme.LableTitleBackColor;
            liSetting2.Parent = this;
            liSetting2.Click += new EventHandler(liDaysLeft_Click);
            liSetting2.TabIndex = 2;
            btnReset2 = new ucButton();
            btnReset2.Location = new System.Drawing.Point(itemWidth - buttonWidth, itemTop);
            btnReset2.Name = "btnReset0";
            btnReset2.Size = new System.Drawing.Size(buttonWidth, buttonItemHeight);
            btnReset2.TabIndex = 2;
            btnReset2.LocalizableTextKeyword = "VALDENOR_Task_Search_Reset";
            btnReset2.TransParent = false;
            btnReset2.Parent = this;
            btnReset2.Tapped += new EventHandler(btnReset_Click);
            btnReset2.BackColor = System.Drawing.Color.FromArgb(0x1466EF);
            btnReset2.BringToFront();

            itemTop = liSetting2.Bottom + itemMargin;
            liDaysLeft3 = new ucListItem(); 
            liDaysLeft3.ItemStyle = VALDENOR.Windows.Helper.ListItemStyle.HeadOnlyText;
            liDaysLeft3.Size = new System.Drawing.Size(itemWidth, itemHeight);
            liDaysLeft3.TabIndex = 3;
            liDaysLeft3.Location = new System.Drawing.Point(0, itemTop);
            liDaysLeft3.Parent = this;
            
            itemTop = liDaysLeft3.Bottom + itemMargin;
            liSetting3 = new ucListItem();
            liSetting3.Location = new System.Drawing.Point(0, itemTop);
            liSetting3.Size = new System.Drawing.Size(itemWidth - buttonWidth, buttonItemHeight);
            liSetting3.BackColor = VALDENOR.Resources.ThemesManager.Theme.LableTitleBackColor;
            liSetting3.Parent = this;
            liSetting3.Click += new EventHandler(liDaysLeft_Click);
            liSetting3.TabIndex = 3;
            btnReset3 = new ucButton();
            btnReset3.Location = new System.Drawing.Point(itemWidth - buttonWidth, itemTop);
            btnReset3.Name = "btnReset0";
            btnReset3.Size = new System.Drawing.Size(buttonWidth, buttonItemHeight);
            btnReset3.TabIndex = 3;
            btnReset3.LocalizableTextKeyword = "VALDENOR_Task_Search_Reset";
            btnReset3.TransParent = false;
            btnReset3.Parent = this;
            btnReset3.Tapped += new EventHandler(btnReset_Click);
            btnReset3.BackColor = System.Drawing.Color.FromArgb(0x1466EF);
            btnReset3.BringToFront();

            itemTop = liSetting3.Bottom + itemMargin;
            liDaysLeft4 = new ucListItem();
            liDaysLeft4.ItemStyle = VALDENOR.Windows.Helper.ListItemStyle.HeadOnlyText;
            liDaysLeft4.Size = new System.Drawing.Size(itemWidth, itemHeight);
            liDaysLeft4.TabIndex = 4;
            liDaysLeft4.Location = new System.Drawing.Point(0, itemTop);
            liDaysLeft4.Parent = this;
            
            itemTop = liDaysLeft4.Bottom + itemMargin;
            liSetting4 = new ucListItem();
            liSetting4.Location = new System.Drawing.Point(0, itemTop);
            liSetting4.Size = new System.Drawing.Size(itemWidth - buttonWidth, buttonItemHeight);
            liSetting4.BackColor = VALDENOR.Resources.ThemesManager.Theme.LableTitleBackColor;
            liSetting4.Parent = this;
            liSetting4.Click += new EventHandler(liDaysLeft_Click);
            liSetting4.TabIndex = 4;
            btnReset4 = new ucButton();
            btnReset4.Location = new System.Drawing.Point(itemWidth - buttonWidth, itemTop);
            btnReset4.Name = "btnReset0";
            btnReset4.Size = new System.Drawing.Size(buttonWidth, buttonItemHeight);
            btnReset4.TabIndex = 4;
            btnReset4.LocalizableTextKeyword = "VALDENOR_Task_Search_Reset";
            btnReset4.TransParent = false;
            btnReset4.Parent = this;
            btnReset4.Tapped += new EventHandler(btnReset_Click);
            btnReset4.BackColor = System.Drawing.Color.FromArgb(0x1466EF);
            btnReset4.BringToFront();
            itemTop = liSetting4.Bottom + itemMargin;
            // One Font instance is shared by all five reset buttons through the chained
            // assignment.
            btnReset0.Font = btnReset1.Font = btnReset2.Font = btnReset3.Font = btnReset4.Font = new System.Drawing.Font("Lucida Sans Unicode", 20F, System.Drawing.FontStyle.Bold);
           // Chained assignment gives all five days-left items the same tail text colour, which is
           // used for the authorized or unauthorized text that InitDisplay sets.
           liDaysLeft4.TailTextColor =liDaysLeft3.TailTextColor =liDaysLeft2.TailTextColor =liDaysLeft1.TailTextColor =liDaysLeft0.TailTextColor = System.Drawing.Color.FromArgb(0x1466EF);
        }

        /// <summary>
        /// Init List
        /// </summary>
        private void InitDisplay()
        {
            // Reloads every visible value from stored state. It only overwrites texts and colours,
            // so it can be called any number of times to refresh the panel.
            liAuthorazitionEnable.SwitchState = AuthorizationExpirationSettingConfig.Entity.Enable;
            // The loop bound comes from lblTitles but the loop also indexes lableSets, so both
            // arrays must keep the same length.
            for (int i = 0; i < lblTitles.Length; i++)
            {
                lableSets[i].BackColor = VALDENOR.Resources.ThemesManager.Theme.LableTitleBackColor;
                // The setting line shows the old and current dates for the slot given by the
                // days-left item's TabIndex, formatted by GetValueText.
                lableSets[i].HeadText = GetValueText(AuthorizationExpirationManager.Entity.GetOldDateByNumber(lblTitles[i].TabIndex), AuthorizationExpirationManager.Entity.GetDateByNumber(lblTitles[i].TabIndex));
                // TailText holds the authorized or unauthorized label, or nothing when the old
                // date is invalid.
                lblTitles[i].TailText = GetTopValueText(lblTitles[i], AuthorizationExpirationManager.Entity.GetOldDateByNumber(lblTitles[i].TabIndex));
                // HeadText holds the row number and the remaining days, built by GetText.
                lblTitles[i].HeadText = GetText(lblTitles[i], AuthorizationExpirationManager.Entity.GetDateByNumber(lblTitles[i].TabIndex));
            }

        }
        #region event
        /// <summary>
        /// On off item click event
        /// </summary>
        /// <param name="sender">ucListOnOffItem</param>
        /// <param name="e">EventArgs</param>
        private void liAuthorizationEnable_OnOptionsSelectedChanged(object sender, EventArgs e)
        {
            // The new state is written into the config at once; this panel has no separate save
            // step.
            AuthorizationExpirationSettingConfig.Entity.Enable = liAuthorazitionEnable.SwitchState; 
        }
        /// <summary>
        /// Reset
        /// </summary>
        /// <param name="sender">button</param>
        /// <param name="e">event arg</param>
        private void btnReset_Click(object sender, EventArgs e)
        {
            // The button's TabIndex is the slot number; if the sender were not a ucButton, the as
            // cast would give null and this line would throw.
            int index = ((sender as ucButton).TabIndex);
            AuthorizationExpirationManager.Entity.ResetSingleDate(index);
            // Redraws all rows so the texts of the reset slot reflect the manager's new state.
            InitDisplay();
            
        }
        #endregion

        #region private methoed
        /// <summary>
        /// Get date limit display string
        /// </summary>
        /// <param name="btn">list item</param>
        /// <param name="date">current date time</param>
        /// <returns>display string</returns>
        private string GetText(object btn, DateTime date)
        {
            string rStr = string.Empty;
            int index = ((btn as ucListItem).TabIndex);
            // Text is "(index + 1)." followed by the localized remaining label, and the day count
            // plus day label is appended only when the date is valid and the slot is not
            // authorized. For row 0 with a date three days after today, this gives "1." + label +
            // "3" + day label, because the difference is taken against DateTime.Today.
            rStr = (index + 1).ToString() + "." + StringsManager.GetString("VALDENOR_ExpireDaysRemaining") + (AuthorizationExpirationManager.Entity.IsInvalidDateTime(date) || AuthorizationExpirationManager.Entity.GetDateAuthorizedState(index) ? string.Empty : (date - DateTime.Today).TotalDays.ToString() + StringsManager.GetString("VALDENOR_Day"));
            return rStr;
        }
        /// <summary>
        /// Get date setting display string
        /// </summary>
        /// <param name="date_Old">old date</param>
        /// <param name="date">current date</param>
        /// <returns>display string</returns>
        private string GetValueText(DateTime date_Old, DateTime date)
        {
            string rStr = string.Empty;
            // Produces "( old ; current )". In both places the choice between "------" and a
            // formatted date is made on date_Old, so an invalid old date makes both places show
            // dashes.
            rStr = string.Format("( {0} ; {1} )", AuthorizationExpirationManager.Entity.IsInvalidDateTime(date_Old) ? "------" : new DateTimeEx(date_Old).ToDateString(), AuthorizationExpirationManager.Entity.IsInvalidDateTime(date_Old)?"------":new DateTimeEx(date).ToDateString());
            return rStr;
        }
        /// <summary>
        /// Get authorized state display string
        /// </summary>
        /// <param name="btn">list item</param>
        /// <param name="date_Old">old date</param>
        /// <returns>display string</returns>
        private string GetTopValueText(object btn, DateTime date_Old)
        {
            string rStr = string.Empty;
            int index = ((btn as ucListItem).TabIndex);
            // Nested conditional: an invalid old date gives empty text; otherwise the slot's
            // authorized state picks the authorized or unauthorized string.
            rStr = AuthorizationExpirationManager.Entity.IsInvalidDateTime(date_Old) ? string.Empty : (AuthorizationExpirationManager.Entity.GetDateAuthorizedState(index) ? StringsManager.GetString("VALDENOR_ExpireAuthorized") : StringsManager.GetString("VALDENOR_ExpireUnauthorized"));
            return rStr;
        }

        /// <summary>
        /// setting list item click 
        /// </summary>
        /// <param name="sender">list item</param>
        /// <param name="e">event argument</param>
        private void liDaysLeft_Click(object sender,EventArgs e)
        {
            // The sender is one of the setting items, and its TabIndex gives the slot to edit.
            ucListItem liItem = sender as ucListItem;
            int index = liItem.TabIndex;
            // Wraps the slot's current date so it becomes the editor's starting value.
            DateTimeEx date = new DateTimeEx(AuthorizationExpirationManager.Entity.GetDateByNumber(index));
            // If anything in this block throws, the catch below opens the editor again starting
            // from the current time instead of the stored date.
            try
            {
                using (EditDateForm editForm = new EditDateForm(date, false))
                {
                    // The callback stores a date only when result is true, and it keeps only year,
                    // month and day, so any time part is dropped.
                    editForm.ModalessFormResult = delegate(object entity, bool result)
                    {
                        if (result)
                        {
                            AuthorizationExpirationManager.Entity.SetDateByNumber(index, new DateTime(editForm.CurrentDate.Year, editForm.CurrentDate.Month, editForm.CurrentDate.Day));
                        }
                    };
                    // ShowDialog is modal, so this method waits here until the editor is closed.
                    editForm.ShowDialog();
                }
            }
            catch (Exception)
            {
                // Same editor and callback as above, but starting from DateTimeEx.Now.
                using (EditDateForm editForm = new EditDateForm(DateTimeEx.Now, false))
                {
                    editForm.ModalessFormResult = delegate(object entity, bool result)
                    {
                        if (result)
                        {
                            AuthorizationExpirationManager.Entity.SetDateByNumber(index, new DateTime(editForm.CurrentDate.Year, editForm.CurrentDate.Month, editForm.CurrentDate.Day));
                        }
                    };
                    editForm.ShowDialog();
                }
            }
            // Refreshes all rows so an edited date shows. This runs whether or not the user
            // confirmed the edit.
            InitDisplay();
           
        }
        #endregion
    }
}
