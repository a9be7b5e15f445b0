using System;
using System.Runtime.InteropServices;
using SDCModule.SDCDataExchange;

namespace SDCModule.SDCDrawClass
{
	/// <summary>
	/// Draws one device variable: its value with units, masking for passwords, and writing user
	/// edits back to the device.
	/// </summary>
	public class SDCDrawVariable : SDCDrawBase
	{
		public bool IsReturning;
		public SDCDrawVariable(SDCDrawBase parentDrawBase)
			: base(menuItemDrawingStyles.mds_var, parentDrawBase)
		{
			IsReturning = false;
		}

		public override
		string GetDisplayValue()
		{
			// Determine an SDCDrawVariable's actual value for formatting at place of use
			IntPtr hItem = GetItem();
			string otherVals = string.Empty;

			// A zero item handle gives an empty string instead of calling the interface.
			if (hItem != IntPtr.Zero)
			{
				otherVals = ReadValue();

				// get the unit string, if any
				string unit = SDChCVarInterface.hCVarGetUnitString(hItem);

				// add it to the response value
				if (unit.Length > 0)
				{
					otherVals = otherVals + " " + unit;
				}

				// The unit is appended before the masking step, so a password shows one '*' for
				// each character of value, space and unit; "12 kPa" shows as "******".
				if (SDChCVarInterface.SDChCVarIsPassword(hItem))
				{
					otherVals = new string('*', otherVals.Length);
				}
			}

			// Trim removes the trailing space and also any spaces inside the masked value.
			return otherVals.Trim();
		}

		public string GetDisplayValueWithoutUnit()
		{
			// Determine an SDCDrawVariable's actual value for formatting at place of use
			IntPtr hItem = GetItem();
			string otherVals = string.Empty;

			if (hItem != IntPtr.Zero)
			{
				otherVals = ReadValue();

				if (SDChCVarInterface.SDChCVarIsPassword(hItem))
				{
					otherVals = new string('*', otherVals.Length);
				}
			}

			return otherVals.Trim();
		}

		public string GetUnit()
		{
			IntPtr hItem = GetItem();
			string unit = string.Empty;
			if (hItem != IntPtr.Zero)
			{
				unit = SDChCVarInterface.hCVarGetUnitString(hItem);
			}

			return unit;
		}

		public uint GetUnitVariableID()
		{
			IntPtr hItem = GetItem();
			uint id = 0;
			if (hItem != IntPtr.Zero)
			{
				id = SDChCVarInterface.SDChCVarGetUnitVariableID(hItem);
			}

			return id;
		}

		public override
		Int32 FillSelf(UInt32 selfSymbolID, menuHist parentHistory, IntPtr updateMenuTreePtr)
		{
			if (selfSymbolID != 0)
			{
				SymbolID = selfSymbolID;
			}

			return 1;
		}

		public override PopupMenu LoadContextMenu()
		{
			return (PopupMenu.POPUP_WNDVAR);
		}

		public override void StaleDynamics()
		{
			// Mark this item stale if it is dynamic and has no pending change
			IntPtr hItem = GetItem();

			// The item is made stale only if it is dynamic, has no pending or unsaved change and
			// is not write-only, so a value the user has not yet written is never thrown away. An
			// item that is already stale is skipped.
			if (
				SDChCitemBaseInterface.SDChCitemBaseIsValid(hItem)
				&& (SDChCitemBaseInterface.SDChCitemBaseIsDynamic(hItem))
				&& (SDChCVarInterface.SDChCVarGetDataState(hItem) != instanceDataState.IDS_NEEDS_WRITE)
				&& (!SDChCVarInterface.SDChCVarIsChanged(hItem))
				&& (!SDChCVarInterface.SDChCVarIsWriteOnly(hItem))
				&& (SDChCVarInterface.SDChCVarGetDataState(hItem) != instanceDataState.IDS_STALE))
			{
				SDChCitemBaseInterface.SDChCitemBaseMakeStale(hItem);
			}
		}

		public override
		bool Update(
			UpdateType updateType, Int32 symbolID)
		{
			bool doDrawing = false;
			IntPtr hItem = GetItem();

			// A non-variable item reports true without any drawing.
			if (!SDChCitemBaseInterface.SDChCitemBaseIsVariable(hItem))
			{
				// if it is not variable, simply return true, because in some menu definition some item
				// may be referred to as variable but it is actually not.
				return true;
			}

			// A symbol ID of -1 matches any item. An update for this variable's unit variable also
			// matches, so the unit text gets redrawn.
			if (symbolID != SymbolID &&
				symbolID != -1 &&
				symbolID != SDChCVarInterface.SDChCVarGetUnitVariableID(hItem))
			{
				return false;
			}

			doDrawing = TriggerUpdate(updateType, symbolID);

			return doDrawing;
		}

