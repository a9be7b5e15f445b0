/*
 * Wraps a native graph item and the waveforms under it. The constructor records validity, builds a
 * native subscribe list and fetches the graph's waveform pointers into WaveformDataList.
 * InitialGraph then reads the cycle time and turns those pointers into SDCWaveform objects.
 * RefreshGraph, UpdateGraph and UpdateOneWaveform work on that WaveformList, so they have nothing
 * to act on until InitialGraph has run. The waveform calls share SubscribeList and carry its size
 * through SubscribeListSize. Dispose frees the waveforms and the native subscribe list.
 */
using System;
using System.Collections.Generic;
using SDCModule.SDCDataExchange;

namespace SDCModule.SDCDrawClass
{
    public class SDCGraph : IDisposable
    {
        #region Protected Fileds
        /// <summary>
        /// Not released by Dispose; only SubscribeList is destroyed here.
        /// </summary>
        protected IntPtr hCgraphPtr;
        protected bool isDisposed = false;
        #endregion

        #region Public Properties
        public string Label { get; protected set; }
        public string Help { get; protected set; }
        public bool Validity { get; protected set; }
        public uint CycleTime { get; protected set; }
        public SDCAxis XAxis { get; protected set; }
        public List<SDCWaveform> WaveformList { get; protected set; }
        public List<IntPtr> WaveformDataList { get; protected set; }
        public IntPtr SubscribeList { get; protected set; }
        public int SubscribeListSize { get; protected set; }
        #endregion
      
        #region Constructor
        /// <summary>
        /// WaveformDataList keeps its null default when GetWaveformList fails.
        /// UpdateGraph(UpdateType, int) and WaveFormsDoExitActions then return FAILURE, and
        /// InitialGraph skips the waveforms.
        /// </summary>
        public SDCGraph(string label, string help, IntPtr hCgraphPtr)
        {
            this.Label = label;
            this.Help = help;
            this.hCgraphPtr = hCgraphPtr;
            this.Validity = SDChCitemBaseInterface.SDChCitemBaseIsValid(hCgraphPtr);
            this.CycleTime = 0;
            this.XAxis = null;
            this.WaveformList = new List<SDCWaveform>();
            this.SubscribeList = SDCGeneralInterface.SDCConstructSubscribeList();
            this.SubscribeListSize = 0;
            List<IntPtr> listPtr = null;
            RETURNCODE result = GetWaveformList(out listPtr);
            if (result == RETURNCODE.SUCCESS)
            {
                this.WaveformDataList = listPtr;
            }
        }
        #endregion

        #region Public Methods
        public RETURNCODE InitialGraph()
        {
            // A zero graph pointer leaves the result at FAILURE even if every waveform then
            // initializes.
            RETURNCODE result = RETURNCODE.FAILURE;
            SDCWaveform waveform = null;
            RETURNCODE tempResult;
            // The subscribe list size is carried in a local and written back to SubscribeListSize
            // only after a waveform succeeds.
            int tempSubscribeListSize = SubscribeListSize;
            uint graphCycleTime = 0;

            //initialize the graph cycle time property
            if (hCgraphPtr != IntPtr.Zero)
            {
                result = RETURNCODE.SUCCESS;
                if (SDChCgraphInterface.SDChCgraphGetCycleTime(hCgraphPtr, out graphCycleTime) == RETURNCODE.SUCCESS)
                {
                    CycleTime = graphCycleTime;
                }
                else
                {
                    result = RETURNCODE.FAILURE;
                }
            }

            //initialize each waveform
            if (this.WaveformDataList != null && this.WaveformDataList.Count > 0 && this.WaveformList != null && this.WaveformList.Count <= 0)
            {
                // Waveforms are built only while WaveformList is empty, so a second call adds no
                // duplicates. Invalid pointers are skipped without changing the result. A waveform
                // that fails is left out of WaveformList and makes the result FAILURE, but the
                // loop goes on.
                foreach (IntPtr waveformPtr in WaveformDataList)
                {
                    if (SDChCitemBaseInterface.SDChCitemBaseIsValid(waveformPtr))
                    {
                        // Native initial actions run before the waveform is wrapped and read with
                        // InitialOrRefreshWaveform(false, ...).
                        SDChCgraphInterface.SDChCwaveformDoInitialActions(waveformPtr);
                        waveform = new SDCWaveform(waveformPtr);
                        tempResult = waveform.InitialOrRefreshWaveform(false, SubscribeList, ref tempSubscribeListSize);
                        if (tempResult == RETURNCODE.SUCCESS)
                        {
                            SubscribeListSize = tempSubscribeListSize;
                            this.WaveformList.Add(waveform);
                        }
                        else
                        {
                            result = RETURNCODE.FAILURE;
                        }
                    }
                }
            }

            return result;
        }



