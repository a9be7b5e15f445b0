/*
 * Draws a graph or chart item as a scope and manages its live data subscription. InitialScope
 * reads the item's type and builds an SDCGraph or an SDCChart from it. Until it runs, ScopeType
 * stays iT_ReservedZeta, so StaleDynamics does nothing and Subscribe returns FAILURE. Subscribe
 * registers the graph's or chart's subscribe list with the device at its cycle time and stores the
 * returned handle in SubAndPubHandler, where Unsubscribe reads it. FillSize turns the item's
 * height and width into a draw size through the SDCMacro size tables.
 */
using System;
using SelreFen.IO.Log;
using SDCModule.SDCDataExchange;

namespace SDCModule.SDCDrawClass
{
    public class SDCDrawScope : SDCDrawBase
    {
        public UInt16 SizeHeight { get; protected set; }
        public UInt16 SizeWidth { get; protected set; }
        public itemType ScopeType { get; protected set; }
        public SDCGraph GraphData { get; protected set; }
        public SDCChart ChartData { get; protected set; }
        public SDCSubAndPub SubAndPubHandler { get; protected set; }
        /// <summary>
        /// SubAndPubHandler is created here, so Subscribe and Unsubscribe can read it even before
        /// InitialScope runs.
        /// </summary>
        public SDCDrawScope(SDCDrawBase parentDrawBase)
            : base(menuItemDrawingStyles.mds_scope, parentDrawBase)
        {
            SizeHeight = 16;
            SizeWidth = 5;
            ScopeType = itemType.iT_ReservedZeta;
            GraphData = null;
            ChartData = null;
            SubAndPubHandler = new SDCSubAndPub();
        }

