using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using SDCModule.SDCDataExchange;
#if SDC625
using SDC625;
#else
#endif

namespace SDCModule.SDCDrawClass
{
    /// <summary>
    /// 
    /// </summary>
    public abstract class SDCDrawBase: IDisposable
    {
        /// <summary>
        /// 
        /// </summary>
        private SDCControlUpdateEventHandler sdcControlUpdateEvent;
        /// <summary>
        /// 
        /// </summary>
        private SDCControlDeleteElementEventHandler sdcControlDeleteElementEvent;

        /// <summary>
        /// 
        /// </summary>
        protected bool IsInAction = false;
        /// <summary>
        /// 
        /// </summary>
        protected bool isDisposed = false;

        /// <summary>
        /// 
        /// </summary>
        protected IntPtr ReferencePtr = IntPtr.Zero;
        /// <summary>
        /// 
        /// </summary>
        protected IntPtr ItemBaseData = IntPtr.Zero;
        /// <summary>
        /// 
        /// </summary>
        protected IntPtr NewTreePtr = IntPtr.Zero;
        /// <summary>
        /// 
        /// </summary>
        protected IntPtr HoldTreePtr = IntPtr.Zero;
        /// <summary>
        /// 
        /// </summary>
        protected SDCDrawBase ParentDrawObject;
        /// <summary>
        /// 
        /// </summary>
        protected IntPtr DDItemReferencePtr = IntPtr.Zero;

        #region FF Event Support

        /// <summary>
        /// when something in FF wants to update the application this handler will be envoked.
        /// </summary>
        public event SDCControlUpdateEventHandler SDCControlUpdateEvent
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { sdcControlUpdateEvent += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { sdcControlUpdateEvent -= value; }
        }

        /// <summary>
        /// when something in FF wants to delete part of the application this handler will be envoked.
        /// </summary>
        public event SDCControlDeleteElementEventHandler SDCControlDeleteElementEvent
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { sdcControlDeleteElementEvent += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { sdcControlDeleteElementEvent -= value; }
        }

        #endregion

        /// <summary>
        /// 
        /// </summary>
        public List<SDCDrawBase> DrawList { get; protected set; }
        /// <summary>
        /// 
        /// </summary>
        public UInt32 SymbolID { get; protected set; } //()m_symblID
        /// <summary>
        /// 
        /// </summary>
        public menuItemDrawingStyles DisplayType { get; set; }
        /// <summary>
        /// 
        /// </summary>
        public LeafData ObjectLocation { get; set; }
        /// <summary>
        /// 
        /// </summary>
        public menuHist ObjectHistory { get; set; }
        /// <summary>
        /// 
        /// </summary>
        public IntPtr StartTreePtr { get; protected set; } //aka (hStartTree)
        /// <summary>
        /// 
        /// </summary>
        public UInt32 PageNumber { get; set; }
        /// <summary>
        /// 
        /// </summary>
        public int DDItemIndex
        { 
            get;
            set;
        }
        /// <summary>
        /// 
        /// </summary>
        public bool IsReadOnly { get; protected set; }
        /// <summary>
        /// 
        /// </summary>
        public bool IsNoLabel { get; protected set; }
        /// <summary>
        /// 
        /// </summary>
        public bool IsNoUnit { get; protected set; }
        /// <summary>
        /// 
        /// </summary>
        public bool IsInline { get; protected set; } //aka (isXitem)
        /// <summary>
        /// 
        /// </summary>
        public bool IsDisplayValue { get; protected set; }
        /// <summary>
        /// 
        /// </summary>
        public bool IsReview { get; protected set; } //aka (bInReview)
        /// <summary>
        /// 
        /// </summary>
        public bool IsOverLine { get; protected set; } //aka (bOverLine || b_overLine)
        /// <summary>
        /// 
        /// </summary>
        public bool IsARoot { get; set; }
        /// <summary>
        /// 
        /// </summary>
        public bool IsAButton { get; set; }
        /// <summary>
        /// 
        /// </summary>
        public bool IsDynamic 
        { 
            get
            {
                bool retVal = false;
                IntPtr itemPtr = GetItem();
                if (itemPtr != IntPtr.Zero)
                {
                    retVal = SDChCitemBaseInterface.SDChCitemBaseIsDynamic(itemPtr);
                }
                return retVal;
            }
        }
        /// <summary>
        /// 
        /// </summary>
        public double ControlColumnMultiplier { get; protected set; } //Defined in set relative location as a learning aid (sorry that is legacy bad design)
        /// <summary>
        /// 
        /// </summary>
        public ControlPoint ControlTopLeftLocation { get; protected set; }  //Defined in set relative location as a learning aid (sorry that is legacy bad design)
        /// <summary>
        /// 
        /// </summary>
        public int ControlCenterOffset { get; protected set; }  //Defined in set relative location as a learning aid (sorry that is legacy bad design)
        /// <summary>
        /// 
        /// </summary>
        public bool IsDisposed
        {
            get { return isDisposed; }
        } //aka (CheckDispose)

        /// <summary>
        /// 
        /// </summary>
        public abstract void StaleDynamics();

        /// <summary>
        /// Fills this draw object (and its children) from the item with the given symbol id.
        /// </summary>
        /// <param name="selfSymbolID"></param>
        /// <param name="history"></param>
        /// <param name="updateMenuTreePtr"></param>
        /// <returns></returns>
        public abstract int FillSelf(uint selfSymbolID, menuHist history, IntPtr updateMenuTreePtr);