        public RETURNCODE RefreshGraph()
        {
            RETURNCODE result = RETURNCODE.FAILURE;
            RETURNCODE tempResult;
            int tempSubscribeListSize = SubscribeListSize;

            //refresh each waveform
            if (this.WaveformList != null && this.WaveformList.Count > 0)
            {
                // With no waveforms, the result stays FAILURE. Each valid waveform gets its native
                // refresh actions and is then read again with the refresh flag set to true. One
                // failure marks the result FAILURE without stopping the loop.
                result = RETURNCODE.SUCCESS;
                foreach (SDCWaveform waveform in WaveformList)
                {
                    if (SDChCitemBaseInterface.SDChCitemBaseIsValid(waveform.hCwaveformPtr))
                    {
                        SDChCgraphInterface.SDChCwaveformDoRefreshActions(waveform.hCwaveformPtr);
                        tempResult = waveform.InitialOrRefreshWaveform(true, SubscribeList, ref tempSubscribeListSize);
                        if (tempResult == RETURNCODE.SUCCESS)
                        {
                            SubscribeListSize = tempSubscribeListSize;
                        }
                        else
                        {
                            result = RETURNCODE.FAILURE;
                        }
                    }
                }
            }

            return result;
        }

        public RETURNCODE UpdateGraph(UpdateType updateType, int symbolID)
        {
            RETURNCODE result = RETURNCODE.FAILURE;
            if (this.WaveformDataList != null)
            {
                // Only UPDATE_STRUCTURE and UPDATE_ONE_VALUE are handled, and any other type
                // returns FAILURE. A structure update refreshes every waveform; a value update
                // refreshes only those tied to symbolID.
                if (updateType == UpdateType.UPDATE_STRUCTURE)
                {
                    result = RefreshGraph();
                }
                if (updateType == UpdateType.UPDATE_ONE_VALUE)
                {
                    result = UpdateGraph(symbolID);
                }

            }
            return result;
        }

        public RETURNCODE UpdateGraph(int symbolID)
        {
            RETURNCODE result = RETURNCODE.FAILURE;
            // The index counts every entry in WaveformList, including skipped invalid ones, so it
            // matches the position UpdateOneWaveform reads. For example, with an invalid first
            // waveform and a matching second one, index 1 is updated. A waveform matches when
            // symbolID is its own symbol or one of its points.
            int tempWaveformIndex = 0;
            bool isPointBelongThisGraph = false;

            if (this.WaveformList != null)
            {
                // The result is SUCCESS whenever WaveformList exists, whatever UpdateOneWaveform
                // returns.
                result = RETURNCODE.SUCCESS;

                foreach (SDCWaveform waveform in this.WaveformList)
                {
                    if (!(waveform.IsWaveformValid()))
                    {
                        tempWaveformIndex++;
                        continue;
                    }
                    isPointBelongThisGraph = waveform.IsAPointOfThisWaveform(symbolID);
                    if (waveform.GetSymbolID() == (uint)symbolID || isPointBelongThisGraph)
                    {
                        UpdateOneWaveform(tempWaveformIndex);
                    }
                    tempWaveformIndex++;
                }
            }
            return result;
        }

