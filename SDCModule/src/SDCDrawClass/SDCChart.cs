using System;
using System.Collections.Generic;

using SDCModule.SDCDataExchange;

namespace SDCModule.SDCDrawClass
{
    /// <summary>
    /// Managed view of a native chart. It holds the chart's source handles, the SDCSource objects
    /// built from them, and a native subscribe list that Dispose or the finalizer destroys.
    /// </summary>
    public class SDCChart : IDisposable
    {
        protected bool isDisposed = false;

        #region Properties
        public IntPtr hCchartPtr { get; protected set; }
        public string Label { get; protected set; }
        public string Help { get; protected set; }

        public ChartType currentChartType { get; protected set; }
        public Int32 Length { get; protected set; }
        public uint Height { get; protected set; }
        public uint Width { get; protected set; }
        public uint CycleTime { get; protected set; }

        public List<SDCSource> SourceList { get; protected set; }
        public List<IntPtr> SourceDataList { get; protected set; }

        /// <summary>
        /// Created in the constructor. Sources append to it during InitialChart, and
        /// SubscribeListSize tracks how many entries it holds.
        /// </summary>
        public IntPtr SubscribeList { get; protected set; }
        public int SubscribeListSize { get; protected set; }
        #endregion

        /// <summary>
        /// Source handles are read here, once. If the read fails, SourceDataList stays null and the
        /// source steps in InitialChart, refresh and exit do nothing.
        /// </summary>
        public SDCChart(string label, string help, IntPtr hccharPtr)
        {
            Label = label;
            Help = help;
            hCchartPtr = hccharPtr;

            // initialize the source list
            SourceList = new List<SDCSource>();

            // initialize the DDSSubscribeList
            SubscribeList = SDCGeneralInterface.SDCConstructSubscribeList();

            // initialize the size of the DDSSubscribeList
            SubscribeListSize = 0;

            List<IntPtr> holdSourceDataList = null;

            if (GetSourceList(out holdSourceDataList) == RETURNCODE.SUCCESS)
            {
                SourceDataList = holdSourceDataList;
            }
        }

        #region Private Methods

        /// <summary>
        /// Gives FAILURE and a null list when the chart handle or current device is zero, or when
        /// the item is not a chart.
        /// </summary>
        protected RETURNCODE GetSourceList(out List<IntPtr> hCsourceList)
        {
            hCsourceList = null;
            RETURNCODE retVal = RETURNCODE.FAILURE;

            // check this for validity
            IntPtr deviceHandle = SDCModule.SDCInstance.CurrentSDCDLL.CurrentDevice;

            if (hCchartPtr != IntPtr.Zero)
            {
                // check the type as well as the possibility that the item might reference a bad memory spot
                if ((SDChCitemBaseInterface.SDChCitemBaseGetType(hCchartPtr) == itemType.iT_Chart) &&
                    (deviceHandle != IntPtr.Zero))
                {
                    retVal = SDChCchartIntereface.GethCsourceList(deviceHandle, hCchartPtr, out hCsourceList);
                }
            }
            return retVal;
        }

        #endregion

        #region Public Methods
        /// <summary>
        /// Returns FAILURE when there are no source handles. Otherwise returns SUCCESS unless a
        /// valid source's refresh fails. Invalid sources are skipped, and the remaining sources are
        /// still processed after a failure.
        /// </summary>
        public RETURNCODE ChartSourcesDoRefreshActions()
        {
            RETURNCODE retVal = RETURNCODE.FAILURE;
            if ((SourceDataList != null) &&
                (SourceDataList.Count > 0))
            {
                retVal = RETURNCODE.SUCCESS;
                foreach (IntPtr hCsrc in SourceDataList)
                {
                    if ((SDChCitemBaseInterface.SDChCitemBaseIsValid(hCsrc) == true) &&
                        (SDChCchartIntereface.SDChCsourceDoRefreshActions(hCsrc) != RETURNCODE.SUCCESS))
                    {
                        // if there is an error with handling an item, the return code for this method
                        // needs to indicate the issue
                        retVal = RETURNCODE.FAILURE;
                    }
                }
            }

            return retVal;
        }

        /// <summary>
        /// Same rules as ChartSourcesDoRefreshActions, applied to the exit actions.
        /// </summary>
        public RETURNCODE ChartSourcesDoExitActions()
        {
            RETURNCODE retVal = RETURNCODE.FAILURE;
            if ((SourceDataList != null) &&
                (SourceDataList.Count > 0))
            {
                retVal = RETURNCODE.SUCCESS;
                foreach (IntPtr hCsrc in SourceDataList)
                {
                    if ((SDChCitemBaseInterface.SDChCitemBaseIsValid(hCsrc) == true) &&
                        (SDChCchartIntereface.SDChCsourceDoExitActions(hCsrc) != RETURNCODE.SUCCESS))
                    {
                        // if there is an error with handling an item, the return code for this method
                        // needs to indicate the issue
                        retVal = RETURNCODE.FAILURE;
                    }
                }
            }

            return retVal;
        }

