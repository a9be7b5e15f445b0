using VALDENOR.Resources;
using VALDENOR.SDCControls.BaseComponent;
using VALDENOR.Windows.Controls;
using VALDENOR.Windows.Helper;
using SDCModule;
using SDCModule.SDCDrawClass;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace VALDENOR.SDCControls.Forms
{
    /// <summary>
    /// SDC checkbox form.
    /// </summary>
    public class SDCCheckBox : ucSDCBasePageGrid<SDCListItemData>
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="SDCCheckBox"/> class.
        /// </summary>
        public SDCCheckBox()
            : base()
        {
            // Both handlers are wired before any item exists, so every item added later is clicked
            // and drawn through this class.
            OnItemClicked = PageList_OnItemClicked;
            OnDrawItem = PageList_OnDrawItem;
            // The menu button shows the Ok image, used here as the confirm action for the bit
            // list.
            btnMenu.Image = ImagesManager.General.Ok;
        }

        #endregion

        #region Protected Members

        /// <summary>
        /// The original bit color
        /// </summary>
        protected Color originalBitColor = new Color();

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets a value indicating whether this instance is read only.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is read only; otherwise, <c>false</c>.
        /// </value>
        public bool IsReadOnly
        {
            get
            {
                return isReadOnly;
            }
            set
            {
                isReadOnly = value;
            }
        }

        /// <summary>
        /// Gets or sets the bit check enum data.
        /// </summary>
        /// <value>
        /// The bit check enum data.
        /// </value>
        public List<EnumData> CheckItemList
        {
            get
            {
                return CheckItemListField;
            }
            set
            {
                CheckItemListField = value;
            }
        }

        #endregion

        #region Private Members

        /// <summary>
        /// The is read only
        /// </summary>
        private bool isReadOnly = false;

        /// <summary>
        /// The check item list field
        /// </summary>
        private List<EnumData> CheckItemListField;

        #endregion

        #region Public Methods

        /// <summary>
        /// Generates the check item list.
        /// </summary>
        /// <param name="bitEnumValue">The bit enum value.</param>
        public virtual bool GenerateCheckItemList(uint bitEnumValue)
        {
            bool generateResult = false;
            SDCListItemData checkItem = null;
            // With a null or empty CheckItemList nothing is added and the method returns false.
            if (CheckItemList != null && CheckItemList.Count > 0)
            {
                foreach (EnumData enumData in CheckItemList)
                {
                    // A bit counts as set when any bit of its EnumValue overlaps the input.
                    // Example: value 0x05 with EnumValue 0x04 gives true, with 0x02 gives false.
                    checkItem = GenerateCheckItem(enumData, ((bitEnumValue & enumData.EnumValue) == 0) ? false : true);
                    if (checkItem != null)
                    {
                        // The result is true if at least one item was added; the last item is not
                        // returned.
                        generateResult = true;
                    }
                }
            }
            return generateResult;
        }

        /// <summary>
        /// Generates the std check item.
        /// </summary>
        /// <param name="bitData">The bit data.</param>
        /// <param name="bitValue">if set to <c>true</c> [bit value].</param>
        /// <returns>generated check item</returns>
        protected virtual SDCListItemData GenerateCheckItem(EnumData bitData, bool bitValue)
        {
            SDCListItemData checkItem = new SDCListItemData();
            if (checkItem != null)
            {
                // The back color of the first item generated is kept as the unhighlighted color
                // that Bit_Click restores later.
                if (originalBitColor.IsEmpty) originalBitColor = checkItem.BackColor;
                checkItem.ItemStyle = ListItemStyle.Check;
                checkItem.HeadText = bitData.DescriptionString;
                checkItem.Checked = bitValue;
                checkItem.Help = bitData.HelpString;
                // Tag keeps the value read at creation, so Bit_Click can tell whether the user has
                // changed the bit since then.
                checkItem.Tag = bitValue;
                AddItem(checkItem);
            }
            return checkItem;
        }

        /// <summary>
        /// Generates the check item.
        /// </summary>
        /// <param name="bitData">The bit data.</param>
        public virtual bool GenerateCheckItem(SDCDrawBit bitData)
        {
            bool generateResult = false;
            SDCListItemData checkItem = new SDCListItemData();
            if (checkItem != null)
            {
                if (originalBitColor.IsEmpty) originalBitColor = checkItem.BackColor;
                checkItem.ItemStyle = ListItemStyle.Check;
                checkItem.HeadText = bitData.GetLabel();
                checkItem.Checked = bitData.ReadValue();
                checkItem.Help = bitData.GetHelp();
                // ReadValue is called a second time for Tag, so Tag holds whatever the bit reads
                // at that moment.
                checkItem.Tag = bitData.ReadValue();
                AddItem(checkItem);
                generateResult = true;
            }
            return generateResult;
        }

        /// <summary>
        /// Bits the click.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        protected void Bit_Click(object sender, EventArgs e)
        {
            SDCListItemData bitCheck = sender as SDCListItemData;
            if (bitCheck != null)
            {
                if (!IsReadOnly)
                {
                    // In editable mode a click only toggles the local item; nothing is written to
                    // the device here.
                    bitCheck.Checked = !bitCheck.Checked;
                    // The item is highlighted while it differs from its Tag value and goes back to
                    // originalBitColor once toggled back.
                    if (bitCheck.Checked != Convert.ToBoolean(bitCheck.Tag))
                    {
                        bitCheck.BackColor = SDCControlResourceManager.HighlightColor;
                    }
                    else
                    {
                        bitCheck.BackColor = originalBitColor;
                    }
                }
                else
                {
                    // In read-only mode a click shows the label and the Set or Clear status
                    // instead of changing the bit, with help text added only when there is some.
                    string message = string.Concat(bitCheck.HeadText, Environment.NewLine, Environment.NewLine, bitCheck.Checked ? "STATUS:Set" : "STATUS:Clear");
                    string bitHelp = bitCheck.Help;
                    if (!string.IsNullOrEmpty(bitHelp))
                    {
                        message = string.Concat(message, Environment.NewLine, "Help:", bitHelp);
                    }
                    using (SDCMessageForm sdcMessageForm = new SDCMessageForm())
                    {
                        sdcMessageForm.Message = message;
                        sdcMessageForm.Title = bitCheck.HeadText;
                        sdcMessageForm.ShowDialog();
                    }
                }
            }
        }

        /// <summary>
        /// Gets the check items value.
        /// </summary>
        /// <returns>the bit value of the check items.</returns>
        public virtual uint GetCheckItemsValue()
        {
            uint checkItemValue = 0;
            int checkItemIndex = 0;
            foreach (var item in SDCItemList)
            {
                // Only BitItem entries are counted, so the n-th bit item pairs with
                // CheckItemList[n]; this holds only while items were added in CheckItemList order.
                if (item.ItemStyle == ListItemStyle.Check)
                {
                    // Checked items OR in their EnumValue. Example: the first and third items
                    // checked with values 0x01, 0x02, 0x04 give 0x05.
                    checkItemValue |= (item.Checked ? CheckItemList[checkItemIndex].EnumValue : 0);
                    ++checkItemIndex;
                }
            }
            return checkItemValue;
        }

        /// <summary>
        /// Gets the checked state of the first check item.
        /// </summary>
        /// <returns><c>true</c> if the first check item is checked; otherwise, <c>false</c>.</returns>
        public virtual bool GetCheckItemValue()
        {
            bool checkItemValue = false;
            foreach (var item in SDCItemList)
            {
                if (item.ItemStyle == ListItemStyle.Check)
                {
                    // Only the first BitItem is read because of the break; false is returned if
                    // there is no bit item.
                    checkItemValue |= item.Checked;
                    break;
                }
            }
            return checkItemValue;
        }
        #endregion

        #region Private Method

        protected void PageList_OnItemClicked(SDCListItemData obj)
        {
            // Disabled items ignore clicks completely, so they neither toggle nor show the status
            // message.
            if (obj.Enabled)
            {
                Bit_Click(obj, null);
            }
        }

        private void PageList_OnDrawItem(Graphics g, SDCListItemData obj, Rectangle itemRect,
            Font textFont, Brush textBrush)
        {
            // The last argument is true only when another full item height fits below this item
            // inside the control.
            SDCUIHelper.DrawNormalItem(g, itemRect, obj.HeadText, null, obj.UnitText,
                obj.TailText, obj.ItemStyle, !IsReadOnly, obj.Checked, obj.IsDynamic, itemRect.Bottom <= Height - itemRect.Height);
        }
        #endregion
    }
}
