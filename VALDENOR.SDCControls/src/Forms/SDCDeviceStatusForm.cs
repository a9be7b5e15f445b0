/*
 * Shows the connected module's device status as a list of check items: eight fixed rows decoded
 * from the standard status byte, followed by one row for each extended status bit the module
 * reports. The constructor creates the page grid, wires its draw, click, title, back and menu
 * handlers, sets the title and fills the list, all inside a suspended layout. Tapping a row opens
 * a message box that names the row and says whether it is set. The menu button opens the reference
 * form, and back closes the dialog with Cancel.
 */
using System;
using System.Drawing;
using VALDENOR.SDCControls.BaseComponent;
using VALDENOR.Windows.Forms;
using VALDENOR.Windows.Helper;
using VALDENOR.Windows.Controls;
using SDCModule;
using VALDENOR.Resources;
using VALDENOR.UI.Components;

namespace VALDENOR.SDCControls.Forms {
    /// <summary>
    /// Device status form.
    /// </summary>
    public class SDCDeviceStatusForm : SDCBaseForm {
        /// <summary>
        /// Page grid that holds every row and owns the title bar; Title reads and writes the grid's
        /// title, so the grid must exist before Title is set.
        /// </summary>
        private ucSDCBasePageGrid<SDCListItemData> deviceStatusList;

        /// <summary>
        /// Labels for the standard status byte, in bit order from most significant to least: index
        /// i describes bit 7 - i, which matches the shifting mask in
        /// GenerateStandardDeviceStatusList. The strings are looked up once, when the class is
        /// first used.
        /// </summary>
        private static string[] standardDeviceStatusLabels = new string[] {
            StringsManager.GetString("SDC_DeviceStatus_MalFunction"),
            StringsManager.GetString("SDC_DeviceStatus_ConfigChanged"),
            StringsManager.GetString("SDC_DeviceStatus_ColdStart"),
            StringsManager.GetString("SDC_DeviceStatus_MoreStatus"),
            StringsManager.GetString("SDC_DeviceStatus_PVAOFixed"),
            StringsManager.GetString("SDC_DeviceStatus_PVAOSaturated"),
            StringsManager.GetString("SDC_DeviceStatus_NonPVOutOfLimit"),
            StringsManager.GetString("SDC_DeviceStatus_PVOutOfLimit")
        };

        public override string Title {
            get {
                return deviceStatusList.Title;
            }
            set {
                deviceStatusList.Title = value;
            }
        }

        #region Constructor
        /// <summary>
        /// Constructor.
        /// </summary>
        public SDCDeviceStatusForm() {
            this.SuspendLayout();
            deviceStatusList = new ucSDCBasePageGrid<SDCListItemData>();
            // Row drawing and tap handling are delegated to this form, and the grid calls back
            // with the row's SDCListItemData.
            deviceStatusList.OnDrawItem = new ucGenericPageGrid<SDCListItemData, SDCListItemData>.OnDrawItemHandler(PageList_OnDrawItem);
            deviceStatusList.OnItemClicked = new ucGenericPageGrid<SDCListItemData, SDCListItemData>.OnItemClickedHandler(OnItemClicked);
            deviceStatusList.Parent = this;
            deviceStatusList.SetMenuImage(ImagesManager.SDC.TemperatureRef);

            deviceStatusList.OnTitleTapped += new EventHandler(deviceStatusList_OnTitleTapped);
            deviceStatusList.OnBackTapped += new EventHandler(deviceStatusList_OnBackTapped);
            deviceStatusList.OnMenuTapped += new EventHandler(deviceStatusList_OnMenuTapped);

            Title = StringsManager.GetString("SDC_DeviceStatus");
            // Rows are built after the handlers are attached and the title is set; with no module
            // instance the list stays empty.
            GenerateDeviceStatusList();
            this.ResumeLayout(false);
        }
        #endregion

        #region Events
        private void deviceStatusList_OnTitleTapped(object sender, EventArgs e) {
            TitleBarTapped(this);
        }

        private void deviceStatusList_OnBackTapped(object sender, EventArgs e) {
            // Setting DialogResult on a form shown modally closes it.
            this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        }