        /// <summary>
        /// Reads chart type, cycle time, width and height, then builds the sources. A failed read
        /// sets FAILURE but does not stop later reads. A property whose read fails keeps its
        /// previous value.
        /// </summary>
        public RETURNCODE InitialChart()
        {
            RETURNCODE retVal = RETURNCODE.FAILURE;
            SDCSource holdSrc = null;

            int holdSubscribeListSize = SubscribeListSize;
            // Reused as the out value for the width and height reads as well.
            uint lcycleTime = 0;
            int holdLength = 0;

            if (hCchartPtr != IntPtr.Zero)
            {
                retVal = RETURNCODE.SUCCESS;

                currentChartType = SDChCchartIntereface.SDChCchartGetChartType(hCchartPtr);

                // get the cycle time for the chart
                lcycleTime = 0;
                if (SDChCchartIntereface.SDChCchartGetCycleTime(hCchartPtr, out lcycleTime) == RETURNCODE.SUCCESS)
                {
                    CycleTime = lcycleTime;
                }
                else
                {
                    retVal = RETURNCODE.FAILURE;
                }

                // get the width for the chart
                lcycleTime = 0;
                if (SDChCchartIntereface.SDChCchartGetWidth(hCchartPtr, out lcycleTime) == RETURNCODE.SUCCESS)
                {
                    Width = lcycleTime;
                }
                else
                {
                    retVal = RETURNCODE.FAILURE;
                }

                // get the height for the chart
                lcycleTime = 0;
                if (SDChCchartIntereface.SDChCchartGetHeight(hCchartPtr, out lcycleTime) == RETURNCODE.SUCCESS)
                {
                    Height = lcycleTime;
                }
                else
                {
                    retVal = RETURNCODE.FAILURE;
                }

                // get the length for the chart
                if ((currentChartType == ChartType.cT_Scope) ||
                    (currentChartType == ChartType.cT_Strip) ||
                    (currentChartType == ChartType.cT_Sweep))
                {
                    // Only scope, strip and sweep charts have a length to read. For other chart
                    // types Length is left unchanged.
                    if (SDChCchartIntereface.SDChCchartGetLength(hCchartPtr, out holdLength) == RETURNCODE.SUCCESS)
                    {
                        Length = holdLength;
                    }
                    else
                    {
                        retVal = RETURNCODE.FAILURE;
                    }
                }

                // do the source stuff for set up the sources
                if ((SourceDataList != null) &&
                    (SourceDataList.Count > 0) &&
                    (SourceList != null) &&
                    (SourceList.Count <= 0))
                {
                    // initialize all the sources
                    foreach (IntPtr hCsrc in SourceDataList)
                    {
                        // Sources are built only while SourceList is empty, so a repeated
                        // InitialChart call adds no duplicates. Handles that are not valid are
                        // skipped.
                        if (SDChCitemBaseInterface.SDChCitemBaseIsValid(hCsrc) == true)
                        {
                            holdSrc = new SDCSource(hCsrc);
                            // there is a need to keep track of the DDSSubscribeList and the size of the DDSSubscribeList
                            // because RefreshSource adds to the list and therefore grows in size. If there is a failure, make sure to pass the original size
                            // through to the Next method validation for the SourceList
                            if (holdSrc.InitialSource(currentChartType, SubscribeList, ref holdSubscribeListSize) == RETURNCODE.SUCCESS)
                            {
                                // successful read of the source information
                                SubscribeListSize = holdSubscribeListSize;
                                // Only sources that initialize successfully are kept.
                                // SubscribeListSize is updated only after such a success.
                                SourceList.Add(holdSrc);
                            }
                            else
                            {
                                retVal = RETURNCODE.FAILURE;
                            }
                        }
                    }
                }
            }
            return retVal;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Repeated calls do nothing once isDisposed is set. The managed list is cleared only on
        /// the Dispose path, because a finalizer must not touch other managed objects. The native
        /// subscribe list is destroyed on both paths.
        /// </summary>
        protected void Dispose(bool isDisposing)
        {
            if (isDisposed == true)
            {
                return;
            }

            if (isDisposing == true)
            {
                SourceList.Clear();
                SourceList = null;
            }

            // destroy the SubscribeList
            if (SubscribeList != IntPtr.Zero)
            {
                SDCGeneralInterface.SDCDestructSubscribeList(SubscribeList);
            }

            isDisposed = true;
        }

        /// <summary>
        /// Backstop so the native subscribe list is still destroyed when Dispose is never called.
        /// </summary>
        ~SDCChart()
        {
            Dispose(false);
        }
        #endregion

    }
}