		public SDCTextType GetEditFormat(out int maxChars, out int decimalLimit)
		{
			// Check Edit Format

			// Note that a variable may not have a column zero.  In that case the current
			// setting of bufferOut.xSIZE is zero, but that does not mean that this element
			// does not support buttons.  This function does not assume column zero is
			// valid.
			IntPtr hItem = GetItem();

			maxChars = 0;
			decimalLimit = 0;
			int eFmtType = 0;
			SDCTextType controlType = SDCTextType.PES_UNDEFINED;
			string edfmtString = string.Empty;

			//  Find out if this is really an editable button, or just data.
			if (hItem != IntPtr.Zero)
			{
				// Outputs stay zero and the type stays PES_UNDEFINED when the item handle is zero.
				eFmtType = SDChCVarInterface.hCVarGetEditFormatInfo(hItem, out maxChars, out decimalLimit, out edfmtString);
				controlType = SDCGeneralInterface.SDCCFormatTypeToControlType(eFmtType);
			}

			return controlType;
		}

		public variableType GetVariableType()
		{
			variableType varType = variableType.vT_undefined;
			IntPtr hItem = GetItem();

			if (hItem != IntPtr.Zero)
			{
				varType = SDChCVarInterface.SDChCVarVariableType(hItem);
			}

			return varType;
		}

		public bool IsInputCharValid(int charInNumber, string editText, int inputIndex, bool isSelected)
		{
			IntPtr hItem = GetItem();
			bool isValid = false;

			if (hItem != IntPtr.Zero)
			{
				isValid = SDChCVarInterface.IsInputCharValid(hItem, charInNumber, editText, inputIndex, isSelected);
			}

			return isValid;
		}

		public bool IsPassword()
		{
			IntPtr hItem = GetItem();
			bool isPassWord = false;

			if (hItem != IntPtr.Zero)
			{
				isPassWord = SDChCVarInterface.SDChCVarIsPassword(hItem);
			}

			return isPassWord;
		}

		public string ReadEditFormatValue()
		{
			string rtnStr = string.Empty;
			IntPtr hItem = GetItem();

			if (hItem != IntPtr.Zero)
			{
				rtnStr = SDChCVarInterface.hCVarGetEditValueString(hItem);
			}

			return rtnStr;
		}

		// Used for non-enumeration variables that support a simple string representation for editboxes
		public string ReadValue()
		{
			string rtnStr = string.Empty;
			IntPtr hItem = GetItem();

			// Unlike the other readers, the handle is not checked for zero before use.
			rtnStr = SDChCVarInterface.hCVarGetValidDisplayValueString(hItem);

			// An empty date gets the placeholder "00/00/00" so the field never shows blank.
			if ((SDChCVarInterface.SDChCVarVariableType(hItem) == variableType.vT_HartDate)
				&& (rtnStr.Length == 0))
			{
				// miniSDC special for dates (mm/dd/yy)
				rtnStr = "00/00/00";
			}

			return rtnStr;
		}

		/// <summary>
		/// Returns zero on success and a non-zero status or response code otherwise. When
		/// userChanged is false nothing is written and zero comes back.
		/// </summary>
		public Int32 WriteValue(bool userChanged, string currentEditboxValue)
		{
			// This is called after the user hits the Enter key to attempt to write the value to the device
			// returns whether or not we successfully wrote the new value
			Int32 writeStatusOrResponseCodes = 0;
			IntPtr hItem = IntPtr.Zero;
			IntPtr hDeviceHandle = IntPtr.Zero;

			hItem = GetItem();

			// cache original write status
			int iWriteStatus = SDChCVarInterface.SDChCVarGetWriteStatus(hItem);

			// update to new value, and set our change indicator
			if (userChanged)
			{
				// The write status is set before the value so the value string write takes place
				// with the flag already set.
				SDChCVarInterface.SDChCVarSetWriteStatus(hItem, 1);
				writeStatusOrResponseCodes = SDChCVarInterface.SDChCVarSetDisplayValueString(hItem, currentEditboxValue);
			}

			// if the update failed, set our change indicator back to its previous state
			if (writeStatusOrResponseCodes != 0)
			{
				SDChCVarInterface.SDChCVarSetWriteStatus(hItem, iWriteStatus);
			}

			return (writeStatusOrResponseCodes);
		}
	}
}
