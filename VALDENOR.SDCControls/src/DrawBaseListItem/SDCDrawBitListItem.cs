using VALDENOR.Windows.Controls;
using VALDENOR.Windows.Forms;
using VALDENOR.Windows.Helper;
using SDCModule;
using SDCModule.SDCDrawClass;
using System;
using System.Windows.Forms;

namespace VALDENOR.SDCControls.DrawBaseListItem
{
    /// <summary>
    /// List item that displays and edits a bit value.
    /// </summary>
    public class SDCDrawBitListItem : SDCDrawBaseListItem
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="SDCDrawBitListItem"/> class.
        /// </summary>
        public SDCDrawBitListItem(SDCDrawBit baseData)
            : base()
        {
            // The style is set before the null check, so even an item without usable data is drawn
            // as a bit item.
            ItemStyle = ListItemStyle.Check;
            ddDrawData = baseData;
            if (ddDrawData != null && !ddDrawData.IsDisposed)
            {
                // Diagnostic bits show the same check glyph, and are updated and edited the same
                // way.
                if (baseData.IsDiagnosticClass())
                {
                    ItemStyle = ListItemStyle.Check;
                }
                // The label and value are loaded right away, with symbol ID -1, so the item shows
                // data before its first external update.
                Update(UpdateType.UPDATE_BOTH, -1);
            }
        }

        #endregion

        #region Virtual Public Methods

        /// <summary>
        /// Updates the item from the bit data.
        /// </summary>
        /// <param name="updateType">The kind of update.</param>
        /// <param name="symbolID">The symbol ID.</param>
        /// <returns>Always <c>false</c>.</returns>
        public override bool Update(UpdateType updateType, int symbolID)
        {
            bool result = false;
            if (ddDrawData != null && !ddDrawData.IsDisposed)
            {
                // A Label update refreshes only the text, a BitValue update refreshes only the
                // check state and highlight, and HighlightAndContent does both.
                if (updateType == UpdateType.UPDATE_BOTH || updateType == UpdateType.UPDATE_STRUCTURE)
                {
                    HeadText = ddDrawData.GetLabel();
                }
                if (updateType == UpdateType.UPDATE_BOTH || updateType == UpdateType.UPDATE_ONE_VALUE)
                {
                    Checked = (ddDrawData as SDCDrawBit).ReadValue();
                    // The highlight follows the database display state, not the Checked value that
                    // was just read.
                    UpdateHighlight();
                }
            }
            return result;
        }

        /// <summary>
        /// Handles the Tapped event of the SDC list item control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        public override void SDCListItem_Tapped(object sender, EventArgs e)
        {
            if (ddDrawData != null && !ddDrawData.IsDisposed)
            {
                // Real-time read-only bits open a status message instead of the edit dialog.
                if (!ddDrawData.IsReadOnlyRealTime())
                {
                    SDCDrawBit bitCheckBoxInstance = ddDrawData as SDCDrawBit;
                    if (bitCheckBoxInstance != null)
                    {
                        using (VALDENOR.SDCControls.Forms.SDCMultiSelectForm sdcMultiSelectForm =
                            new VALDENOR.SDCControls.Forms.SDCMultiSelectForm(bitCheckBoxInstance))
                        {
                            // The pre-edit actions must return OK and the form must initialize
                            // before the dialog is shown; if either fails, nothing is edited.
                            if (bitCheckBoxInstance.DoPreEditActions() == RETURNCODE.SUCCESS &&
                                sdcMultiSelectForm.InitialForm())
                            {
                                if (DialogResult.OK == sdcMultiSelectForm.ShowDialog())
                                {
                                    // Post-edit actions and a new highlight happen only when the
                                    // dialog closes with OK; on Cancel the bit stays as it was.
                                    bitCheckBoxInstance.DoPostEditActions();
                                    UpdateHighlight();
                                }
                            }
                        }
                    }
                }
                else
                {
                    SDCDrawBit bitCheckBoxInstance = ddDrawData as SDCDrawBit;
                    if (bitCheckBoxInstance != null)
                    {
                        string message = string.Concat(ddDrawData.GetLabel(), Environment.NewLine, Environment.NewLine,
                            bitCheckBoxInstance.ReadValue() ? "STATUS:Set" : "STATUS:Clear");
                        string bitHelp = ddDrawData.GetHelp();
                        if (!string.IsNullOrEmpty(bitHelp))
                        {
                            message = string.Concat(message, Environment.NewLine, "Help:", bitHelp);
                        }
                        string title = (ddDrawData as SDCDrawBit).GetLabel();
                        using (VALDENOR.SDCControls.Forms.SDCMessageForm sdcMessageForm = new VALDENOR.SDCControls.Forms.SDCMessageForm())
                        {
                            sdcMessageForm.Message = message;
                            sdcMessageForm.Title = title;
                            sdcMessageForm.ShowDialog();
                        }
                    }
                }
            }
        }
        #endregion

        #region Protected Virtual Methods

        /// <summary>
        /// Updates the highlight.
        /// </summary>
        protected override void UpdateHighlight()
        {
            if (ddDrawData != null && !ddDrawData.IsDisposed)
            {
                SDCDrawBit bitInstance = ddDrawData as SDCDrawBit;
                // The item is highlighted while the bit's display value differs from the database
                // value.
                if (bitInstance.IsDataBaseDisplayValueChanged())
                {
                    BackColor = SDCControlResourceManager.HighlightColor;
                }
                else
                {
                    BackColor = originalColor;
                }
            }

        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        /// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
            }
            // The bit data reference is cleared whether disposing is true or false, so every later
            // Update or Tapped call does nothing.
            ddDrawData = null;
            base.Dispose(disposing);
        }
        #endregion
    }
}
