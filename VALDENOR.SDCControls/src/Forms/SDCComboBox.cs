/*
 * Presents a paged list of radio-style items where at most one choice is checked, and reads that
 * choice back as an integer. The constructor routes the base grid's click and draw callbacks to
 * this class. Either GenerateRadioList overload appends items and pre-checks the one matching the
 * selection argument. A click on an enabled, unchecked item clears every item before checking it,
 * and GetRadioItemsValue returns the Tag of the first checked item.
 */
using System.Collections.Generic;
using System.Drawing;
using VALDENOR.SDCControls.BaseComponent;
using VALDENOR.Windows.Controls;
using VALDENOR.Windows.Helper;
using VALDENOR.Resources;
using SDCModule;

namespace VALDENOR.SDCControls.Forms
{
    /// <summary>
    /// 简单下拉列表，基于分页按钮列表
    /// </summary>
    public class SDCComboBox : ucSDCBasePageGrid<SDCListItemData>
    {
        /// <summary>
        /// Assigning these delegates makes the base grid send every item click and every item paint
        /// to the handlers in this class.
        /// </summary>
        public SDCComboBox()
        {
            OnItemClicked = PageList_OnItemClicked;
            OnDrawItem = PageList_OnDrawItem;
            btnMenu.Image = ImagesManager.General.Ok;
        }

        #region Radio
        /// <summary>
        /// The selection is matched against each item's description text, not its value, so every
        /// entry whose description equals selectedEnum starts checked. Returns false for a null or
        /// empty list and true once any item is added.
        /// </summary>
        public virtual bool GenerateRadioList(List<EnumData> radioItemList, string selectedEnum)
        {
            bool retVal = false;
            SDCListItemData radioItem = null;
            int i = 0;
            if (radioItemList != null)
            {
                foreach (var radioData in radioItemList)
                {
                    radioItem = GenerateRadioItem(radioData, selectedEnum);
                    if (radioItem != null)
                    {
                        i++;
                        AddItem(radioItem);
                        radioItem = null;
                        retVal = true;
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// Each item's Tag is its position in the list, stored as uint. For example, ["Low","High"]
        /// with selectedEnum 1 checks "High", whose Tag is 1. A negative selectedEnum never equals
        /// the uint counter, so no item is checked.
        /// </summary>
        public virtual bool GenerateRadioList(List<string> radioItemList, int selectedEnum)
        {
            bool retVal = false;
            SDCListItemData radioItem = null;
            uint i = 0;
            if (radioItemList != null)
            {
                foreach (var radioString in radioItemList)
                {
                    radioItem = GenerateRadioItem(radioString, i, (selectedEnum == i));
                    if (radioItem != null)
                    {
                        i++;
                        AddItem(radioItem);
                        radioItem = null;
                        retVal = true;
                    }
                }
            }
            return retVal;
        }

        protected virtual SDCListItemData GenerateRadioItem(EnumData radioData, string selectedEnum)
        {
            SDCListItemData retVal = new SDCListItemData();
            if (retVal != null)
            {
                retVal.ItemStyle = ListItemStyle.Radio;
                retVal.Tag = radioData.EnumValue;
                retVal.HeadText = radioData.DescriptionString;
                if (radioData.DescriptionString == selectedEnum)
                {
                    retVal.Checked = true;
                }
            }
            return retVal;
        }

        protected virtual SDCListItemData GenerateRadioItem(string radioString, uint radioValue, bool isSelected)
        {
            SDCListItemData retVal = new SDCListItemData();
            if (retVal != null)
            {
                retVal.ItemStyle = ListItemStyle.Radio;
                retVal.Tag = radioValue;
                retVal.HeadText = radioString;
                if (isSelected)
                {
                    retVal.Checked = true;
                }
            }
            return retVal;
        }

        /// <summary>
        /// Ignores null senders and items that are already checked. Otherwise it unchecks all items
        /// before checking the clicked one, so it ends as the only checked item.
        /// </summary>
        protected virtual void RadioItem_Click(object sender, System.EventArgs e)
        {
            SDCListItemData radioItem = sender as SDCListItemData;
            if (radioItem != null && !radioItem.Checked)
            {
                foreach (SDCListItemData item in this.SDCItemList)
                {
                    item.Checked = false;
                }
                radioItem.Checked = true;
            }
        }

        /// <summary>
        /// Returns -1 when no item is checked; otherwise it unboxes the first checked item's Tag as
        /// uint.
        /// </summary>
        public virtual int GetRadioItemsValue()
        {
            int retVal = -1;
            foreach (SDCListItemData item in this.SDCItemList)
            {
                if (item.Checked)
                {
                    retVal = (int)(uint)item.Tag;
                    break;
                }
            }
            return retVal;
        }
        #endregion

        #region Events
        /// <summary>
        /// Disabled items are skipped, so clicking them leaves the selection unchanged.
        /// </summary>
        protected void PageList_OnItemClicked(SDCListItemData obj)
        {
            if (!obj.Enabled)
            {
                return;
            }
            RadioItem_Click(obj, null);
        }

        void PageList_OnDrawItem(Graphics g, SDCListItemData obj, Rectangle itemRect, Font textFont, Brush textBrush)
        {
            // The last argument is true only when another full item height still fits below this
            // row inside the control. With Height 200 and rows 40 high, a row ending at 160 gets
            // true and a row ending at 200 gets false.
            SDCUIHelper.DrawNormalItem(g, itemRect, obj.HeadText, null, obj.UnitText, obj.TailText, obj.ItemStyle, true, obj.Checked, obj.IsDynamic, (itemRect.Bottom <= Height - itemRect.Height));
        }
        #endregion
    }
}
