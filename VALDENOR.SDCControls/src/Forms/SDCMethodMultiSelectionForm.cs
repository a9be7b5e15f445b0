/*
 * Shows a method's bit choices as a check list and returns the checked bits. The caller sets the
 * two selection lists and, if wanted, CurrentSelection before calling InitialForm. InitialForm
 * pairs labels with values and builds the check list from CurrentSelection as the starting set.
 * The pop-up menu's OK stores the checked bits in CurrentSelection and closes with OK. Back closes
 * with Cancel and leaves CurrentSelection as it was.
 */
namespace VALDENOR.SDCControls.Forms
{
    using System;
    using System.Collections.Generic;
    using SDCModule;
    using VALDENOR.Resources;
    using VALDENOR.UI.Components;

    /// <summary>
    /// Method prompt that asks for any number of choices from a check list. SelectionLabels and
    /// SelectionValues (each value a bit) must be set before InitialForm. CurrentSelection holds
    /// the initial bit set and, after OK, the bits of the checked entries.
    /// </summary>
    public class SDCMethodMultiSelectionForm : SDCMethodEditBaseForm
    {
        /// <summary>
        /// The form's only content; Title reads and writes its title bar.
        /// </summary>
        protected SDCCheckBox checkBox;

        public List<string> SelectionLabels { get; set; }

        public List<int> SelectionValues { get; set; }

        public UInt32 CurrentSelection { get; set; }

        public override string Title
        {
            get { return checkBox.Title; }
            set { checkBox.Title = value; }
        }

        public SDCMethodMultiSelectionForm(string methodTitle, string methodHelp) : base(methodHelp)
        {
            SuspendLayout();
            this.checkBox = new SDCCheckBox();
            checkBox.Parent = this;
            this.Title = methodTitle;
            // Starts with no bit set, so unless the caller sets a value, no choice starts from a
            // set bit.
            CurrentSelection = 0;
            checkBox.OnTitleTapped += delegate(object sender, EventArgs e) { TitleBarTapped(this); };
            // Closes directly; CurrentSelection is left unchanged.
            checkBox.OnBackTapped += delegate(object sender, EventArgs e) { DialogResult = System.Windows.Forms.DialogResult.Cancel; };
            checkBox.OnMenuTapped += checkBox_OnMenuTapped;
            ResumeLayout();
        }

        void checkBox_OnMenuTapped(object sender, EventArgs e)
        {
            var popMenu = new List<PopMenuItem>()
            {
                new PopMenuItem("Menu_HART_CommStatus", ImagesManager.Control.Menu.SDC_CommStatus, (int)FunctionCode.CommStatus),
                new PopMenuItem("Menu_HART_DeviceStatus", ImagesManager.Control.Menu.SDC_DeviceStatus, (int)FunctionCode.DeviceStatus),
                new PopMenuItem("Menu_HART_RefValue", ImagesManager.Control.Menu.SDC_Ref, (int)FunctionCode.StandardSource),
            };
            // Help is offered only when the form has help; OK is always the last entry.
            if (helpVisible) popMenu.Add(new PopMenuItem("Menu_HART_Help", ImagesManager.Control.Menu.SDC_Help, (int)FunctionCode.Help));
            popMenu.Add(new PopMenuItem("Menu_OK", ImagesManager.Control.Menu.OK, (int)FunctionCode.OK));

            MenuForm.Entity.Initial(popMenu);
            // Runs when the pop-up menu closes; a dismissed menu gives false and nothing happens.
            MenuForm.Entity.ModalessFormResult = (entity, result) =>
            {
                if (result)
                {
                    switch ((entity as MenuForm).FuncCode)
                    {
                        case (int)FunctionCode.CommStatus:
                            CommStatusTapped();
                            break;
                        case (int)FunctionCode.DeviceStatus:
                            DeviceStatusTapped();
                            break;
                        case (int)FunctionCode.StandardSource:
                            StandardSourceTapped();
                            break;
                        case (int)FunctionCode.Help:
                            HelpTapped(help, Title);
                            break;
                        case (int)FunctionCode.OK:
                            // CurrentSelection changes only here, before the form closes, so the
                            // caller reads it after ShowDialog returns.
                            CurrentSelection = checkBox.GetCheckItemsValue();
                            DialogResult = System.Windows.Forms.DialogResult.OK;
                            break;
                    }
                }
            };
            MenuForm.Entity.Show();
        }

        /// <summary>
        /// False when the base setup fails, a selection list is missing, or no entry was built.
        /// </summary>
        public override bool InitialForm()
        {
            if (!base.InitialForm() || SelectionLabels == null || SelectionValues == null)
            {
                return false;
            }
            List<EnumData> bits = new List<EnumData>();
            // Pairs stop at the shorter list: 4 labels and 3 values give 3 entries, and the fourth
            // label is dropped.
            for (int i = 0; i < SelectionLabels.Count && i < SelectionValues.Count; i++)
            {
                EnumData bit = new EnumData();
                // The int is reinterpreted as unsigned, so -1 becomes 4294967295.
                bit.EnumValue = (uint)SelectionValues[i];
                bit.DescriptionString = SelectionLabels[i];
                bit.HelpString = string.Empty;
                bits.Add(bit);
            }
            checkBox.CheckItemList = bits;
            // Whether the check list could be built decides the result.
            return checkBox.GenerateCheckItemList(CurrentSelection);
        }
    }
}
