/*
 * Declares delegate types for the forms: a callback given a list item index, one given a list of
 * native pointers, and a parameterless invoker.
 */
using System;
using SDCModule;
using SDCModule.SDCDrawClass;
using System.Collections.Generic;

namespace VALDENOR.SDCControls.Forms
{
    public delegate void OnUpdateListItemEventHandler(int listItemIndex);
    public delegate void StaleVariableMethodInvoker(List<IntPtr> toOperateVariableList);
    /// <summary>
    /// Method invoker type.
    /// </summary>
	public delegate void MethodInvoker();
}