        /// <summary>
        /// 
        /// </summary>
        /// <param name="drawType"></param>
        /// <param name="parentDrawObject"></param>
        public SDCDrawBase(menuItemDrawingStyles drawType, SDCDrawBase parentDrawObject)
        {
            DisplayType = drawType;
            ParentDrawObject = parentDrawObject;
            SymbolID = 0;

            menuHist myHist = ObjectHistory;
            myHist.parentStyle = drawType;
            myHist.inReview = false;
            if (drawType == menuItemDrawingStyles.mds_dialog)
            {
                myHist.dlgInPath = true;
            }
            else if (drawType == menuItemDrawingStyles.mds_methDialog)
            {
                myHist.dlgInPath = true;
                myHist.inMethDlg = true;
            }
            else if (drawType == menuItemDrawingStyles.mds_menu)
            {
                myHist.inPopMenu = true;
            }

            ObjectLocation.Clear();
            PageNumber = 0;
            IsReadOnly = false;
            IsNoLabel = false;
            IsInline = false;
            IsDisplayValue = false;
            IsReview = false;
            IsARoot = false;
            IsAButton = false;
            DDItemReferencePtr = IntPtr.Zero;
            ItemBaseData = IntPtr.Zero;
            StartTreePtr = IntPtr.Zero;
            NewTreePtr = IntPtr.Zero;
            HoldTreePtr = IntPtr.Zero;
            DDItemIndex = -1;
            IsInAction = false;
            ReferencePtr = IntPtr.Zero;
            DrawList = new List<SDCDrawBase>();
            ControlColumnMultiplier = 0;
            ControlTopLeftLocation = new ControlPoint(0,0);
            ControlCenterOffset = 0;
            ObjectHistory = myHist;
        }

        #region IDisposable Members

        /// <summary>
        /// Implement IDisposable. Do not make this method virtual.
        /// A derived class should not be able to override this method.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // This object will be cleaned up by the Dispose method.
            // Therefore, you should call GC.SupressFinalize to
            // take this object off the finalization queue
            // and prevent finalization code for this object
            // from executing a second time.
            GC.SuppressFinalize(this);
        }
        
        #endregion
        
        #region start with FF base functions

        /******************** Start With FF Base functions *****************/
        /************************* Constructor *****************************/
        /// <summary>
        /// Relative Constructor.
        /// </summary>
        /// <param name="referencePtr">Relative reference to all Data Exchange Filling.</param>
        /// <returns>the symbol id that was filled, 0 if the reference is missing.</returns>
        public virtual UInt32 FillRelative(IntPtr referencePtr) //"Construct090"
        {
            UInt32 symbolID = 0;

            if (referencePtr == IntPtr.Zero)
            {
                return 0;
            }

            Int32 itemIndex = DDItemIndex;
            SDCDrawBaseFillItemIndex(referencePtr, ref itemIndex);
            DDItemIndex = itemIndex;

            SDCDrawBaseFillDDItemReference(referencePtr, ref DDItemReferencePtr);

            SDCDrawBaseFillSymbolID(referencePtr, out ItemBaseData, ref symbolID);
            SymbolID = symbolID;

            return SymbolID;
        }


        /// <summary>
        /// Returns the item pointer for the item with the symbol id.  "FF_getSymbolItem080"
        /// The problem is there will still going to be script handles that are not capture
        /// by FF.The reason being we do not have an ITEM_ID yet! so when the ITEM_ID is return 
        /// and the item is accessible then we can make our connection so it can be edited.
        /// </summary>
        /// <returns></returns>
        public IntPtr GetItem()
        {
            RETURNCODE rc;
            IntPtr hItem = IntPtr.Zero;
            if (ItemBaseData == IntPtr.Zero)
            {
                SDCModule m = SDCModule.SDCInstance;
                if (m == null) { return IntPtr.Zero; }

                rc = SDCDeviceInterface.SDChCddbDeviceGetItemBySymbolNumber(m.CurrentSDCDLL.CurrentDevice, SymbolID, ref hItem);

                if (rc == RETURNCODE.SUCCESS && hItem != IntPtr.Zero)
                {
                    ItemBaseData = hItem;
                }
                else
                {
                    return IntPtr.Zero;
                }
            }
            return ItemBaseData;
        }

        /// <summary>
        /// Copies the bool char attributes.
        /// </summary>
        /// <param name="menuObjectSource">The menu object source.</param>
        public void CopyMenuObjectBoolAttribute(IntPtr menuObjectSource)
        {
            MenuObjectBoolAttribute data = new MenuObjectBoolAttribute();

            data.IsReadOnly = false;
            data.IsNoLabel = false;
            data.IsNoUnit = false;
            data.IsInLine = false;
            data.IsDisplayValue = false;
            data.IsReview = false;

            SDChCmenuInterface.SDChCmenuItemCopyBoolAttribute(menuObjectSource, out data);
            IsReadOnly = data.IsReadOnly;
            IsNoLabel = data.IsNoLabel;
            IsNoUnit = data.IsNoUnit;
            IsInline = data.IsInLine;
            IsDisplayValue = data.IsDisplayValue;
            IsReview = data.IsReview;

        }

