/*
 * Shows the members of an SDCDrawScope chart as rows in a page grid whose tail text carries the
 * latest published values. After constructing the form with a scope, callers run InitialForm,
 * which sets the title and help flag and calls GenerateScopeList. For a valid chart,
 * GenerateScopeList adds one disabled row per source member and then, when there are
 * subscriptions, connects Pulish as the publish handler and subscribes. Each Pulish call queues
 * UpdateSourceMember on the UI thread, which writes the values into the rows in order. The back
 * button and Dispose both clear the publish handler.
 */
using VALDENOR.Resources;
using VALDENOR.SDCControls.BaseComponent;
using VALDENOR.UI.Components;
using VALDENOR.Windows.Forms;
using VALDENOR.Windows.Helper;
using SDCModule;
using SDCModule.SDCDrawClass;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace VALDENOR.SDCControls.Forms
{
    public class SDCDrawScopeForm : SDCBaseUpdateForm
    {
        #region Fields
        /// <summary>
        /// The grid hosts all rows and the title bar; the Title property reads and writes the
        /// grid's title.
        /// </summary>
        private ucSDCBasePageGrid<SDCListItemData> scopeBox;
        private SDCDrawScope drawScope;
        private Color originalColor;
        #endregion
        #region Properties
        /// <summary>
        /// Decides whether the menu offers a Help entry; InitialForm sets it from whether the scope
        /// has help text.
        /// </summary>
        private bool helpVisible = false;
        public override string Title
        {
            get
            {
                return scopeBox.Title;
            }

            set
            {
                scopeBox.Title = value;
            }
        }
        #endregion
        #region Constructor
        /// <summary>
        /// Builds the grid and wires its title, back and menu taps. The public constructor chains
        /// here before storing the scope.
        /// </summary>
        protected SDCDrawScopeForm()
        {
            this.SuspendLayout();
            scopeBox = new ucSDCBasePageGrid<SDCListItemData>();
            scopeBox.Parent = this;

            scopeBox.OnTitleTapped += new EventHandler(scopeBox_OnTitleTapped);
            scopeBox.OnBackTapped += new EventHandler(scopeBox_OnBackTapped);
            scopeBox.OnMenuTapped += new EventHandler(scopeBox_OnMenuTapped);
            this.ResumeLayout();
        }

        public SDCDrawScopeForm(SDCDrawScope mainDDItem)
            : this()
        {
            this.drawScope = mainDDItem;
        }
        #endregion

        void scopeBox_OnTitleTapped(object sender, EventArgs e)
        {
            TitleBarTapped(this);
        }

        /// <summary>
        /// Runs the chart's exit actions, unsubscribes and detaches Pulish, then closes the form
        /// with Cancel.
        /// </summary>
        private void scopeBox_OnBackTapped(object sender, EventArgs e)
        {
            if (drawScope != null && drawScope.ChartData != null)
            {
                drawScope.ChartData.ChartSourcesDoExitActions();
                drawScope.Unsubscribe();
                drawScope.SubAndPubHandler.PublishSyncEvent = null;
            }
            this.DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// Offers three fixed entries, plus Help when helpVisible is set, and dispatches on the
        /// chosen FuncCode once the menu closes.
        /// </summary>
        private void scopeBox_OnMenuTapped(object sender, EventArgs e)
        {
            List<PopMenuItem> menu = new List<PopMenuItem>()
            {
                new PopMenuItem("Menu_HART_CommStatus", ImagesManager.Control.Menu.SDC_CommStatus, (int)FunctionCode.CommStatus),
                new PopMenuItem("Menu_HART_DeviceStatus", ImagesManager.Control.Menu.SDC_DeviceStatus, (int)FunctionCode.DeviceStatus),
                new PopMenuItem("Menu_HART_RefValue", ImagesManager.Control.Menu.SDC_Ref, (int)FunctionCode.StandardSource)
            };

            if (helpVisible)
                menu.Add(new PopMenuItem("Menu_HART_Help", ImagesManager.Control.Menu.SDC_Help, (int)FunctionCode.Help));

            MenuForm.Entity.Initial(menu);
            MenuForm.Entity.ModalessFormResult = delegate(Object entity, Boolean result)
            {
                // The menu's choice is acted on only when the menu reports a positive result.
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
                            // Help is shown only while the scope exists and is not disposed.
                            if (drawScope != null && !drawScope.IsDisposed)
                                HelpTapped(drawScope.GetHelp(), drawScope.GetLabel());
                            break;
                    }
                }
            };
            MenuForm.Entity.Show();
        }

        /// <summary>
        /// Returns the GenerateScopeList result, or false when no scope was given. The row draw
        /// handler is installed in both cases.
        /// </summary>
        public virtual Boolean InitialForm()
        {
            this.SuspendLayout();
            Boolean retVal = false;
            if (drawScope != null)
            {
                Title = drawScope.GetLabel();

                if (!String.IsNullOrEmpty(drawScope.GetHelp()))
                    helpVisible = true;
                else
                    helpVisible = false;

                retVal = GenerateScopeList();
            }
            scopeBox.OnDrawItem = new ucSDCBasePageGrid<SDCListItemData>.OnDrawItemHandler(PageList_OnDrawItem);
            this.ResumeLayout();
            return retVal;
        }

        /// <summary>
        /// Returns SUCCESS as soon as the update is queued; BeginInvoke does not wait, so the code
        /// does not report how UpdateSourceMember went.
        /// </summary>
        public RETURNCODE Pulish(List<Double> dataList)
        {
            this.BeginInvoke((MethodInvoker)delegate()
            {
                this.UpdateSourceMember(dataList);
            }
            );
            return RETURNCODE.SUCCESS;
        }

        #region Helper
        /// <summary>
        /// Returns true only when InitialScope succeeds, the scope is valid and of chart type,
        /// ChartData exists and at least one row was added. Rows are created before the
        /// subscription starts.
        /// </summary>
        protected Boolean GenerateScopeList()
        {
            Boolean result = false;
            if (drawScope.InitialScope() == RETURNCODE.SUCCESS)
            {
                if (drawScope.IsValid())
                {
                    if (drawScope.ScopeType == itemType.iT_Chart)
                    {
                        if (drawScope.ChartData != null)
                        {
                            result = GenerateChartItems();
                            if (drawScope.ChartData.SubscribeListSize > 0)
                            {
                                drawScope.SubAndPubHandler.PublishSyncEvent = new PublishSyncEventHandler(Pulish);
                                drawScope.Subscribe();
                            }
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Adds one row per member, walking sources and their members in order. For example,
        /// sources with 2 and 3 members produce 5 rows, in that order.
        /// </summary>
        protected Boolean GenerateChartItems()
        {
            Boolean result = false;
            SDCListItemData itemData = null;

            foreach (SDCSource mySource in drawScope.ChartData.SourceList)
            {
                foreach (SDCSourceMember sourceMember in mySource.SourceMembersList)
                {
                    itemData = GenerateSourceDataItem(sourceMember);
                    if (itemData != null)
                    {
                        scopeBox.AddItem(itemData);
                        result = true;
                        itemData = null;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Uses the form title as head text when the member has no label. The member is stored in
        /// Tag, which is how UpdateSourceMember recognises value rows. Rows are disabled so taps
        /// are ignored.
        /// </summary>
        protected SDCListItemData GenerateSourceDataItem(SDCSourceMember itemData)
        {
            SDCListItemData newItem = new SDCListItemData();

            if (newItem != null)
            {
                if (String.IsNullOrEmpty(itemData.Label))
                    newItem.HeadText = Title;
                else
                    newItem.HeadText = itemData.Label;

                newItem.Tag = itemData;
                newItem.Enabled = false;
                newItem.ItemStyle = ListItemStyle.None;
            }
            return newItem;
        }

        /// <summary>
        /// Values are assigned by position: the nth row holding a source member gets dataList[n].
        /// With 5 such rows and 3 values, rows 0 to 2 change and rows 3 and 4 keep their old text;
        /// extra values are ignored. Nothing changes unless ChartSourcesDoRefreshActions returns
        /// SUCCESS.
        /// </summary>
        protected void UpdateSourceMember(List<Double> dataList)
        {
            Int32 counter = 0;
            if (drawScope != null && drawScope.ChartData != null)
            {
                if (drawScope.ChartData.ChartSourcesDoRefreshActions() == RETURNCODE.SUCCESS)
                {
                    foreach (SDCListItemData item in scopeBox.SDCItemList)
                    {
                        if (item.Tag is SDCSourceMember && counter < dataList.Count)
                        {
                            item.TailText = dataList[counter++].ToString();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Shows the scope's help modally and disposes the help form after it closes.
        /// </summary>
        protected virtual void ButtonHelp_Tapped(object sender, EventArgs e)
        {
            if (drawScope != null)
            {
                using (SDCHelpForm frm = new SDCHelpForm(drawScope.GetHelp(), drawScope.GetLabel()))
                {
                    frm.ShowDialog();
                }
            }
        }

        /// <summary>
        /// Unlike the draw grid, this always passes false for the seventh argument and true for the
        /// ninth.
        /// </summary>
        void PageList_OnDrawItem(Graphics g, SDCListItemData obj, Rectangle itemRect, Font textFont, Brush textBrush)
        {
            SDCUIHelper.DrawNormalItem(g, itemRect, obj.HeadText, null, obj.UnitText,
                obj.TailText, obj.ItemStyle, false, obj.Checked, true, (itemRect.Bottom <= this.Height - itemRect.Height));
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {

            }

            // Pulish is detached whatever the disposing flag, then the scope reference is dropped.
            if (drawScope != null && drawScope.ChartData != null)
            {
                drawScope.SubAndPubHandler.PublishSyncEvent = null;
            }
            drawScope = null;
            base.Dispose(disposing);
        }
    }
}
