/*
 * Wraps a native method-dialog state object in SDCDll.dll and turns its handles and wide-string
 * results into managed values for a step-by-step dialog UI. The constructor asks the native side
 * to build state for a method-call handle. SetExchangeData then supplies the show-data handle,
 * which every combo, text, type and flag query reads, so it must come before those calls. Returned
 * native strings are copied with PtrToStringUni and trimmed, and temporary native buffers are
 * freed through SDCGeneralInterface helpers. Dispose tears down the native state once.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using SDCModule.SDCDataExchange;

namespace SDCModule.SDCDrawClass
{
	public class SDCMethodDialogData : IDisposable
	{
		/// <summary>
		/// Set on the first Dispose pass so later calls return early and the native destruct runs
		/// at most once.
		/// </summary>
		protected bool isDisposed;

		/// <summary>
		/// String arguments are marshaled explicitly as LPWStr, so the native side receives UTF-16
		/// text, matching the PtrToStringUni reads used on its results.
		/// </summary>
		[DllImport("SDCDll.dll")]
		protected static extern Boolean SDCMethodDialogDataConstruct(IntPtr hCmethodCallPtr);
		[DllImport("SDCDll.dll")]
		protected static extern Boolean SDCMethodDialogDataDestruct(IntPtr hCmethodCallPtr);
		[DllImport("SDCDll.dll")]
		protected static extern Boolean SDCMethodDialogDataEditBoxOnChar(IntPtr hCmethodCallPtr, Char nChar, [MarshalAs(UnmanagedType.LPWStr)] String editBoxText, Int32 nFirstPos, Int32 nLastPos, Int32 textLength);
		[DllImport("SDCDll.dll")]
		protected static extern Int32 SDCMethodDialogDataGetCurrentComboSelection(IntPtr showData, IntPtr hCmethodCallPtr);
		[DllImport("SDCDll.dll")]
		protected static extern RETURNCODE SDCMethodDialogDataGetComboList(IntPtr showData, out IntPtr stringArrayPtr, out Int32 stringArraySize, out IntPtr holdTempStringArray, out IntPtr valueArrayPtr, out Int32 valueArraySize);
		[DllImport("SDCDll.dll")]
		protected static extern COMBO_BOX_TYPE SDCMethodDialogDataGetComboType(IntPtr showData);
		[DllImport("SDCDll.dll")]
		protected static extern IntPtr SDCMethodDialogDataGetEditBoxValue(IntPtr currentMethodCall, IntPtr showData, out IntPtr holdTempCStringPtr, ref Int32 maxChars, ref Int32 decimalLimit);
		[DllImport("SDCDll.dll")]
		protected static extern IntPtr SDCMethodDialogDataGetMethodName(IntPtr hCmethodCallPtr);
		[DllImport("SDCDll.dll")]
		protected static extern IntPtr SDCMethodDialogDataGetMethodHelp(IntPtr hCmethodCallPtr);
		[DllImport("SDCDll.dll")]
		protected static extern UI_DATA_TYPE SDCMethodDialogDataGetShowType(IntPtr showData);
		[DllImport("SDCDll.dll")]
		protected static extern IntPtr SDCMethodDialogDataGetTextMessage(IntPtr showData);
		[DllImport("SDCDll.dll")]
		protected static extern void SDCMethodDialogDataInitialButtonStatus(IntPtr currentMethodCall, IntPtr showData, ref Boolean isNextButtonEnable, ref Boolean isAbortButtonEnable);
		[DllImport("SDCDll.dll")]
		protected static extern Boolean SDCMethodDialogDataIsDynamicDisplay(IntPtr showData);
		[DllImport("SDCDll.dll")]
		protected static extern Boolean SDCMethodDialogDataIsPassword(IntPtr showData);
		[DllImport("SDCDll.dll")]
		protected static extern Boolean SDCMethodDialogDataIsReadOnly(IntPtr showData);
		[DllImport("SDCDll.dll")]
		protected static extern Boolean SDCMethodDialogDataIsUserAcknowledge(IntPtr showData);
		[DllImport("SDCDll.dll")]
		protected static extern Boolean SDCMethodDialogDataIsMethodAborted(IntPtr currentMethodCall);
		[DllImport("SDCDll.dll")]
		protected static extern Boolean SDCMethodDialogDataIsMethodAbortedSignalToUI(IntPtr showData);
		[DllImport("SDCDll.dll")]
		protected static extern Boolean SDCMethodDialogDataOnAbortButton(IntPtr hCmethodCallPtr);
		[DllImport("SDCDll.dll")]
		protected static extern Boolean SDCMethodDialogDataOnNextButton(IntPtr hCmethodCallPtr);
		[DllImport("SDCDll.dll")]
		protected static extern Boolean SDCMethodDialogDataValidateAndUpdateEditBoxValue(IntPtr currentMethodCall, IntPtr showData, [MarshalAs(UnmanagedType.LPWStr)] String editboxText, ref IntPtr errorString, ref IntPtr holdCStringPtr);
		[DllImport("SDCDll.dll")]
		protected static extern Boolean SDCMethodDialogDataValidateAndUpdateComboBoxValue(IntPtr currentMethodCall, IntPtr showData, Int32 comboSelectionIndex);

		/// <summary>
		/// Native method-call handle; it is zero when the native construct call failed, and Dispose
		/// then skips the destruct call.
		/// </summary>
		public IntPtr CurrentMethodCall
		{
			get;
			set;
		}

		/// <summary>
		/// Native show-data handle; it stays zero until SetExchangeData receives two non-zero
		/// pointers, and is reset to zero if it receives a zero.
		/// </summary>
		public IntPtr ShowData
		{
			get;
			set;
		}

		public IntPtr UserInputData
		{
			get;
			set;
		}

		/// <summary>
		/// Filled by InitialButtonStatus from the native side rather than computed here.
		/// </summary>
		public Boolean IsNextButtonEnable
		{
			get;
			set;
		}

		public Boolean IsAbortButtonEnable
		{
			get;
			set;
		}

		public Boolean IsMethodDialogReady
		{
			get;
			set;
		}

		/// <summary>
		/// Keeps the handle only if native construction reports success, so a failed construct
		/// leaves CurrentMethodCall at zero.
		/// </summary>
		public SDCMethodDialogData(IntPtr currentMethodCall)
		{
			IsMethodDialogReady = false;

			if (SDCMethodDialogDataConstruct(currentMethodCall))
			{
				CurrentMethodCall = currentMethodCall;
			}
			else
			{
				CurrentMethodCall = IntPtr.Zero;
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected void Dispose(Boolean disposing)
		{
			if (isDisposed)
			{
				return;
			}

			// Destruct is called only for a handle that was successfully constructed.
			if (CurrentMethodCall != IntPtr.Zero)
			{
				SDCMethodDialogDataDestruct(CurrentMethodCall);
			}

			isDisposed = true;
		}

		/// <summary>
		/// The native call takes the show-data handle first and the method-call handle second, the
		/// reverse of most other calls here.
		/// </summary>
		public Int32 GetCurrentComboSelection()
		{
			return SDCMethodDialogDataGetCurrentComboSelection(ShowData, CurrentMethodCall);
		}

		/// <summary>
		/// Returns parallel label and value lists for a combo; on any failure the result is not
		/// SUCCESS, though a list that was already built may still be set.
		/// </summary>
		public RETURNCODE GetComboList(out List<String> stringList, out List<Int32> valueList)
		{
			stringList = null;
			valueList = null;

			// Non-combo screens fail before any native buffer is requested, so nothing needs
			// freeing on this path.
			if (SDCMethodDialogDataGetShowType(ShowData) != UI_DATA_TYPE.COMBO)
			{
				return RETURNCODE.FAILURE;
			}

			RETURNCODE tempReturnCode1 = RETURNCODE.SUCCESS;
			RETURNCODE tempReturnCode2 = RETURNCODE.SUCCESS;
			IntPtr stringArrayPtr = IntPtr.Zero;
			IntPtr valueArrayPtr = IntPtr.Zero;
			Int32 stringArraySize = 0;
			Int32 valueArraySize = 0;
			List<IntPtr> tempPtrList = null;
			IntPtr holdTempStringArray = IntPtr.Zero;

			tempReturnCode2 = SDCMethodDialogDataGetComboList(ShowData, out stringArrayPtr, out stringArraySize, out holdTempStringArray, out valueArrayPtr, out valueArraySize);

			// Both arrays must be non-empty and equal in length. For example, 3 labels and 3
			// values are copied; 3 labels and 2 values skip copying, leave both lists null, and
			// the check below turns the result into FAILURE.
			if (tempReturnCode2 == RETURNCODE.SUCCESS && stringArraySize > 0 && stringArraySize == valueArraySize)
			{
				tempReturnCode1 = SDCGeneralInterface.CopyPtrArrayToPtrList(out tempPtrList, stringArrayPtr, stringArraySize);

				if (tempReturnCode1 == RETURNCODE.SUCCESS)
				{
					stringList = new List<String>();
					foreach (IntPtr stringPtr in tempPtrList)
					{
						// A null entry becomes an empty label so that label positions stay aligned
						// with value positions.
						if (stringPtr != IntPtr.Zero)
						{
							stringList.Add(Marshal.PtrToStringUni(stringPtr).Trim());
						}
						else
						{
							stringList.Add(String.Empty);
						}
					}
				}
				else
				{
					// A failure in the label copy is recorded, but the value copy still runs.
					tempReturnCode2 = tempReturnCode1;
				}

				tempReturnCode1 = SDCGeneralInterface.CopyIntArrayToIntList(out valueList, valueArrayPtr, valueArraySize);

				if (tempReturnCode1 != RETURNCODE.SUCCESS)
				{
					tempReturnCode2 = tempReturnCode1;
				}
			}

			// Catches a native SUCCESS that produced no usable lists, such as a zero size, or
			// lists of unequal length.
			if (tempReturnCode2 == RETURNCODE.SUCCESS && (stringList == null || valueList == null || stringList.Count != valueList.Count))
			{
				tempReturnCode2 = RETURNCODE.FAILURE;
			}

			// Temporaries are freed on every path that reached the native call, whether it
			// succeeded or not.
			SDCGeneralInterface.SDCDeleteTempPtrArray(stringArrayPtr);
			SDCGeneralInterface.SDCDeleteTstringArrayPtr(holdTempStringArray);

			return tempReturnCode2;
		}

		public COMBO_BOX_TYPE GetComboType()
		{
			return SDCMethodDialogDataGetComboType(ShowData);
		}

		/// <summary>
		/// The native side fills maxChars and decimalLimit, which callers can use to limit input
		/// length and decimal digits.
		/// </summary>
		public String GetEditBoxValue(out Int32 maxChars, out Int32 decimalLimit)
		{
			String retValue = String.Empty;
			IntPtr holdCStringPtr1 = IntPtr.Zero;
			IntPtr holdCStringPtr = IntPtr.Zero;

			maxChars = 0;
			decimalLimit = 0;

			holdCStringPtr1 = SDCMethodDialogDataGetEditBoxValue(CurrentMethodCall, ShowData, out holdCStringPtr, ref maxChars, ref decimalLimit);

			// The returned text is copied before the holder from the out parameter is released
			// below.
			if (holdCStringPtr1 != IntPtr.Zero)
			{
				retValue = Marshal.PtrToStringUni(holdCStringPtr1).Trim();
			}

			SDCGeneralInterface.SDCDeleteCString(holdCStringPtr);

			return retValue;
		}

		public String GetMethodDialogName()
		{
			String retValue = String.Empty;
			IntPtr holdCStringPtr1 = IntPtr.Zero;

			// A null result yields an empty string instead of an exception.
			holdCStringPtr1 = SDCMethodDialogDataGetMethodName(CurrentMethodCall);

			if (holdCStringPtr1 != IntPtr.Zero)
			{
				retValue = Marshal.PtrToStringUni(holdCStringPtr1).Trim();
			}

			return retValue;
		}

		public String GetMethodDialogHelp()
		{
			String retValue = String.Empty;
			IntPtr holdCStringPtr1 = IntPtr.Zero;

			holdCStringPtr1 = SDCMethodDialogDataGetMethodHelp(CurrentMethodCall);

			if (holdCStringPtr1 != IntPtr.Zero)
			{
				retValue = Marshal.PtrToStringUni(holdCStringPtr1).Trim();
			}

			return retValue;
		}

		public UI_DATA_TYPE GetMethodDialogShowType()
		{
			return SDCMethodDialogDataGetShowType(ShowData);
		}

		public String GetMethodDialogTextMessage()
		{
			String retValue = String.Empty;
			IntPtr holdCStringPtr1 = IntPtr.Zero;

			// This reads the show-data handle, so it depends on SetExchangeData having been called
			// first.
			holdCStringPtr1 = SDCMethodDialogDataGetTextMessage(ShowData);

			if (holdCStringPtr1 != IntPtr.Zero)
			{
				retValue = Marshal.PtrToStringUni(holdCStringPtr1).Trim();
			}

			return retValue;
		}

		/// <summary>
		/// Both flags start false and are overwritten only through the native out values.
		/// </summary>
		public void InitialButtonStatus()
		{
			Boolean nextEnable = false;
			Boolean abortEnable = false;

			SDCMethodDialogDataInitialButtonStatus(CurrentMethodCall, ShowData, ref nextEnable, ref abortEnable);

			IsNextButtonEnable = nextEnable;
			IsAbortButtonEnable = abortEnable;
		}

		public Boolean IsDynamicDisplay()
		{
			return SDCMethodDialogDataIsDynamicDisplay(ShowData);
		}

		/// <summary>
		/// Passes the keystroke, the current text, the selected range and the length to the native
		/// side, which decides whether the character is accepted.
		/// </summary>
		public Boolean IsEditBoxInputValid(Char inputChar, String editText, Int32 selectedTextBeginIndex, Int32 selectedTextEndIndex, Int32 textLength)
		{
			return SDCMethodDialogDataEditBoxOnChar(CurrentMethodCall, inputChar, editText, selectedTextBeginIndex, selectedTextEndIndex, textLength);
		}

		public Boolean IsReadOnly()
		{
			return SDCMethodDialogDataIsReadOnly(ShowData);
		}

		public Boolean IsPassword()
		{
			return SDCMethodDialogDataIsPassword(ShowData);
		}

		public Boolean IsUserAcknowledge()
		{
			return SDCMethodDialogDataIsUserAcknowledge(ShowData);
		}

		public Boolean IsMethodAborted()
		{
			return SDCMethodDialogDataIsMethodAborted(CurrentMethodCall);
		}

		public Boolean IsMethodAbortedSignalToUI()
		{
			return SDCMethodDialogDataIsMethodAbortedSignalToUI(ShowData);
		}

		public Boolean OnAbortButton()
		{
			return SDCMethodDialogDataOnAbortButton(CurrentMethodCall);
		}

		public Boolean OnNextButton()
		{
			return SDCMethodDialogDataOnNextButton(CurrentMethodCall);
		}

		/// <summary>
		/// Either both handles are stored or both are cleared, so ShowData is never left set while
		/// UserInputData is zero.
		/// </summary>
		public Boolean SetExchangeData(IntPtr showData, IntPtr userIntputData)
		{
			if (showData != IntPtr.Zero && userIntputData != IntPtr.Zero)
			{
				ShowData = showData;
				UserInputData = userIntputData;

				return true;
			}

			ShowData = IntPtr.Zero;
			UserInputData = IntPtr.Zero;

			return false;
		}

		/// <summary>
		/// errorString is always assigned, and it is empty when the native side reports no message.
		/// </summary>
		public Boolean ValidateAndUpdateEditBoxValue(String editboxText, ref String errorString)
		{
			IntPtr holdCStringPtr = IntPtr.Zero;
			IntPtr errorStringPtr = IntPtr.Zero;
			Boolean retValue = false;

			retValue = SDCMethodDialogDataValidateAndUpdateEditBoxValue(CurrentMethodCall, ShowData, editboxText, ref errorStringPtr, ref holdCStringPtr);

			if (errorStringPtr != IntPtr.Zero)
			{
				errorString = Marshal.PtrToStringUni(errorStringPtr).Trim();
			}
			else
			{
				errorString = String.Empty;
			}

			// The native holder is released after the error text has been copied, so errorString
			// stays valid.
			SDCGeneralInterface.SDCDeleteCString(holdCStringPtr);

			return retValue;
		}

		/// <summary>
		/// The index refers to positions in the lists produced by GetComboList.
		/// </summary>
		public Boolean ValidateAndUpdateComboBoxValue(Int32 comboSelection)
		{
			return SDCMethodDialogDataValidateAndUpdateComboBoxValue(CurrentMethodCall, ShowData, comboSelection);
		}
	}
}
