using System;
using System.Collections.Generic;
using SDCModule.SDCDataExchange;

namespace SDCModule.SDCDrawClass
{
    /// <summary>
    /// One device variable as the edit forms work on it: its label, help, type and the editor
    /// its type calls for, its value for display, and writing a chosen value back.
    /// </summary>
    public class SDCVariable
    {
        public IntPtr hCVarPtr { get; protected set; }
        public string Label { get; protected set; }
        public string Help { get; protected set; }
        public variableType CurrentType { get; protected set; }
        public VariableEditControlType EditControlType { get; protected set; }

        public SDCVariable(IntPtr variablePtr)
        {
            hCVarPtr = variablePtr;
            Label = string.Empty;
            Help = string.Empty;
            CurrentType = variableType.vT_undefined;
            EditControlType = VariableEditControlType.unknownBoxType;
        }

        /// <summary>
        /// Reads label, help and type from the engine. FAILURE when the pointer is not a valid
        /// variable.
        /// </summary>
        public RETURNCODE InitialVariable()
        {
            string text;

            if (hCVarPtr == IntPtr.Zero || !SDChCitemBaseInterface.SDChCitemBaseIsVariable(hCVarPtr))
            {
                return RETURNCODE.FAILURE;
            }
            SDChCitemBaseInterface.GethCbaseItemLabel(hCVarPtr, out text);
            Label = text.Trim();
            SDChCitemBaseInterface.GethCbaseItemHelp(hCVarPtr, out text);
            Help = text.Trim();
            CurrentType = SDChCVarInterface.SDChCVarVariableType(hCVarPtr);
            switch (CurrentType)
            {
                case variableType.vT_Enumerated:
                case variableType.vT_Index:
                    EditControlType = VariableEditControlType.comboBoxType;
                    break;
                case variableType.vT_BitEnumerated:
                    EditControlType = VariableEditControlType.chkComboType;
                    break;
                case variableType.vT_HartDate:
                    EditControlType = VariableEditControlType.dateBoxType;
                    break;
                default:
                    EditControlType = VariableEditControlType.editBoxType;
                    break;
            }
            return RETURNCODE.SUCCESS;
        }

        /// <summary>
        /// The value as shown, followed by its unit; a password shows one '*' per character.
        /// </summary>
        public string GetDisplayValue()
        {
            string value = SDChCVarInterface.hCVarGeneralGetValueString(hCVarPtr);
            string unit = SDChCVarInterface.hCVarGetUnitString(hCVarPtr);

            if (unit.Length > 0 && CurrentType != variableType.vT_Password)
            {
                value = value + " " + unit;
            }
            return value.Trim();
        }

        public bool IsValueChanged()
        {
            return hCVarPtr != IntPtr.Zero && SDChCVarInterface.SDChCVarIsChanged(hCVarPtr);
        }

        public void CancelChange()
        {
            if (hCVarPtr != IntPtr.Zero)
            {
                SDChCVarInterface.SDChCVarCancelIt(hCVarPtr);
            }
        }

        public bool IsLoopWarningVariable()
        {
            return hCVarPtr != IntPtr.Zero && SDChCVarInterface.SDChCVarIsLoopWarningVariable(hCVarPtr);
        }

        public RETURNCODE DoPreEditActions()
        {
            return SDChCitemBaseInterface.SDChCitemBaseDoPreEditActions(hCVarPtr);
        }

        public RETURNCODE DoPostEditActions()
        {
            return SDChCitemBaseInterface.SDChCitemBaseDoPostEditActions(hCVarPtr);
        }

        /// <summary>
        /// The choices of an enumerated or index variable and the label of the current one.
        /// </summary>
        public RETURNCODE GetComboBoxValue(out List<EnumData> enumList, out string currentValue)
        {
            RETURNCODE rc = RETURNCODE.FAILURE;
            enumList = null;
            currentValue = string.Empty;

            if (CurrentType == variableType.vT_Enumerated)
            {
                rc = SDChCVarInterface.GethCEnumDataList(hCVarPtr, out enumList);
            }
            else if (CurrentType == variableType.vT_Index)
            {
                rc = SDChCVarInterface.GethCindexDataList(hCVarPtr, out enumList);
            }
            if (rc == RETURNCODE.SUCCESS)
            {
                currentValue = SDChCVarInterface.hCVarGetValidDisplayValueString(hCVarPtr);
            }
            return rc;
        }

        /// <summary>
        /// Writes the chosen enum value; 0, or the engine's error code.
        /// </summary>
        public int SetComboBoxValue(uint enumValue)
        {
            return SDChCVarInterface.SDChCVarSetDisplayUIntValueWithErrorCode(hCVarPtr, enumValue);
        }

        /// <summary>
        /// The bits of a bit-enumerated variable and its current bit mask.
        /// </summary>
        public RETURNCODE GetCheckBoxValue(out List<EnumData> enumList, out uint currentValue)
        {
            return SDChCVarInterface.hCVarGeneralGetBitEnumValue(hCVarPtr, out enumList, out currentValue);
        }

        /// <summary>
        /// Writes the checked bit mask; 0, or the engine's error code.
        /// </summary>
        public int SetCheckBoxValue(uint bitMask)
        {
            return SDChCVarInterface.SDChCVarSetDisplayUIntValueWithErrorCode(hCVarPtr, bitMask);
        }
    }
}
