using System;
using System.Collections.Generic;
using SDCModule;
using SDCModule.SDCDrawClass;
using VALDENOR.Resources;
using VALDENOR.UI.Components;

namespace VALDENOR.SDCControls.Forms
{
    /// <summary>
    /// A menu a running method shows: its items as a list and its buttons in the pop-up menu.
    /// Choosing a button hands its index back to the waiting method; Back hands back none.
    /// </summary>
    public class SDCMethodMenu : SDCDrawItemListForm
    {
        protected SDCMethodMenuData menuData = null;
        protected List<string> buttonNames = new List<string>();

        public SDCMethodMenu(SDCMethodMenuData menuData, IntPtr showData, IntPtr userInputData)
            : base(menuData, true)
        {
            this.menuData = menuData;
            if (menuData != null && menuData.SetExchangeData(showData, userInputData))
            {
                menuData.SetSymbolID();
            }
        }

        /// <summary>
        /// False when there is neither an item nor a button to show.
        /// </summary>
        public override bool InitialForm()
        {
            List<string> names;

            if (menuData == null)
            {
                return false;
            }
            if (menuData.GetComboList(out names) == RETURNCODE.SUCCESS && names != null)
            {
                buttonNames = names;
            }
            menuData.SDCDrawDialog_BeforeExecute((ushort)buttonNames.Count);
            bool hasItems = base.InitialForm();
            return hasItems || buttonNames.Count > 0;
        }

        protected override void btnMenu_Tapped(object sender, EventArgs e)
        {
            List<PopMenuItem> popList = new List<PopMenuItem>();
            for (int i = 0; i < buttonNames.Count; i++)
            {
                popList.Add(new PopMenuItem(buttonNames[i], ImagesManager.Control.Menu.OK, i));
            }
            MenuForm.Entity.Initial(popList);
            MenuForm.Entity.ModalessFormResult = delegate(object entity, bool result)
            {
                if (result)
                {
                    menuData.SetClickedButton((entity as MenuForm).FuncCode);
                    menuData.TriggerWaitingEvent();
                    this.DialogResult = System.Windows.Forms.DialogResult.OK;
                }
            };
            MenuForm.Entity.Show();
        }

        protected override void btnBack_Tapped(object sender, EventArgs e)
        {
            // The method waits on its event; it is woken without a chosen button.
            menuData.TriggerWaitingEvent();
            base.btnBack_Tapped(sender, e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && menuData != null && !menuData.IsDisposed)
            {
                menuData.SDCDrawDialog_AfterExecute();
            }
            base.Dispose(disposing);
        }
    }
}
