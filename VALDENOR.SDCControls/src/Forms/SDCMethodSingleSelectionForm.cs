/*
 * A method-step form that lets the user pick one entry from a radio list and hands back the chosen
 * value. The caller fills SelectionLabels and SelectionValues, optionally sets CurrentSelection,
 * and then calls InitialForm, which builds the radio list in the combo box. The combo box's menu
 * button opens the shared MenuForm popup, whose function codes route to status, reference, help
 * and OK actions. OK stores the picked value in CurrentSelection and closes with DialogResult.OK,
 * while the back button closes with Cancel.
 */
namespace VALDENOR.SDCControls.Forms
{
    using VALDENOR.Resources;
using VALDENOR.UI.Components;
using VALDENOR.Windows.Controls;
using VALDENOR.Windows.Forms;
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;

    public class SDCMethodSingleSelectionForm: SDCMethodEditBaseForm
    {
        protected SDCComboBox comboBox;

        public List<string> SelectionLabels { get; set; }

        public List<int> SelectionValues { get; set; }

        public int CurrentSelection { get; set; }

        /// <summary>
        /// Stored only in the combo box; the form keeps no copy of the title.
        /// </summary>
        public override string Title
        {
            get
            {
                return comboBox.Title;
            }
            set
            {
                comboBox.Title = value;
            }
        }

        public SDCMethodSingleSelectionForm(string methodTitle, string methodHelp) : base(methodHelp)
        {
            SuspendLayout();
            this.comboBox = new SDCComboBox();
            comboBox.Parent = this;

            // This must come after comboBox is created, because the Title setter writes straight
            // into it.
            this.Title = methodTitle;

            // Stays -1 until the caller sets a selection or OK is tapped. InitialForm also passes
            // it to GenerateRadioList as the entry to show as checked.
            CurrentSelection = -1;
            comboBox.OnTitleTapped += comboBox_OnTitleTapped;
            comboBox.OnBackTapped += comboBox_OnBackTapped;
            comboBox.OnMenuTapped += comboBox_OnMenuTapped;
            ResumeLayout();

        }

        void comboBox_OnTitleTapped(object sender, EventArgs e)
        {
            TitleBarTapped(this);
        }

        void comboBox_OnBackTapped(object sender, EventArgs e)
        {
            DialogResult = System.Windows.Forms.DialogResult.Cancel;
        }

        void comboBox_OnMenuTapped(object sender, EventArgs e)
        {
            var popMenu = new List<PopMenuItem>()
            { 
                new PopMenuItem("Menu_HART_CommStatus", ImagesManager.Control.Menu.SDC_CommStatus, 0),
                new PopMenuItem("Menu_HART_DeviceStatus", ImagesManager.Control.Menu.SDC_DeviceStatus, 1),                
                new PopMenuItem("Menu_HART_RefValue", ImagesManager.Control.Menu.SDC_Ref, 2),
            };
            // Codes are fixed per action rather than by position in the list, so OK stays code 4
            // whether or not the help entry is present.
            if (helpVisible) popMenu.Add(new PopMenuItem("Menu_HART_Help", ImagesManager.Control.Menu.SDC_Help, 3));
            popMenu.Add(new PopMenuItem("Menu_OK", ImagesManager.Control.Menu.OK, 4));

            MenuForm.Entity.Initial(popMenu);
            // MenuForm.Entity is shared, so this assignment replaces any callback set earlier.
            // Nothing happens unless result is true.
            MenuForm.Entity.ModalessFormResult = (entity, result) =>
            {
                if (result)
                {
                    switch ((entity as MenuForm).FuncCode)
                    {
                        case 0:
                            CommStatusTapped();
                            break;
                        case 1:
                            DeviceStatusTapped();
                            break;
                        case 2:
                            StandardSourceTapped();
                            break;
                        case 3:
                            HelpTapped(help, Title);
                            break;
                        case 4:
                            OKTapped();
                            break;
                    }
                }
            };
            MenuForm.Entity.Show();
        }

        private void OKTapped()
        {
            // Copies the checked radio entry from the combo box before closing, so the caller can
            // read it after ShowDialog returns.
            CurrentSelection = comboBox.GetRadioItemsValue();
            DialogResult = System.Windows.Forms.DialogResult.OK;
        }

        public override bool InitialForm()
        {
            bool result = false;
            // Returns false, and builds no list, if base initialisation fails or either list is
            // null.
            if (base.InitialForm() && SelectionLabels != null && SelectionValues != null)
                result = comboBox.GenerateRadioList(SelectionLabels, CurrentSelection);
            return result;
        }

        protected override void Dispose(bool disposing)
        {

            if (disposing)
            {
                // The lists are cleared only on an explicit dispose.
                SelectionLabels = null;
                SelectionValues = null;
            }
            base.Dispose(disposing);
        }
    }
}