        /// <summary>
        /// Acquires the index the select the correct item in
        /// a collection.
        /// </summary>
        /// <param name="hCmenuTreePtr">The h cmenu tree PTR.</param>
        public void SetIndex(IntPtr hCmenuTreePtr)
        {
            int retVal = 0;

            if (hCmenuTreePtr != IntPtr.Zero)
            {
                retVal = SDChCmenuInterface.SDCMenuTreeGetIndex(hCmenuTreePtr);
                if (retVal != 0)
                {
                    DDItemIndex = retVal;
                }
            }
        }

        /// <summary>
        /// Returns the label for an item.
        /// </summary>
        /// <returns></returns>
        public virtual string GetLabel()
        {
            string label = String.Empty;
            string helpText = String.Empty;
            bool hasValidReference = false;

            if (DDItemReferencePtr != IntPtr.Zero)
            {
                SDChCreferenceInterface.
                    GetReferenceItemLabel(DDItemReferencePtr, 
                    out label, out hasValidReference, out helpText);
            }

            if (label.Length == 0)
            {
                if (GetItem() != IntPtr.Zero)
                {
                    SDChCitemBaseInterface.GethCbaseItemLabel(ItemBaseData, out label);
                }
            }

            label = label.Trim();
            
            return label;
        }

        /// <summary>
        /// Returns the help for an item.
        /// </summary>
        /// <returns></returns>
        public virtual string GetHelp()
        {
            string helpText = String.Empty;
            string label = String.Empty;
            bool hasValidReference = false;

            if (DDItemReferencePtr != IntPtr.Zero)
            {
                SDChCreferenceInterface.
                    GetReferenceItemLabel(DDItemReferencePtr,
                    out label, out hasValidReference,out helpText);
            }

            if (helpText.Length == 0)
            {
                if (GetItem() != IntPtr.Zero)
                {
                    SDChCitemBaseInterface.GethCbaseItemHelp(ItemBaseData, out helpText);
                }
            }

            return helpText.Trim();
        }

        /// <summary>
        /// Sets the control's relative position.
        /// </summary>
        /// <param name="parentLocation">
        /// Control porition for the top left position (row/column) in
        /// the control this object sits in.  this is asked for not 
        /// generated, as items do not remember thier control ancestory.
        /// </param>
        /// <param name="centeringOffset">
        /// widt of centering pad (either left or right).
        /// </param>
        public virtual void SetControlRelativePosition(ControlPoint parentLocation, int centeringOffset)
        {
            parentLocation.xPoint = parentLocation.xPoint + (ObjectLocation.LeftTopPosition.xPoint - 1);
            parentLocation.yPoint = parentLocation.yPoint + (ObjectLocation.LeftTopPosition.yPoint - 1);
            double columnMultiplier = 
                ((double)ObjectLocation.canvasWidth - (double)ObjectLocation.rowWidth) / 2;

            if (DisplayType == menuItemDrawingStyles.mds_page ||
                DisplayType == menuItemDrawingStyles.mds_tab)
            {
                columnMultiplier = 0;
                centeringOffset = 0;
            }

            if (SymbolID == 0 && ReferencePtr != IntPtr.Zero)
            {
                this.FillRelative(ReferencePtr);
            }

            ControlTopLeftLocation = parentLocation;
            ControlCenterOffset = centeringOffset;
            ControlColumnMultiplier = columnMultiplier;
        }
                
        /// <summary>
        /// Set Protection Settings.
        /// </summary>
        /// <param name="symbolID">
        /// the symbol id of the item this object is based off of.
        /// </param>
        /// <param name="isRebuildingFlag">
        /// flag to re-draw the page/window on return.
        /// </param>
        public virtual void SetProtection(int symbolID, bool isRebuildingFlag)
        {
           return;
        }

        /// <summary>
        /// destroys self.
        /// </summary>
        /// <param name="symbolID">the id of the item to destroy.</param>
        public virtual void Destroy(UInt32 symbolID) //"Destroy0c0"
        {
            SDCDrawBase item = null;
            int itemIndex = 0;
            bool resetPageNumbers = false;
            bool isMenu = false;

            if (symbolID == 0 && DisplayType == menuItemDrawingStyles.mds_menu)
            {
                isMenu = true;
            }

            if (symbolID == SymbolID && !isMenu)
            {
                foreach (SDCDrawBase drawItem in DrawList)
                {
                    drawItem.Destroy(drawItem.SymbolID);
                    drawItem.Dispose();
                }

                DrawList.Clear();
            }
            else
            {
                itemIndex = 0;

                while (DrawList.Count > 0 && itemIndex < DrawList.Count)
                {
                    item = DrawList[itemIndex];

                    if (resetPageNumbers == true) item.PageNumber--;

                    item.Destroy(symbolID);

                    if (symbolID == item.SymbolID)
                    {
                        if (DisplayType == menuItemDrawingStyles.mds_tab)
                        {
                            PageNumber--;
                            resetPageNumbers = true;
                        }

                        DeleteMenu(item);
                        item.Dispose();
                        DrawList.Remove(item);
                    }
                    else
                    {
                        if (item.DisplayType == menuItemDrawingStyles.mds_tab &&
                            item.PageNumber == 0)
                        {
                            item.Dispose();
                            DrawList.Remove(item);
                        }
                        else
                        {
                            itemIndex++;
                        }

                        if (item.DisplayType == menuItemDrawingStyles.mds_window)
                        {
                            SDCDrawWindow myWindow = item as SDCDrawWindow;
                            myWindow.Destroy(symbolID);
                        }
                    }
                }

            }
        }

