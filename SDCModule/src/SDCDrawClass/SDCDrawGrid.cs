/*
 * Models a grid item as a table of cells built from the native grid interface. InitialGridData
 * reads the grid's vectors and turns each one into a list in GridCellList plus one header string.
 * Each element becomes a GridCellInfo holding either formatted text for a constant or a child draw
 * object for a referenced variable, method, menu, edit/display, grid, chart, graph or image.
 * GetCellPsuedoDialog looks up a built cell and opens a pseudo dialog for children other than the
 * variable, enum, bit and index styles. StaleDynamics forwards staleness to every child draw
 * object, and the constructor leaves all lists empty until InitialGridData runs.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using SDCModule.SDCDataExchange;
namespace SDCModule.SDCDrawClass
{
    /// <summary>
    /// Present the Grid dismguished by EDD
    /// </summary>
    public class SDCDrawGrid : SDCDrawBase
    {
        /// <summary>
        /// Starts with empty cell and header lists, vertical orientation and no header;
        /// InitialGridData fills them in.
        /// </summary>
        public SDCDrawGrid(SDCDrawBase parentDrawBase)
            : base(menuItemDrawingStyles.mds_grid, parentDrawBase)
        {
            this.RowSize = 0;
            this.ColumnSize = 0;
            this.GridCellList = new List<List<GridCellInfo>>();
            this.GridOrientation = GridOrient.gd_Vertical;
            this.GridHeaderList = new List<string>();
            this.IsHasHeader = false;
        }

        #region properties
        /// <summary>
        /// The number of vectors InitialGridData read, which equals GridCellList.Count after one
        /// successful call.
        /// </summary>
        public int RowSize
        {
            get;
            protected set;
        }

        /// <summary>
        /// Largest number of columns over all vectors, set by InitialGridData.
        /// </summary>
        public int ColumnSize
        {
            get;
            protected set;
        }

        /// <summary>
        /// Defaults to gd_Vertical and changes only when SDChCgridGetOrient succeeds.
        /// </summary>
        public GridOrient GridOrientation
        {
            get;
            protected set;
        }

        /// <summary>
        /// The outer list has one entry per vector and each inner list one entry per element. Inner
        /// lists can be shorter than ColumnSize, because unsupported elements add no cell.
        /// </summary>
        public List<List<GridCellInfo>> GridCellList
        {
            get;
            protected set;
        }
        /// <summary> Header cell string values, one per grid vector.</summary>
        public List<string> GridHeaderList
        {
            get;
            protected set;
        }
        /// <summary> to decide if this grid has header information</summary>
        public bool IsHasHeader
        {
            // InitialGridData sets this to true once any vector has a non-empty header; nothing
            // here sets it back to false.
            get;
            protected set;
        }
        #endregion

        #region public methods

        /// <summary>
        /// Create a psuedo dialog if the content in the grid cell is a menu, edit/display, 
        /// grid, image, chart or graph
        /// </summary>
        /// <param name="row">row of the cell</param>
        /// <param name="column">column of the cell</param>
        public SDCDrawDialog GetCellPsuedoDialog(int row, int column)
        {
            SDCDrawDialog returnDialog = null;
            SDCDrawBase cellBase = null;
            UInt64 gridHandling = (UInt64)gridHandlingBitValues.DISPLAY;
            // ColumnSize is the widest row; the row's own Count check bounds shorter rows.
            if (row < 0 || row >= this.RowSize || row >= this.GridCellList.Count || column < 0 || column >= this.ColumnSize 
                || this.GridCellList[row].Count <= column)
            {
                return returnDialog;
            }
            // CellBaseData is null for constant cells, so those fall into the null check below.
            cellBase = this.GridCellList[row][column].CellBaseData as SDCDrawBase;
            // Empty cells and the var, enum, bit and index styles return null; only the other
            // child styles get a dialog.
            if (cellBase == null
                || cellBase.DisplayType == menuItemDrawingStyles.mds_var 
                || cellBase.DisplayType == menuItemDrawingStyles.mds_enum 
                || cellBase.DisplayType == menuItemDrawingStyles.mds_bit 
                || cellBase.DisplayType == menuItemDrawingStyles.mds_index)
            {
                return returnDialog;
            }
            // The handling is read from the grid on each call, and the WRITE bit alone decides
            // whether the dialog is editable.
            SDChCgridInterface.SDChCgridGetHandling(this.GetItem(), out gridHandling);

            return this.NewPsuedoDialog(cellBase, Convert.ToBoolean(gridHandling & (UInt64)gridHandlingBitValues.WRITE)); 
        }

        #endregion
        /// <summary> 
        /// Fill the draw object self, it called in the object tree initial progress 
        /// SymbolID: requested symbol ID, it is only available in derived draw objects.
        /// updateMenuTreePtr: pointer of updated menu item tree if the requested object has pendding user actions 
        /// parentHistory: parent history set for the draw object
        /// </summary>
        public override int FillSelf(UInt32 selfSymbolID, menuHist parentHistory, IntPtr updateMenuTreePtr)
        {
            // A zero symbol ID means the current ID is kept, and with no current ID the call
            // changes nothing. The method always returns 0 and only records the ID; the grid's
            // contents come from InitialGridData.
            if (selfSymbolID == 0)
            {
                if (this.SymbolID == 0)
                {
                    return 0;
                }
                selfSymbolID = this.SymbolID;
            }
            this.SymbolID = selfSymbolID;
            return 0;
        }

        public override void FillSize()
        {
            IntPtr currentGrid = IntPtr.Zero;
            // These values are indexes into SDCMacro.HorizontalSizes and VerticalSizes, not sizes.
            // When either grid query fails, index 4 is used for that direction.
            UInt32 height = 4;
            UInt32 width = 4;
            currentGrid = this.GetItem();
            if (SDChCgridInterface.SDChCgridGetHeight(currentGrid, out height) != RETURNCODE.SUCCESS)
            {
                height = 4;
            }
            if (SDChCgridInterface.SDChCgridGetWidth(currentGrid, out width) != RETURNCODE.SUCCESS)
            {
                width = 4;
            }
            // ObjectLocation is read into a local, changed and assigned back, so the new DrawSize
            // is stored through the property.
            LeafData local = this.ObjectLocation;
            local.DrawSize.xPoint = SDCMacro.HorizontalSizes[width];
            local.DrawSize.yPoint = SDCMacro.VerticalSizes[height];            
            this.ObjectLocation = local;
        }

        /// <summary>
        /// Get the handling of the grid
        /// </summary>
        /// <param name="gridHandling">As output handling of the grid</param>
        /// <returns>As return value, the status of calling the interface</returns>
        public RETURNCODE GetGridHandling(out UInt64 gridHandling)
        {
            // A zero grid handle returns FAILURE and leaves gridHandling as DISPLAY only.
            IntPtr hCgridPtr = this.GetItem();
            RETURNCODE rc = RETURNCODE.FAILURE;
            gridHandling = (UInt64)gridHandlingBitValues.DISPLAY;
            if (hCgridPtr != IntPtr.Zero)
            {
                rc = SDChCgridInterface.SDChCgridGetHandling(hCgridPtr, out gridHandling);
            }
            return rc;
        }

        /// <summary>
        /// A zero grid handle returns FAILURE. Each call appends to GridHeaderList and GridCellList
        /// and sets RowSize and ColumnSize only when the vector list is non-empty. The result is
        /// the code from the vector-list call; problems with single elements do not change it.
        /// </summary>
        public RETURNCODE InitialGridData()
        {
            RETURNCODE rc = RETURNCODE.SUCCESS;
            IntPtr hCgridPtr = IntPtr.Zero, hCvectorPtrArray = IntPtr.Zero;
            int hCvectorArraySize = 0, colListSize = 0, maxColumnCount = 0;
            GridOrient gridOrient = GridOrient.gd_Unknown;
            int i = 0, j = 0;
            IntPtr headerStrPtr = IntPtr.Zero;
            string headerString = string.Empty;
            IntPtr tempvector = IntPtr.Zero, tempColumnList = IntPtr.Zero, tempColumn = IntPtr.Zero;
            uint varSymbolNumber = 0;
            IntPtr datValueReference = IntPtr.Zero;
            ValueVarientType valueType = ValueVarientType.invalid;
            SDCDrawBase cellDrawBase = null;
            List<GridCellInfo> gridColumnList = null;

            hCgridPtr = this.GetItem();
            if (hCgridPtr == IntPtr.Zero)
            {
                return RETURNCODE.FAILURE;
            }
            rc = SDChCgridInterface.SDChCgridGetVectorList(hCgridPtr, out hCvectorPtrArray, out hCvectorArraySize);
            if (rc == RETURNCODE.SUCCESS && hCvectorArraySize > 0)
            {
                // RowSize counts every vector, including ones whose elements are all skipped.
                this.RowSize = hCvectorArraySize;
                if (SDChCgridInterface.SDChCgridGetOrient(hCgridPtr, out gridOrient) == RETURNCODE.SUCCESS)
                {
                    this.GridOrientation = gridOrient;
                }                
                for (i = 0; i < hCvectorArraySize; ++i)
                {
                    tempvector = SDChCgridInterface.SDChCgridGetGridVectorListElement(hCvectorPtrArray, i);
                    tempColumnList = SDChCgridInterface.SDChCgridGetGridColumnList(tempvector);
                    colListSize = SDChCgridInterface.SDChCgridGetGridColumnListSize(tempColumnList);
                    // maxColumnCount is stored as ColumnSize after all vectors are read.
                    if (colListSize > maxColumnCount)
                    {
                        maxColumnCount = colListSize;
                    }                    
                    // One header entry is added per vector, empty when the pointer is zero, so
                    // GridHeaderList lines up index for index with GridCellList.
                    headerStrPtr = SDChCgridInterface.SDChCgridGetHeaderString(tempvector);
                    if (headerStrPtr != IntPtr.Zero)
                    {
                        headerString = Marshal.PtrToStringUni(headerStrPtr);
                        if (!string.IsNullOrEmpty(headerString))
                        {
                            if (!this.IsHasHeader)
                            {
                                this.IsHasHeader = true;
                            }
                        }
                    }
                    else
                    {
                        headerString = string.Empty;
                    }
                    this.GridHeaderList.Add(headerString);
                    
                    
                    // Each vector gets a new list. Elements that produce no cell are not added, so
                    // later cells shift left: elements [int, blob variable, string] give a row of
                    // two cells, with the string at column 1.
                    for (j = 0, gridColumnList = new List<GridCellInfo>(), j = 0; j < colListSize; j++)
                    {
                        headerStrPtr = IntPtr.Zero;
                        GridCellInfo currentGridColumn = new GridCellInfo();
                        currentGridColumn.CellText = string.Empty;
                        currentGridColumn.CellBaseData = null;
                        currentGridColumn.State = 0x0;                        
                        tempColumn = SDChCgridInterface.SDChCgridGetGridColumnListElement(tempColumnList, j);
                        // The element's value type decides how the cell is filled: constants
                        // become text with the CURS_BM_CURRENT state, and symbol IDs become child
                        // draw objects.
                        valueType = ValueVarient.SDCCValueVarientGetValueType(tempColumn);
                        currentGridColumn.Mask = 525u;
                        switch(valueType)
                        {
                            case ValueVarientType.isIntConst:
                                currentGridColumn.CellText = ValueVarient.GetFormattedIntConstValue(tempColumn);
                                currentGridColumn.State = (uint)SDLabelStateBitValues.CURS_BM_CURRENT;
                                gridColumnList.Add(currentGridColumn);
                                break;
                            case ValueVarientType.isVeryLong:
                                currentGridColumn.CellText = ValueVarient.GetFormattedVeryLongValue(tempColumn);
                                currentGridColumn.State = (uint)SDLabelStateBitValues.CURS_BM_CURRENT;
                                gridColumnList.Add(currentGridColumn);
                                break;
                            case ValueVarientType.isFloatConst:
                                currentGridColumn.CellText = ValueVarient.GetFormattedFloatConstValue(tempColumn);
                                currentGridColumn.State = (uint)SDLabelStateBitValues.CURS_BM_CURRENT;
                                gridColumnList.Add(currentGridColumn);
                                break;
                            case ValueVarientType.isString:
                                currentGridColumn.CellText = ValueVarient.GetAnsiString(tempColumn);
                                currentGridColumn.State = (uint)SDLabelStateBitValues.CURS_BM_CURRENT;
                                gridColumnList.Add(currentGridColumn);
                                break;
                            case ValueVarientType.isWideString:
                                // Wide strings go through the same GetAnsiString call as narrow
                                // ones.
                                currentGridColumn.CellText = ValueVarient.GetAnsiString(tempColumn);
                                currentGridColumn.State = (uint)SDLabelStateBitValues.CURS_BM_CURRENT;
                                gridColumnList.Add(currentGridColumn);
                                break;
                            case ValueVarientType.isBool:
                                // Booleans are shown as the fixed texts TRUE and FALSE.
                                if (ValueVarient.SDCCValueVarientIsZero(tempColumn))
                                {
                                    currentGridColumn.CellText = "FALSE";
                                }
                                else
                                {
                                    currentGridColumn.CellText = "TRUE";
                                }
                                currentGridColumn.State = (uint)SDLabelStateBitValues.CURS_BM_CURRENT;
                                gridColumnList.Add(currentGridColumn);
                                break;                            
                            case ValueVarientType.isSymID:
                                // The symbol ID is resolved to a native item through the current
                                // device; with no device the reference stays zero and the variable
                                // branch below is skipped.
                                varSymbolNumber = ValueVarient.SDCCValueVarientGetVariableSymbolID(tempColumn);
                                datValueReference = IntPtr.Zero;
                                if (SDCModule.SDCInstance.CurrentSDCDLL.CurrentDevice != IntPtr.Zero)
                                {
                                    SDCDeviceInterface.SDChCddbDeviceGetItemBySymbolNumber(SDCModule.SDCInstance.CurrentSDCDLL.CurrentDevice, varSymbolNumber, ref datValueReference);
                                }
                                cellDrawBase = null;
                                // Variable items take this branch and never reach the item-type
                                // switch below.
                                if (datValueReference != IntPtr.Zero 
                                    && SDChCitemBaseInterface.SDChCitemBaseGetType(datValueReference) == itemType.iT_Variable)
                                {
                                    switch (SDChCVarInterface.SDChCVarVariableType(datValueReference))
                                    {
                                        case variableType.vT_Integer:
                                        case variableType.vT_Unsigned:
                                        case variableType.vT_FloatgPt:
                                        case variableType.vT_Double:
                                        case variableType.vT_Ascii:
                                        case variableType.vT_PackedAscii:
                                        case variableType.vT_Password:
                                        case variableType.vT_HartDate:
                                        case variableType.vT_TimeValue:
                                            if (cellDrawBase == null)
                                            {
                                                cellDrawBase = this.NewDraw(menuItemDrawingStyles.mds_var);
                                            }
                                            // Plain variables get a neutral mds_do_not_use
                                            // history, while enumerated, bit-enum and index cells below get an
                                            // mds_grid parent history.
                                            cellDrawBase.FillSelf(varSymbolNumber, new menuHist(menuItemDrawingStyles.mds_do_not_use), IntPtr.Zero);
                                            currentGridColumn.CellBaseData = cellDrawBase;
                                            // Password variables add CURS_BM_SECURE to the mask
                                            // before the cell is stored.
                                            if (SDChCVarInterface.SDChCVarVariableType(datValueReference) == variableType.vT_Password)
                                            {
                                                currentGridColumn.Mask = currentGridColumn.Mask | (uint)SDLabelStateBitValues.CURS_BM_SECURE;
                                            }
                                            currentGridColumn.CellText = string.Empty;
                                            // CellEditType is 0 for plain variables, -1 for
                                            // bit-enumerated and 1 for index cells; enumerated
                                            // cells leave it at its default.
                                            currentGridColumn.CellEditType = 0;
                                            gridColumnList.Add(currentGridColumn);
                                            currentGridColumn.Mask = ~currentGridColumn.Mask & (uint)SDLabelStateBitValues.CURS_BM_SECURE;
                                            break;
                                        case variableType.vT_BitEnumerated:
                                            if (cellDrawBase == null)
                                            {
                                                cellDrawBase = this.NewDraw(menuItemDrawingStyles.mds_bitenum);
                                            }
                                            cellDrawBase.FillSelf(varSymbolNumber, new menuHist(menuItemDrawingStyles.mds_grid), IntPtr.Zero);
                                            currentGridColumn.CellBaseData = cellDrawBase;
                                            currentGridColumn.CellText = string.Empty;
                                            currentGridColumn.CellEditType = -1;
                                            gridColumnList.Add(currentGridColumn);
                                            break;
                                        case variableType.vT_Enumerated:
                                            if (cellDrawBase == null)
                                            {
                                                cellDrawBase = this.NewDraw(menuItemDrawingStyles.mds_enum);    
                                            }
                                            cellDrawBase.FillSelf(varSymbolNumber, new menuHist(menuItemDrawingStyles.mds_grid), IntPtr.Zero);
                                            currentGridColumn.CellBaseData = cellDrawBase;
                                            currentGridColumn.CellText = string.Empty;
                                            gridColumnList.Add(currentGridColumn);
                                            break;
                                        case variableType.vT_Index:
                                            if (cellDrawBase == null)
                                            {
                                                cellDrawBase = this.NewDraw(menuItemDrawingStyles.mds_index);
                                            }
                                            cellDrawBase.FillSelf(varSymbolNumber, new menuHist(menuItemDrawingStyles.mds_grid), IntPtr.Zero);
                                            currentGridColumn.CellBaseData = cellDrawBase;
                                            currentGridColumn.CellText = string.Empty;
                                            currentGridColumn.CellEditType = 1;
                                            gridColumnList.Add(currentGridColumn);
                                            break;
                                        // These variable types add no cell at all.
                                        case variableType.vT_Blob:
                                        case variableType.vT_Boolean:
                                        case variableType.vT_EUC:
                                        case variableType.vT_File:
                                            break;
                                    }
                                    // continue moves on to the next element, so the break after
                                    // the item-type switch is never reached for variables.
                                    continue;
                                }
                                // Other item types map to their own draw style, with charts and
                                // graphs both using mds_scope; any item type not listed adds no
                                // cell.
                                switch (SDChCitemBaseInterface.SDChCitemBaseGetType(datValueReference))
                                {
                                    case itemType.iT_Method:
                                        if (cellDrawBase == null)
                                        {
                                            cellDrawBase = this.NewDraw(menuItemDrawingStyles.mds_method);
                                        }
                                        cellDrawBase.FillSelf(varSymbolNumber, new menuHist(menuItemDrawingStyles.mds_do_not_use), IntPtr.Zero);
                                        currentGridColumn.CellBaseData = cellDrawBase;
                                        currentGridColumn.CellText = string.Empty;
                                        gridColumnList.Add(currentGridColumn);
                                        break;
                                    case itemType.iT_Menu:
                                        if (cellDrawBase == null)
                                        {
                                            cellDrawBase = this.NewDraw(menuItemDrawingStyles.mds_menu);
                                        }
                                        cellDrawBase.FillSelf(varSymbolNumber, new menuHist(menuItemDrawingStyles.mds_do_not_use), IntPtr.Zero);
                                        currentGridColumn.CellBaseData = cellDrawBase;
                                        currentGridColumn.CellText = string.Empty;
                                        gridColumnList.Add(currentGridColumn);
                                        break;
                                    case itemType.iT_EditDisplay:
                                        if (cellDrawBase == null)
                                        {
                                            cellDrawBase = this.NewDraw(menuItemDrawingStyles.mds_edDisp);
                                        }
                                        cellDrawBase.FillSelf(varSymbolNumber, new menuHist(menuItemDrawingStyles.mds_do_not_use), IntPtr.Zero);
                                        currentGridColumn.CellBaseData = cellDrawBase;
                                        currentGridColumn.CellText = string.Empty;
                                        gridColumnList.Add(currentGridColumn);
                                        break;
                                    case itemType.iT_Grid:
                                        if (cellDrawBase == null)
                                        {
                                            cellDrawBase = this.NewDraw(menuItemDrawingStyles.mds_grid);
                                        }
                                        cellDrawBase.FillSelf(varSymbolNumber, new menuHist(menuItemDrawingStyles.mds_do_not_use), IntPtr.Zero);
                                        currentGridColumn.CellBaseData = cellDrawBase;                                        
                                        currentGridColumn.CellText = string.Empty;
                                        gridColumnList.Add(currentGridColumn);
                                        break;
                                    case itemType.iT_Chart:
                                    case itemType.iT_Graph:
                                        if (cellDrawBase == null)
                                        {
                                            cellDrawBase = this.NewDraw(menuItemDrawingStyles.mds_scope);
                                        }
                                        cellDrawBase.FillSelf(varSymbolNumber, new menuHist(menuItemDrawingStyles.mds_do_not_use), IntPtr.Zero);
                                        currentGridColumn.CellBaseData = cellDrawBase;
                                        currentGridColumn.CellText = string.Empty;
                                        gridColumnList.Add(currentGridColumn);
                                        break;
                                    case itemType.iT_Image:
                                        if (cellDrawBase == null)
                                        {
                                            cellDrawBase = this.NewDraw(menuItemDrawingStyles.mds_image);
                                        }
                                        cellDrawBase.FillSelf(varSymbolNumber, new menuHist(menuItemDrawingStyles.mds_do_not_use), IntPtr.Zero);
                                        currentGridColumn.CellBaseData = cellDrawBase;
                                        currentGridColumn.CellText = string.Empty;
                                        gridColumnList.Add(currentGridColumn);
                                        break;
                                }
                                break;
                        }
                    }
                    // Added even when it is empty, so GridCellList keeps one entry per vector.
                    this.GridCellList.Add(gridColumnList);
                }
                // ColumnSize is the largest element count reported, which can exceed the number of
                // cells actually added to any row.
                this.ColumnSize = maxColumnCount;
            }
            return rc;
        }

        /// <summary>
        /// Returns the result of TriggerUpdate directly; the grid adds no handling of its own.
        /// </summary>
        public override bool Update(UpdateType updateType, int symbolID)
        {
            bool returnValue = false;            
            returnValue = this.TriggerUpdate(updateType, symbolID);
            return returnValue;
        }

        /// <summary>
        /// Only cells with a child draw object are visited; text cells hold nothing to mark stale.
        /// </summary>
        public override void StaleDynamics()
        {
            SDCDrawBase cellDrawBase = null;
            foreach (List<GridCellInfo> ldata in this.GridCellList)
            {
                foreach (GridCellInfo gdata in ldata)
                {
                    cellDrawBase = gdata.CellBaseData as SDCDrawBase;
                    if (cellDrawBase != null)
                    {
                        cellDrawBase.StaleDynamics();
                    }
                }
            }

        }
    }
}