        /// <summary>
        /// Returns 0 for any input and leaves the scope unchanged.
        /// </summary>
        public override int FillSelf(UInt32 selfSymbolID, menuHist parentHistory, IntPtr updateMenuTreePtr)
        {
            return 0;
        }
        public override void FillSize()
        {
            IntPtr currentPtr = this.GetItem();
            // Falls back to 4 by 4 when the item is missing or is neither a graph nor a chart. The
            // fallback also applies to any one dimension whose size call fails.
            SizeHeight = 4;
            SizeWidth = 4;
            UInt32 tempValue = 0;
            if (currentPtr != IntPtr.Zero)
            {
                if (SDChCitemBaseInterface.SDChCitemBaseGetType(currentPtr) == itemType.iT_Graph)
                {
                    if (SDChCgraphInterface.SDChCgraphGetHeight(currentPtr, out tempValue) == RETURNCODE.SUCCESS)
                    {
                        // The uint is cut to 16 bits. The result must be a valid index into
                        // SDCMacro.VerticalSizes, or the lookup below throws.
                        SizeHeight = (ushort)tempValue;
                    }
                    if (SDChCgraphInterface.SDChCgraphGetWidth(currentPtr, out tempValue) == RETURNCODE.SUCCESS)
                    {
                        SizeWidth = (ushort)tempValue;
                    }
                }
                else
                {
                    // A chart is measured with the same graph height and width calls.
                    if (SDChCitemBaseInterface.SDChCitemBaseGetType(currentPtr) == itemType.iT_Chart)
                    {
                        if (SDChCgraphInterface.SDChCgraphGetHeight(currentPtr, out tempValue) == RETURNCODE.SUCCESS)
                        {
                            SizeHeight = (ushort)tempValue;
                        }
                        if (SDChCgraphInterface.SDChCgraphGetWidth(currentPtr, out tempValue) == RETURNCODE.SUCCESS)
                        {
                            SizeWidth = (ushort)tempValue;
                        }
                    }
                }
            }
            LeafData currentLocation = ObjectLocation;
            // SizeWidth and SizeHeight are used as indexes into the tables. For example, the
            // fallback width of 4 takes HorizontalSizes[4].
            currentLocation.DrawSize.xPoint = SDCMacro.HorizontalSizes[SizeWidth];
            currentLocation.DrawSize.yPoint = SDCMacro.VerticalSizes[SizeHeight];
            ObjectLocation = currentLocation;
        }
        /// <summary>
        /// Only graph scopes act here. Each waveform handle in GraphData.WaveformDataList is marked
        /// stale, while a chart or an uninitialised scope is left alone.
        /// </summary>
        public override void StaleDynamics()
        {
            //mark the dynamics as stale for being processed in the next cycle
            if (ScopeType == itemType.iT_Graph)
            {
                if (GraphData != null && GraphData.WaveformDataList != null)
                {
                    foreach (IntPtr hCwaveformPtr in GraphData.WaveformDataList)
                    {
                        SDChCgraphInterface.SDChCwaveformMarkDynamicStale(hCwaveformPtr);
                    }
                }
            }
        }
        /// <summary>
        /// Must run before Subscribe. Returns FAILURE when the item is missing or is neither a
        /// graph nor a chart, and otherwise passes on the graph's or chart's own initial result.
        /// </summary>
        public RETURNCODE InitialScope()
        {
            IntPtr currentPtr = GetItem();
            RETURNCODE retVal = RETURNCODE.FAILURE;
            if (currentPtr != IntPtr.Zero)
            {
                ScopeType = SDChCitemBaseInterface.SDChCitemBaseGetType(currentPtr);
                if (ScopeType == itemType.iT_Graph)
                {
                    GraphData = new SDCGraph(GetLabel(), GetHelp(), currentPtr);
                    retVal = GraphData.InitialGraph();
                }
                else
                {
                    if (ScopeType == itemType.iT_Chart)
                    {
                        ChartData = new SDCChart(GetLabel(), GetHelp(), currentPtr);
                        retVal = ChartData.InitialChart();
                    }
                }
            }
            return retVal;
        }
        /// <summary>
        /// Delegates entirely to TriggerUpdate.
        /// </summary>
        public override Boolean Update(UpdateType updateType, int symbolID)
        {
            Boolean retVal = false;
            retVal = TriggerUpdate(updateType, symbolID);
            return retVal;
        }
        /// <summary>
        /// A graph needs a subscribe list size above 0, a non-zero publish-subscribe pointer and a
        /// cycle time above 0. A chart needs a non-zero list pointer and a list size above 0. The
        /// handle the device writes into subAndPubHandle is stored only on success.
        /// </summary>
        public RETURNCODE Subscribe()
        {
            IntPtr currentDevice = SDCModule.SDCInstance.CurrentSDCDLL.CurrentDevice;
            RETURNCODE retVal = RETURNCODE.FAILURE;
            int subAndPubHandle = 0;
            if (ScopeType == itemType.iT_Graph && GraphData.SubscribeListSize > 0 && SubAndPubHandler.hCPubSubPtr != IntPtr.Zero && GraphData.CycleTime > 0)
            {
                if (SDCDeviceInterface.SDChCddbDeviceSubscribe(currentDevice, ref subAndPubHandle, GraphData.SubscribeList, SubAndPubHandler.hCPubSubPtr, GraphData.CycleTime, 0) == RETURNCODE.SUCCESS)
                {
                    SubAndPubHandler.SubAndPubHandle = subAndPubHandle;
                    retVal = RETURNCODE.SUCCESS;
                }
                else
                {
                    retVal = RETURNCODE.FAILURE;
                }
            }
            else
            {
                if (ScopeType == itemType.iT_Chart && ChartData.SubscribeList != IntPtr.Zero && ChartData.SubscribeListSize > 0)
                {
                    if (SDCDeviceInterface.SDChCddbDeviceSubscribe(currentDevice, ref subAndPubHandle, ChartData.SubscribeList, SubAndPubHandler.hCPubSubPtr, ChartData.CycleTime, 0) == RETURNCODE.SUCCESS)
                    {
                        SubAndPubHandler.SubAndPubHandle = subAndPubHandle;
                        retVal = RETURNCODE.SUCCESS;
                    }
                    else
                    {
                        retVal = RETURNCODE.FAILURE;
                    }
                }
            }
            return retVal;
        }
        public RETURNCODE Unsubscribe()
        {
            IntPtr currentDevice = SDCModule.SDCInstance.CurrentSDCDLL.CurrentDevice;
            RETURNCODE retVal = RETURNCODE.FAILURE;
            // Nothing is sent to the device while the stored handle is 0, and FAILURE is returned.
            // After an unsubscribe the handle stays as it was.
            if (SubAndPubHandler.SubAndPubHandle != 0)
            {
                retVal = SDCDeviceInterface.SDChCddbDeviceUnsubscribe(currentDevice, SubAndPubHandler.SubAndPubHandle);
            }
            return retVal;
        }
    }


}