        /// <summary>
        /// fill the size structure with the size after rendering.
        /// </summary>
        public virtual void FillSize()//"Size090"
        {
            LeafData off = ObjectLocation;
            off.DrawSize.xPoint = off.DrawSize.yPoint = 1;
            ObjectLocation = off;
        }

        /// <summary>
        /// destroy the given menu pointer.
        /// </summary>
        /// <param name="pChild"></param>
        public virtual void DeleteMenu(SDCDrawBase pChild)//"DeleteMenu081"
        {
        }

        /// <summary>
        /// Lays the child items out in up to five columns and sizes this item to hold them.
        /// </summary>
        /// <returns>always 0.</returns>
        public int MenuSize()//"MenuSize090"
        {
            ControlPoint off = new ControlPoint();
            int numRows;
            int[] maxRow = new int[5];
            LeafData offset;
            int i, mr;
            int cw;
            int x;
            int height;

            off.xPoint = 1;
            off.yPoint = 1;
            numRows = 0;

            for (i = 0; i < 5; ) maxRow[i++] = 0;

            foreach (SDCDrawBase pItem in DrawList)
            {
                pItem.FillSize();
            }

            foreach (SDCDrawBase pItem in DrawList)
            {
                offset = pItem.ObjectLocation;
                if (pItem.DisplayType == menuItemDrawingStyles.mds_separator)
                {
                    off.xPoint++; //all it takes is a new column
                    if (off.xPoint > 5)
                    {
                        SectionReset(maxRow, ref off, 1);
                    }
                    off.yPoint = maxRow[off.xPoint - 1] + 1;
                }
                else if (pItem.DisplayType == menuItemDrawingStyles.mds_newline)
                {
                    mr = -1;
                    for (i = 0; i < 5; i++) { if (maxRow[i] > mr) mr = maxRow[i]; }
                    for (i = 0; i < 5; ) { maxRow[i++] = mr; }
                    SectionReset(maxRow, ref off, 1);
                    off.yPoint = maxRow[off.xPoint - 1] + 1;
                }
                else
                {
                    if (pItem.ObjectLocation.DrawSize.xPoint - 1 + off.xPoint <= 5)
                    {
                        mr = 0;
                        for (i = off.xPoint - 1; i < off.xPoint - 1 + pItem.ObjectLocation.DrawSize.xPoint; i++) { if (maxRow[i] > mr) { mr = maxRow[i]; } }
                        for (i = off.xPoint - 1; i < off.xPoint - 1 + pItem.ObjectLocation.DrawSize.xPoint; ) { maxRow[i++] = mr; }
                        off.yPoint = mr + 1;
                    }
                    else
                    {
                        if (off.xPoint > 1)
                        {
                            SectionReset(maxRow, ref off, pItem.ObjectLocation.DrawSize.xPoint);
                        }
                        else
                        {
                            if (pItem.ObjectLocation.DrawSize.xPoint > 5)
                            {
                                offset.DrawSize.xPoint = 5;
                            }
                        }
                    }
                    
                    offset.LeftTopPosition.xPoint = off.xPoint;
                    offset.LeftTopPosition.yPoint = off.yPoint;
                    
                    height = maxRow[off.xPoint - 1] + pItem.ObjectLocation.DrawSize.yPoint;
                    x = 0;
                    ++x;
                    cw = off.xPoint - 1;
                    while (x <= offset.DrawSize.xPoint)
                    {
                        maxRow[cw] = height;
                        ++x;
                        ++cw;
                    }
                    off.yPoint += pItem.ObjectLocation.DrawSize.yPoint;

                    pItem.ObjectLocation = offset;
                }
            }
            //adjust parent draw item
            offset = this.ObjectLocation;
            offset.DrawSize.yPoint = maxRow[0];
            for (i = 1; i < 5; i++) 
            { 
                if (maxRow[i] > offset.DrawSize.yPoint) 
                    offset.DrawSize.yPoint = maxRow[i]; 
            }
            for (i = 0; i < 5; i++) 
            { 
                if (maxRow[i] != 0) 
                    numRows = i; 
            }
            offset.DrawSize.xPoint = numRows + 1; 
            this.ObjectLocation = offset;
            return 0;
        }

        /// <summary>
        /// Acquires the local DD index.
        /// </summary>
        /// <returns></returns>
        public int GetIndex()
        {
            return DDItemIndex;
        }

        /// <summary>
        /// Generates a display-able string for any date to fill a button control with.
        /// </summary>
        /// <returns></returns>
        public virtual string GetDisplayValue()
        {
            return "";
        }

        /// <summary>
        /// Gets the type of the item.
        /// </summary>
        /// <returns></returns>
        public virtual itemType GetType()
        {
            return SDChCitemBaseInterface.SDChCitemBaseGetType(GetItem());
        }

        /// <summary>
        /// Gets the WAO relation ID.
        /// </summary>
        /// <returns></returns>
        public UInt32 GetWAORelationID()
        {
            IntPtr itemPointer = GetItem();
            UInt32 relationID = 0;

            if (itemPointer != IntPtr.Zero)
            {
                if (SDChCitemBaseInterface.SDChCitemBaseIsVariable(itemPointer) == true)
                {
                    relationID = SDChCVarInterface.SDChCVarGetWAORelationID(itemPointer);
                }
            }
            
            return relationID;
        }

