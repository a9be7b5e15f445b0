/*
 * Wraps an index-type device variable for the menu drawing tree. It reads the variable's display
 * string and its valid choices through SDChCVarInterface, writes a chosen index back, and decides
 * whether to refresh or mark the item stale. Each data method fetches the native handle from
 * GetItem on every call.
 */
using System;
using System.Collections.Generic;
using SDCModule.SDCDataExchange;

namespace SDCModule.SDCDrawClass
{
	public class SDCDrawIndex : SDCDrawBase
	{
		public SDCDrawIndex(SDCDrawBase parentDrawBase)
			: base(menuItemDrawingStyles.mds_index, parentDrawBase)
		{
		}

		public override string GetDisplayValue()
		{
			// Determine an SDCDrawIndex's actual value for formatting at place of use
			IntPtr hItem = GetItem();
			string otherVals = ReadValue();

			return (otherVals.Trim());
		}

		public override Int32 FillSelf(UInt32 selfSymbolID, menuHist parentHistory, IntPtr updateMenuTreePtr)
		{
			// A zero ID leaves the current SymbolID unchanged, and the method returns 1 in either
			// case.
			if (selfSymbolID != 0)
			{
				SymbolID = selfSymbolID;
			}

			return 1;
		}

		public void GetValidValueList(out List<string> enumList)
		{
			// Load valid values
			enumList = null;
			IntPtr hItem = IntPtr.Zero;

			hItem = GetItem();

			// For any other variable type enumList stays null, so callers must check for null
			// rather than for an empty list.
			if (SDChCVarInterface.SDChCVarVariableType(hItem) == variableType.vT_Index)
			{
				SDChCVarInterface.GethCindexStringList(hItem, out enumList);
			}
		}

		public override PopupMenu LoadContextMenu()
		{
			return (PopupMenu.POPUP_WNDENUM);
		}

		public override void StaleDynamics()
		{
			// Mark this item stale if it is dynamic and has no pending change
			IntPtr hItem = GetItem();

			// Staling is skipped when the value awaits a write, has been changed or is write-only,
			// so unsent edits are not replaced by a reread; an item that is already stale is left
			// as it is.
			if (SDChCitemBaseInterface.SDChCitemBaseIsValid(hItem)
				&& (SDChCitemBaseInterface.SDChCitemBaseIsDynamic(hItem))
				&& (SDChCVarInterface.SDChCVarGetDataState(hItem) != instanceDataState.IDS_NEEDS_WRITE)
				&& (!SDChCVarInterface.SDChCVarIsChanged(hItem))
				&& (!SDChCVarInterface.SDChCVarIsWriteOnly(hItem))
				&& (SDChCVarInterface.SDChCVarGetDataState(hItem) != instanceDataState.IDS_STALE))
			{
				SDChCitemBaseInterface.SDChCitemBaseMakeStale(hItem);
			}
		}

		public override bool Update(UpdateType updateType, Int32 symbolID)
		{
			bool doDrawing = false;
			IntPtr hItem = IntPtr.Zero;

			// A symbolID of -1 matches every item; any other value must equal this item's
			// SymbolID.
			if (symbolID != SymbolID && symbolID != -1)
			{
				return false;
			}

			if (SDChCitemBaseInterface.SDChCitemBaseIsVariable(hItem = GetItem()))
			{
				hItem = GetItem();
			}
			else
			{
				return false;
			}

			doDrawing = TriggerUpdate(updateType, symbolID);

			return doDrawing;
		}

		public string ReadValue()
		{
			string rtnStr = string.Empty;
			IntPtr hItem = GetItem();

			if (SDChCVarInterface.SDChCVarVariableType(hItem) == variableType.vT_Index)
			{
				rtnStr = SDChCVarInterface.hCVarGetValidDisplayValueString(hItem);

				// When no valid display string comes back, a local variable falls back to its
				// stored index display value.
				if (rtnStr.Length == 0 && SDChCVarInterface.SDChCVarIsLocal(hItem))
				{
					SDChCVarInterface.GethCindexDisplayValue(hItem, out rtnStr);
				}
			}

			return (rtnStr);
		}

		protected void WriteValue(UInt32 currentSelectionInhCIndexNumber)
		{
			IntPtr hItem = IntPtr.Zero;
			hItem = GetItem();

			if (SDChCVarInterface.SDChCVarVariableType(hItem) == variableType.vT_Index)
			{
				SDChCVarInterface.SDChCVarSetDisplayUIntValue(
					hItem, currentSelectionInhCIndexNumber);

				// A write status of 1 flags the new value as changed, the same way
				// SDCDrawVariable.WriteValue sets its change indicator.
				SDChCVarInterface.SDChCVarSetWriteStatus(hItem, 1);
			}
		}
	}
}
