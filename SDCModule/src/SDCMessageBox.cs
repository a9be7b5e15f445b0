/*
 * Defines the kinds of update a drawing control can be asked to make, plus the delegate signatures
 * used to update, delete or rebuild elements by symbol ID and to publish data.
 */
using System;
using System.Collections.Generic;

namespace SDCModule
{
    public enum UpdateType
    {
        UPDATE_T_DO_NOTHING = 0,
        UPDATE_T_DRAW_HOLD,
        UPDATE_T_DRAW_DRAW,
        UPDATE_STRUCTURE,
        UPDATE_ADD_DEVICE,
        UPDATE_LIST_VIEW,
        UPDATE_REMOVE_DEVICE,
        UPDATE_ONE_VALUE,
        UPDATE_TREE_VIEW,
        UPDATE_DELETE_ITEM,
        UPDATE_BOTH,
        /// <summary>
        /// Values above run from 0 to 10 in declaration order; this one is pinned to -1 so it stays
        /// outside that range.
        /// </summary>
        UPDATE_INVALID = -1,
    }
}

namespace SDCModule.SDCDrawClass
{
    public delegate bool SDCControlUpdateEventHandler(UpdateType updateType, int symbolID);
    public delegate void SDCControlDeleteElementEventHandler(UInt32 symbolID);
    public delegate void SDCContainerRebuildEventHandler(int symbolID);
    public delegate RETURNCODE PublishSyncEventHandler(System.Collections.Generic.List<double> dataList);
    public delegate RETURNCODE PublishTransferSyncEventHandler(IntPtr dataArrayPtr, int dataArraySize);
}