        /// <summary>
        /// Determines if the data base for this item has been altered.
        /// </summary>
        /// <returns></returns>
        public virtual bool IsDataBaseDisplayValueChanged()
        {
            //used to determine if we should call the GetDisplayValue again.
            IntPtr itemPointer = GetItem();

            if (itemPointer != IntPtr.Zero)
            {
                if (SDChCitemBaseInterface.SDChCitemBaseIsVariable(itemPointer) == true)
                {
                    return SDChCVarInterface.SDChCVarIsChanged(itemPointer);
                }
            }
            return false;
        }

        /// <summary>
        /// Determines if a variable is a loop waring variable.
        /// </summary>
        /// <returns></returns>
        public bool IsLoopWarningVariable()
        {
            IntPtr itemPointer = GetItem();

            if (itemPointer != IntPtr.Zero)
            {
                if (SDChCitemBaseInterface.SDChCitemBaseIsVariable(itemPointer) == true)
                {
                    return SDChCVarInterface.SDChCVarIsLoopWarningVariable(itemPointer);
                }
            }
            return false;
        }

        /// <summary>
        /// Determines if the item we are working on is a valid variable string.
        /// </summary>
        /// <returns></returns>
        public bool IsVariable()
        {
            IntPtr itemPointer = GetItem();
            bool retVal = false;

            if (itemPointer != IntPtr.Zero)
            {
                retVal = SDChCitemBaseInterface.SDChCitemBaseIsVariable(itemPointer);
            }

            return retVal;
        }