        public RETURNCODE UpdateOneWaveform(int waveformIndex)
        {
            RETURNCODE result = RETURNCODE.FAILURE;
            int tempSubscribeListSize = SubscribeListSize;

            if (this.WaveformList != null)
            {
                // waveformIndex must be inside WaveformList, or the List indexer throws
                // ArgumentOutOfRangeException.
                result = WaveformList[waveformIndex].Update(SubscribeList, ref tempSubscribeListSize);
                if (result == RETURNCODE.SUCCESS)
                {
                    SubscribeListSize = tempSubscribeListSize;
                }
            }

            return result;
        }


        public RETURNCODE InitialXAxis()
        {
            RETURNCODE result = RETURNCODE.FAILURE;
            // Each call builds a new SDCAxis for the graph, replacing any earlier XAxis even when
            // initialization fails.
            XAxis = new SDCAxis(hCgraphPtr);
            if (XAxis.InitialOrRefreshAxis() == RETURNCODE.SUCCESS)
            {
                result = RETURNCODE.SUCCESS;
            }

            return result;
        }

        #endregion

        #region Protected Methods
        protected RETURNCODE GetWaveformList(out List<IntPtr> hCwaveformList)
        {
            hCwaveformList = null;
            RETURNCODE result = RETURNCODE.FAILURE;
            IntPtr currentDevice = SDCModule.SDCInstance.CurrentSDCDLL.CurrentDevice;
            // The list is fetched only for a non-zero pointer whose item type is iT_Graph while a
            // current device is set. Otherwise the list stays null and FAILURE is returned.
            if (hCgraphPtr != IntPtr.Zero && SDChCitemBaseInterface.SDChCitemBaseGetType(hCgraphPtr) == itemType.iT_Graph && currentDevice != IntPtr.Zero)
            {
                result = SDChCgraphInterface.GethCwaveformList(currentDevice, hCgraphPtr, out hCwaveformList);
            }
            return result;
        }

        public RETURNCODE WaveFormsDoExitActions()
        {
            RETURNCODE result = RETURNCODE.FAILURE;

            // Works on WaveformDataList, the raw pointers, not WaveformList, so it does not depend
            // on InitialGraph. A null or empty list gives FAILURE. Invalid pointers are skipped,
            // and any failing exit action makes the result FAILURE while the rest still run.
            if (this.WaveformDataList != null && this.WaveformDataList.Count > 0)
            {
                result = RETURNCODE.SUCCESS;
                foreach (IntPtr hCwaveformPtr in WaveformDataList)
                {
                    if (SDChCitemBaseInterface.SDChCitemBaseIsValid(hCwaveformPtr))
                    {
                        if (SDChCgraphInterface.SDChCwaveformDoExitActions(hCwaveformPtr) != RETURNCODE.SUCCESS)
                        {
                            result = RETURNCODE.FAILURE;
                        }
                    }
                }
            }
            return result;
        }
        #endregion

        public void Dispose()
        {
            Dispose(true);
            // Stops the finalizer from running Dispose(false) again after an explicit Dispose.
            GC.SuppressFinalize(this);

        }

        protected void Dispose(bool isDisposing)
        {
            if (!(isDisposed))
            {
                // Managed waveforms are disposed only on an explicit Dispose; from the finalizer,
                // only the native subscribe list is destroyed. isDisposed makes later calls do
                // nothing, so the list is destroyed once.
                if (isDisposing)
                {
                    //Call Dispose for managed objects here.
                    if (this.WaveformList != null && this.WaveformList.Count > 0)
                    {
                        foreach (SDCWaveform waveform in WaveformList)
                        {
                            waveform.Dispose();
                        }
                        this.WaveformList.Clear();
                    }
                    this.WaveformList = null;
                    this.XAxis = null;
                }

                //Make call to unmanaged library here.
                if (this.SubscribeList != IntPtr.Zero)
                {
                    SDCGeneralInterface.SDCDestructSubscribeList(SubscribeList);
                }
            }
            isDisposed = true;
        }

        ~SDCGraph()
        {
            Dispose(false);
        }
    }
}