        private void deviceStatusList_OnMenuTapped(object sender, EventArgs e) {
            using (var form = new SDCRefForm()) {
                form.ShowDialog();
            }
        }
        #endregion Events

        #region  Internal utility methods
        /// <summary>
        /// Generate device status list in the form.
        /// </summary>
        protected void GenerateDeviceStatusList() {
            SDCModule.SDCModule currentModule = SDCModule.SDCModule.SDCInstance;

            if (currentModule != null) {
                GenerateStandardDeviceStatusList(currentModule);
                GenerateExtendDeviceStatusList(currentModule);

                // The total is the extended bit count plus the eight standard rows, so 5 extended
                // bits give 13; it comes from the module's count property, not from the rows
                // added.
                deviceStatusList.TotalItemCount = currentModule.ExtendDeviceStatusBitCount + 8;
            }
        }

        /// <summary>
        /// Generate standard device status list in the form.
        /// </summary>
        /// <param name="currentModule"></param>
        protected void GenerateStandardDeviceStatusList(SDCModule.SDCModule currentModule) {
            byte tempDeviceStatus = currentModule.StandardDeviceStatus;
            // The mask starts at the top bit and moves one place right for each row. For example,
            // status 0x81 checks row 0 (mask 0x80, malfunction) and row 7 (mask 0x01, PV out of
            // limit), and leaves every other row unchecked.
            int checker = 0x80;
            SDCListItemData item;

            for (int i = 0; i < 8; i++) {
                item = new SDCListItemData();
                item.ItemStyle = ListItemStyle.Check;
                item.HeadText = standardDeviceStatusLabels[i];
                // Any nonzero masked value converts to true.
                item.Checked = Convert.ToBoolean(checker & tempDeviceStatus);
                deviceStatusList.AddItem(item);

                checker >>= 1;
            }
        }

        /// <summary>
        /// Generate extend device status list in the form.
        /// </summary>
        /// <param name="currentModule"></param>
        protected void GenerateExtendDeviceStatusList(SDCModule.SDCModule currentModule) {
            var extendDeviceStatusList = currentModule.ExtendDeviceStatus;

            if (extendDeviceStatusList != null) {
                SDCListItemData item;

                int index = 0;
                foreach (var deivceStatus in extendDeviceStatusList) {
                    item = new SDCListItemData();
                    item.ItemStyle = ListItemStyle.Check;
                    item.HeadText = deivceStatus.BitLabel;
                    item.Checked = deivceStatus.BitValue;
                    // Extended rows carry their position in the module's list as Tag; standard
                    // rows have no Tag.
                    item.Tag = index;
                    deviceStatusList.AddItem(item);

                    index++;
                }
            }
        }

        private void OnItemClicked(SDCListItemData item) {
            // The status text depends only on the check state, so standard and extended rows use
            // the same wording.
            string message = item.HeadText + Environment.NewLine + Environment.NewLine + (item.Checked ? "STATUS:MalFunction" : "STATUS:Normal");
            string title = SDCControlResourceManager.GetString("SDC_Standard_Device_Status_Title");
            using (var form = new SDCMessageForm()) {
                form.DisableStatusButton = true;
                form.Message = message;
                form.Title = title;
                form.ShowDialog();
            }
        }

        private void PageList_OnDrawItem(System.Drawing.Graphics g, SDCListItemData obj, System.Drawing.Rectangle itemRect, System.Drawing.Font textFont, System.Drawing.Brush textBrush) {
            // The last argument is true when at least one more row height fits between this row's
            // bottom and the bottom edge of the form.
            SDCUIHelper.DrawNormalItem(g, itemRect, obj.HeadText, null, obj.UnitText, obj.TailText, obj.ItemStyle, false, obj.Checked, obj.IsDynamic, (itemRect.Bottom <= this.Height - itemRect.Height));
        }

        #endregion
        #region Clean up
        protected override void Dispose(bool disposing) {
            if (disposing) {
            }

            base.Dispose(disposing);
        }
        #endregion
    }
}