        /// <summary>
        /// Determines if the item we are working on is a valid pointer.
        /// </summary>
        /// <returns></returns>
        public bool IsValid()
        {
            IntPtr item = GetItem();
            bool retVal = false;

            if (item != IntPtr.Zero)
            {
                retVal = SDChCitemBaseInterface.SDChCitemBaseIsValid(item);
            }

            return retVal;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public virtual RETURNCODE DoRefreshActions()
        {
            IntPtr item = GetItem();
            RETURNCODE retVal = RETURNCODE.FAILURE;

            if (item != IntPtr.Zero)
            {
                if (SDChCitemBaseInterface.SDChCitemBaseIsVariable(item) &&
                    IsInAction == false)
                {
                    IsInAction = true;

                    retVal = SDChCVarInterface.SDChCVarDoRefreshActions(item);

                    IsInAction = false;
                }
            }

            return retVal;
        }

        /// <summary>
        /// IsReadOnly method
        /// </summary>
        /// <returns></returns>
        public bool IsReadOnlyRealTime()
        {
            IntPtr myItem = IntPtr.Zero;

            myItem = GetItem(); //item base ptr 
            bool retVal = true;

            if (myItem != IntPtr.Zero)
            {
                retVal = SDChCitemBaseInterface.SDChCitemBaseIsReadOnly(GetItem());
                retVal = retVal || IsReadOnly;
            }

            return retVal;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public virtual RETURNCODE DoPreEditActions()
        {
            IntPtr myItem = GetItem();
            RETURNCODE retVal = RETURNCODE.FAILURE;

            if (myItem != IntPtr.Zero)
            {
                if (IsInAction == false)
                {
                    if (SDChCitemBaseInterface.SDChCitemBaseIsVariable(myItem) ||
                        SDChCitemBaseInterface.SDChCitemBaseGetType(myItem) == itemType.iT_EditDisplay)
                    {
                        IsInAction = true;
                        retVal = SDChCitemBaseInterface.SDChCitemBaseDoPreEditActions(myItem);
                        IsInAction = false;
                    }
                }
            }

            return retVal;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public virtual RETURNCODE DoPostEditActions()
        {
            IntPtr myItem = GetItem();
            RETURNCODE retVal = RETURNCODE.FAILURE;

            if (myItem != IntPtr.Zero)
            {
                if (IsInAction == false)
                {
                    if (SDChCitemBaseInterface.SDChCitemBaseIsVariable(myItem) ||
                        SDChCitemBaseInterface.SDChCitemBaseGetType(myItem) == itemType.iT_EditDisplay)
                    {
                        IsInAction = true;
                        retVal = SDChCitemBaseInterface.SDChCitemBaseDoPostEditActions(myItem);
                        IsInAction = false;
                    }
                }
            }

            return retVal;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public virtual PopupMenu LoadContextMenu()
        {
            return PopupMenu.POPUP_MAIN;
        }

        /// <summary>
        /// cancel self and decendents
        /// </summary>
        /// <param name="symbolID"></param>
        /// <returns></returns>
        public bool Cancel(UInt32 symbolID)
        {
            bool retVal = false;

            if (SymbolID == symbolID)
            {
                if (GetItem() != IntPtr.Zero)
                {
                    if (SDChCitemBaseInterface.SDChCitemBaseIsVariable(GetItem()))
                    {
                        SDChCVarInterface.SDChCVarCancelIt(GetItem());
                        retVal = true;
                    }
                }
            }

            foreach (SDCDrawBase drawItem in DrawList)
            {
                retVal = drawItem.Cancel(symbolID);
            }

            return retVal;
        }

        /// <summary>
        /// update 
        /// </summary>
        /// <param name="updateType"></param>
        /// <param name="symbolID"></param>
        /// <returns></returns>
        public virtual bool Update(UpdateType updateType, Int32 symbolID)
        {
            return false;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="symbolID"></param>
        public virtual void DeleteElement(UInt32 symbolID)
        {
            //default implimentation for now
            if (SymbolID == symbolID && sdcControlDeleteElementEvent != null)
            {
                sdcControlDeleteElementEvent(symbolID);
            }
        }

        /// <summary>
        /// triggers the delegate for update events if something is here otherwise return false
        /// </summary>
        /// <param name="updateType"></param>
        /// <param name="symbolID"></param>
        /// <returns></returns>
        public virtual bool TriggerUpdate(UpdateType updateType, Int32 symbolID)
        {
            if (sdcControlUpdateEvent != null)
            {
                return sdcControlUpdateEvent(updateType, symbolID);
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// triggers the delegate for the delete events if something is here.
        /// </summary>
        /// <param name="symbolID"></param>
        public virtual void TriggerDelete(UInt32 symbolID)
        {
            if (sdcControlDeleteElementEvent != null)
            {
                sdcControlDeleteElementEvent(symbolID);
            }
        }

        #endregion

        #region end with FF Base functions

        #region Helper Methods
        /***************** Helper Methods **********************/
        /// <summary>
        /// Starts a new section: levels the first columns to their highest row
        /// and moves the cursor to the first column below it.
        /// </summary>
        /// <param name="maxRow">the highest row used per column.</param>
        /// <param name="cursor">the layout cursor.</param>
        /// <param name="sectionSize">the number of columns to level.</param>
        private void SectionReset(int[] maxRow, ref ControlPoint cursor, int sectionSize)
        {
            int i = 0;
            int highest = 0;

            for (i = 0; i < sectionSize; i++) { if (maxRow[i] > highest) highest = maxRow[i]; }
            for (i = 0; i < sectionSize; ) { maxRow[i++] = highest; }

            cursor.yPoint = highest + 1;
            cursor.xPoint = 1;
        }

        /// <summary>
        /// Standard Dispose function for all Item types
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {
            if (isDisposed == true) return;

            if (disposing == true)
            {
                if (ParentDrawObject != null)
                {
                    ParentDrawObject = null;
                }

                foreach (SDCDrawBase drawItem in DrawList)
                {
                    drawItem.Dispose();
                }

                sdcControlDeleteElementEvent = null;
                sdcControlUpdateEvent = null;
                DrawList.Clear();

            }

            if (DDItemReferencePtr != IntPtr.Zero)
            {
                SDChCreferenceInterface.SDChCreferenceDestruct(DDItemReferencePtr);
                DDItemReferencePtr = IntPtr.Zero;
            }

            isDisposed = true;

        }

        /// <summary>
        /// 
        /// </summary>
        ~SDCDrawBase()
        {
            Dispose(false);
        }

        /// <summary>
        /// Load the Menu List.  Checks to see if the item is a collection or menu
        /// and acquires the ptrList plus the size of the list (for conversion
        /// to a C# IEnumberable <> list.
        /// </summary>
        /// <param name="viewMenuItemPtrList">the pointer being created</param>
        /// <param name="history">the history data (used to decide the path of decent).</param>
        /// <param name="menuItemListPtr">old view menu list pointer thingy (kill it)</param>
        protected int GetViewMenuList(out List<IntPtr> viewMenuItemPtrList, 
            ref menuHist history, IntPtr menuItemListPtr)//"LoadView0c0&1"
        {
            viewMenuItemPtrList = null;

            if (menuItemListPtr == IntPtr.Zero){ return 0; }

            RETURNCODE rc = RETURNCODE.SUCCESS;
            IntPtr hItem = GetItem();
            IntPtr tempPtrArray = IntPtr.Zero;
            int ptrArraySize = 0;
            itemType type = SDChCitemBaseInterface.SDChCitemBaseGetType(hItem);

            if (type == itemType.iT_Collection || type == itemType.iT_Menu)
            {
                rc = SDChCitemBaseInterface.SDChCitemBaseAcquireMenuItemPtrListOverLoad(
                    hItem, type, ref history, out tempPtrArray,
                    out ptrArraySize, menuItemListPtr);

                if (rc == RETURNCODE.SUCCESS)
                {
                    rc = 
                        SDCGeneralInterface.CopyPtrArrayToPtrList(
                        out viewMenuItemPtrList, tempPtrArray, ptrArraySize);

                    SDCGeneralInterface.SDCDeleteTempPtrArray(tempPtrArray);

                }
                else
                {
                    SDCGeneralInterface.SDCDeleteTempPtrArray(tempPtrArray);
                    return 0;
                }
            }
            else
            {
                return 0;
            }

            if (rc != RETURNCODE.SUCCESS)
            {
                return 0;
            }

            if (viewMenuItemPtrList != null)
            {
                return viewMenuItemPtrList.Count;
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Gets the menu item list.  NULL if nothing is there.
        /// </summary>
        /// <param name="symbolID">the item symbol id.  if 
        /// symbol ID is 0 and itemList ptr is valid we do the search,
        /// if symbolID is valid itemlistPTR ptr need not be provided.</param>
        /// <param name="menuItemPtrList">the output menuItemPtrList</param>
        /// <param name="history">menu history</param>
        /// <param name="menuItemList">the original pointer passed in to work with.</param>
        /// <returns></returns>
        protected int GetMenuItemList(UInt32 symbolID, out List<IntPtr> menuItemPtrList, 
            ref menuHist history, IntPtr menuItemList) //"GetMenuSize0c0"
        {
            menuItemPtrList = null;

            if (symbolID <= 0 || menuItemList == IntPtr.Zero)
            {
                return 0;
            }

            {
                if (SDCModule.SDCInstance.CurrentSDCDLL.CurrentDevice != IntPtr.Zero)
                {
                    itemType type;
                    IntPtr hItem = IntPtr.Zero;
                    menuItemPtrList = null;
                    RETURNCODE rc = RETURNCODE.SUCCESS;

                    if (SDCDeviceInterface.SDChCddbDeviceGetItemBySymbolNumber
                        (SDCModule.SDCInstance.CurrentSDCDLL.CurrentDevice, symbolID, ref hItem) == RETURNCODE.SUCCESS)
                    {
                        type = SDChCitemBaseInterface.SDChCitemBaseGetType(hItem);

                        if (type == itemType.iT_Collection || type == itemType.iT_Menu)
                        {
                            IntPtr tempPtrArray = IntPtr.Zero;
                            int ptrArraySize = 0;

                            rc = SDChCitemBaseInterface.SDChCitemBaseAcquireMenuItemPtrListOverLoad(
                                hItem, type, ref history, out tempPtrArray, out ptrArraySize, menuItemList);

                            if (rc == RETURNCODE.SUCCESS)
                            {
                                rc = SDCGeneralInterface.CopyPtrArrayToPtrList(
                                    out menuItemPtrList, tempPtrArray, ptrArraySize);

                                SDCGeneralInterface.SDCDeleteTempPtrArray(tempPtrArray);
                            }
                            else
                            {
                                SDCGeneralInterface.SDCDeleteTempPtrArray(tempPtrArray);
                                return 0;
                            }
                        }
                        else
                        {
                            return 0;
                        }

                        if (rc != RETURNCODE.SUCCESS)
                        {
                            return 0;
                        }

                        return menuItemPtrList.Count;
                    }
                    else
                    {
                        return 0;
                    }
                }
                else
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// Builds a new draw Item (after setting the parent)
        /// base doesn't have to know about deriveds it relies on base to do this.
        /// </summary>
        /// <param name="newDrawType"></param>
        /// <returns></returns>
        protected SDCDrawBase NewDraw(menuItemDrawingStyles newDrawType) //"New0c0"
        {
            SDCDrawBase newDraw = null;

            switch (newDrawType)
            {
                case menuItemDrawingStyles.mds_window:
                    newDraw = new SDCDrawWindow(this);
                    break;
                case menuItemDrawingStyles.mds_dialog:
                    newDraw = new SDCDrawDialog(this);
                    break;
                case menuItemDrawingStyles.mds_page:
                    newDraw = new SDCDrawPage(this);
                    break;
                case menuItemDrawingStyles.mds_group:
                    newDraw = new SDCDrawGroup(this);
                    break;
                case menuItemDrawingStyles.mds_menu:
                    newDraw = new SDCDrawMenu(this);
                    break;
                case menuItemDrawingStyles.mds_table:
                    newDraw = new SDCDrawTable(this);
                    break;
                case menuItemDrawingStyles.mds_methDialog:
                    //method dialogs have no draw object.
                    newDraw = null;
                    break;
                case menuItemDrawingStyles.mds_var:
                    newDraw = new SDCDrawVariable(this);
                    break;
                case menuItemDrawingStyles.mds_index:
                    newDraw = new SDCDrawIndex(this);
                    break;
                case menuItemDrawingStyles.mds_edDisp:
                    newDraw = new SDCDrawEditDisplay(this);
                    break;
                case menuItemDrawingStyles.mds_enum:
                    newDraw = new SDCDrawEnum(this);
                    break;
                case menuItemDrawingStyles.mds_bitenum:
                    newDraw = new SDCDrawBitEnum(this);
                    break;
                case menuItemDrawingStyles.mds_bit:
                    newDraw = new SDCDrawBit(this);
                    break;
                case menuItemDrawingStyles.mds_method:
                    newDraw = new SDCDrawMethod(this);
                    break;
                case menuItemDrawingStyles.mds_image:
                    newDraw = new SDCDrawImage(this);
                    break;
                case menuItemDrawingStyles.mds_scope:
                    newDraw = new SDCDrawScope(this);
                    break;
                case menuItemDrawingStyles.mds_separator:
                    newDraw = new SDCDrawSeperator(false, this);
                    break;
                case menuItemDrawingStyles.mds_newline:
                    newDraw = new SDCDrawSeperator(true, this);
                    break;
                case menuItemDrawingStyles.mds_constString:
                    newDraw = new SDCDrawString(this);
                    break;
                case menuItemDrawingStyles.mds_tab:
                    newDraw = new SDCDrawTab(this);
                    break;
                case menuItemDrawingStyles.mds_grid:
                    newDraw = new SDCDrawGrid(this);
                    break;
            }

            return newDraw;
        }

        /// <summary>
        /// H_PseudoDialog() converts for an external point of entry
        /// </summary>
        /// <param name="relateBaseData"></param>
        /// <param name="isParentReadOnly"></param>
        /// <returns></returns>
        public SDCDrawDialog NewPsuedoDialog(SDCDrawBase relateBaseData, bool isParentReadOnly)
        {
            SDCDrawDialog hPsuedoDialog = null;
            int deviceHandle = 0;
            IntPtr hPointer = IntPtr.Zero;

            if (ItemBaseData != IntPtr.Zero)
            {
                deviceHandle = SDChCitemBaseInterface.SDChCobjectGetDeviceHandle(ItemBaseData);
                
                hPointer = SDChCitemBaseInterface.SDChCobjectGetDeviceService(ItemBaseData);
            }
            else if (ReferencePtr != IntPtr.Zero)
            {
                deviceHandle = SDChCitemBaseInterface.SDChCobjectGetDeviceHandle(ReferencePtr);
                hPointer = SDChCitemBaseInterface.SDChCobjectGetDeviceService(ReferencePtr);
            }
            else
            { 
                deviceHandle = -1;
            }

            if (hPointer != IntPtr.Zero)
            {
                IntPtr hmyRef = SDChCreferenceInterface.SDChCreferenceConstruct(deviceHandle);
                IntPtr markString = SDChCPrimativeInterface.SDChCbitStringConstruct(deviceHandle);
                IntPtr hMycMenu = IntPtr.Zero;
                bool relItemReadOnly = false;
                IntPtr hmyCmenuItem = SDChCmenuInterface.SDChCmenuItemConstruct(deviceHandle);

                SDChCreferenceInterface.SDChCreferenceSetReference(hmyRef, relateBaseData.SymbolID, 0, itemType.iT_Variable);
                SDChCmenuInterface.SDChCmenuItemSetReference(hmyCmenuItem, hmyRef);

                if (relateBaseData.DisplayType == menuItemDrawingStyles.mds_bitenum)
                { 
                    relItemReadOnly = SDChCitemBaseInterface.SDChCitemBaseIsReadOnly(relateBaseData.GetItem());
                }

                UInt64 myBitString = (UInt64)(relItemReadOnly || isParentReadOnly ? SDCMacro.READ_ONLY_ITEM : 0) |
                    (UInt64)(relateBaseData.IsDisplayValue ? SDCMacro.DISPLAY_VALUE_ITEM : 0) |
                    (UInt64)(relateBaseData.IsReview ? SDCMacro.REVIEW_ITEM : 0);

                SDChCPrimativeInterface.SDChCbitStringSetBitString(markString, myBitString);
                SDChCmenuInterface.SDChCmenuItemSetQualifier(hmyCmenuItem, markString);
                menuHist myHist = relateBaseData.ObjectHistory;
                
                SDChCmenuInterface.SDChCmenuItemSetHistory(hmyCmenuItem, ref myHist);
                relateBaseData.ObjectHistory = myHist;

                SDChCmenuInterface.SDChCmenuItemSetDrawAs(hmyCmenuItem, relateBaseData.DisplayType);

                hMycMenu = SDCDeviceInterface.SDChCdeviceSrvcNewPsuedoMenu(hPointer, hmyCmenuItem);
                SDChCmenuInterface.SDChCmenuSetStyle(hMycMenu, menuStyleType.menuStyleDialog);
                hPsuedoDialog = new SDCDrawDialog(null);
                hPsuedoDialog.ItemBaseData = hMycMenu;
                hPsuedoDialog.SymbolID = SDChCitemBaseInterface.SDChCitemBaseGetID(hMycMenu);
                hPsuedoDialog.IsSingleMenuItem = true;

                SDChCreferenceInterface.SDChCreferenceDestruct(hmyRef);
                SDChCPrimativeInterface.SDChCbitStringDestruct(markString);
            }
            return hPsuedoDialog;
        }

        #region included Dll functions

        #region FF/C++ functions

        /// <summary>
        /// this SDCDrawBase method assigns the item index.
        /// </summary>
        /// <param name="rRef"></param>
        /// <param name="itemIndex"></param>
        [DllImport("SDCDll.dll", EntryPoint = "SDCDrawBaseFillItemIndex")]
        protected extern static void SDCDrawBaseFillItemIndex(IntPtr rRef, ref Int32 itemIndex);

        /// <summary>
        /// This SDCDrawBase method acquires the symbol id.
        /// </summary>
        /// <param name="rRef">A reference pointer (this is required)</param>
        /// <param name="m_pItem">the {out} item base data if the reference data fails.</param>
        /// <param name="m_symblID">the symbol ID</param>
        /// <returns></returns>
        [DllImport("SDCDll.dll", EntryPoint = "SDCDrawBaseFillSymbolID")]
        protected extern static UInt32 SDCDrawBaseFillSymbolID(IntPtr rRef, out IntPtr m_pItem, ref UInt32 m_symblID);

        /// <summary>
        /// This SDCDrawBase method assigns the DD item reference.
        /// </summary>
        /// <param name="rRef">the reference</param>
        /// <param name="m_pItemRef"></param>
        [DllImport("SDCDll.dll", EntryPoint = "SDCDrawBaseFillDDItemReference")]
        protected extern static void SDCDrawBaseFillDDItemReference(IntPtr rRef, ref IntPtr m_pItemRef);
       
        #endregion

        #endregion

        #endregion

        #endregion
    }
}
