/*
 * Wraps a native waveform handle. It caches the handle's display data (color, line type, emphasis,
 * waveform type, label, help, Y axis, point and key point lists) and owns two native reference
 * lists, one for X and one for Y. InitialOrRefreshWaveform does a full read. Update runs refresh
 * actions and then re-reads the axis, points, type and key points. The Do…Action methods forward
 * initial, refresh and exit actions. GetWaveformReferenceList rebuilds the reference lists
 * according to the current waveform type, and the set methods write a value string into one list
 * member. Dispose and the finalizer destruct both reference lists.
 */
using System;
using System.Collections.Generic;
using SDCModule.SDCDataExchange;

namespace SDCModule.SDCDrawClass
{
    public class SDCWaveform : IDisposable
    {
        #region variable
        /// <summary>
        /// Set at the end of Dispose(bool), so a later call returns before destructing the lists
        /// again.
        /// </summary>
        protected bool isDisposed;

        public string Label
        {
            get;
            protected set;
        }
        
        public string Help
        {
            get;
            protected set;
        }

        public bool IsEmphasis
        {
            get;
            protected set;
        }

        public LineType WaveformLineType
        {
            get;
            protected set;
        }

        public int WaveformLineColor
        {
            get;
            protected set;
        }

        public SDCAxis YAxis
        {
            get;
            protected set;
        }

        public List<PointValue> PointList
        {
            get;
            protected set;
        }

        public List<PointValue> KeyPointList
        {
            get;
            protected set;
        }

        public List<double> LimitList
        {
            get;
            protected set;
        }

        public WaveformType WaveformCurrentType
        {
            get;
            protected set;
        }

        /// <summary>
        /// Native reference list built by GetWaveformReferenceList. It is destructed both there,
        /// before each rebuild, and in Dispose, and it stays zero when no list exists.
        /// </summary>
        public IntPtr XReferenceList
        {
            get;
            protected set;
        }

        public IntPtr YReferenceList
        {
            get;
            protected set;
        }

        public IntPtr hCwaveformPtr
        {
            get;
            protected set;
        }
        #endregion

        /// <summary>
        /// The reference lists and KeyPointList keep their default zero or null values until they
        /// are read.
        /// </summary>
        public SDCWaveform(IntPtr hcwaveformPtr)
        {
            this.Label = string.Empty;
            this.Help = string.Empty;
            this.IsEmphasis = false;
            this.WaveformLineType = LineType.lT_Undefined;
            this.WaveformLineColor = -1;
            this.YAxis = null;
            this.PointList = null;
            this.LimitList = null;
            this.WaveformCurrentType = WaveformType.wT_Undefined;
            this.hCwaveformPtr = hcwaveformPtr;
        }
        /// <summary>
        /// Returns FAILURE at once for a zero handle. Otherwise every step runs, and rc ends as
        /// FAILURE if any step failed. subscribeSize is written by the point list call and then
        /// again by the key point call, so the caller sees the size from the key point read.
        /// </summary>
        public RETURNCODE InitialOrRefreshWaveform(bool isRefresh, IntPtr subscribeList, ref int subscribeSize)
        {
            RETURNCODE rc = RETURNCODE.FAILURE;            
            uint color = 0;
            List<PointValue> pointValueList = null;
            string tempString = string.Empty;
                 
            if (this.hCwaveformPtr != IntPtr.Zero)
            {
                rc = RETURNCODE.SUCCESS;
                if (SDChCgraphInterface.SDChCwaveformGetLineColor(this.hCwaveformPtr, out color) == RETURNCODE.SUCCESS)
                {
                    this.WaveformLineColor = (int)color;
                }
                else
                {
                    this.WaveformLineColor = -1;
                    rc = RETURNCODE.FAILURE;
                }

                // True reads the current point list through GethCwaveformPointList; false reads
                // through GethCwaveformNewPointList. A failed read sets PointList to null.
                if (isRefresh == true)
                {

                    if (SDChCgraphInterface.GethCwaveformPointList(this.hCwaveformPtr, out pointValueList, subscribeList, out subscribeSize) == RETURNCODE.SUCCESS)
                    {
                        this.PointList = pointValueList;
                    }
                    else
                    {
                        this.PointList = null;
                        rc = RETURNCODE.FAILURE;
                    }
                }
                else
                {
                    if (SDChCgraphInterface.GethCwaveformNewPointList(this.hCwaveformPtr, out pointValueList, subscribeList, out subscribeSize) == RETURNCODE.SUCCESS)
                    {
                        this.PointList = pointValueList;
                    }
                    else
                    {
                        this.PointList = null;
                        rc = RETURNCODE.FAILURE;
                    }
                }

                // Each call replaces YAxis with a new SDCAxis, even when the native axis pointer
                // is zero. The axis's own initialisation result feeds rc.
                this.YAxis = new SDCAxis(SDChCgraphInterface.SDChCwaveformGetYAxis(this.hCwaveformPtr));


                if (this.YAxis.InitialOrRefreshAxis() != RETURNCODE.SUCCESS)
                {
                    rc = RETURNCODE.FAILURE;
                }

                // Line type, emphasis and waveform type are read without any effect on rc.
                this.WaveformLineType = SDChCgraphInterface.SDChCwaveformGetLineType(this.hCwaveformPtr);

                this.IsEmphasis = SDChCgraphInterface.SDChCwaveformIsEmphasis(this.hCwaveformPtr);

                this.WaveformCurrentType = SDChCgraphInterface.SDChCwaveformGetWaveformType(hCwaveformPtr);

                if (SDChCitemBaseInterface.GethCbaseItemLabel(this.hCwaveformPtr, out tempString) == RETURNCODE.SUCCESS)
                {
                    this.Label = tempString;
                }
                else
                {
                    this.Label = string.Empty;
                    rc = RETURNCODE.FAILURE;
                }

                if (SDChCitemBaseInterface.GethCbaseItemHelp(this.hCwaveformPtr, out tempString) == RETURNCODE.SUCCESS)
                {
                    this.Help = tempString;
                }
                else
                {
                    this.Help = string.Empty;
                    rc = RETURNCODE.FAILURE;
                }

                if (SDChCgraphInterface.GethCwaveformKeyPoints(this.hCwaveformPtr, out pointValueList, subscribeList, out subscribeSize) == RETURNCODE.SUCCESS)
                {
                    this.KeyPointList = pointValueList;
                }
                else
                {
                    this.KeyPointList = null;
                    rc = RETURNCODE.FAILURE;
                }
            }

            return rc;
        }

        /// <summary>
        /// Needs both the handle and the subscribe list to be nonzero. Unlike the full read, a
        /// failed point or key point read keeps the previous list rather than nulling it. Color,
        /// label, help, line type and emphasis are not re-read, and the axis is refreshed only if
        /// one already exists.
        /// </summary>
        public RETURNCODE Update(IntPtr subscribeList, ref int subscribeSize)
        {
            RETURNCODE rc = RETURNCODE.FAILURE;
            List<PointValue> pointValueList = null;

            if (this.hCwaveformPtr != IntPtr.Zero && subscribeList != IntPtr.Zero)
            {
                rc = RETURNCODE.SUCCESS;
                // Refresh actions run before anything is re-read, and their return code is not
                // checked.
                SDChCgraphInterface.SDChCwaveformDoRefreshActions(this.hCwaveformPtr);

                if (this.YAxis != null)
                {
                    if (this.YAxis.InitialOrRefreshAxis() != RETURNCODE.SUCCESS)
                    {
                        rc = RETURNCODE.FAILURE;
                    }
                }

                if (SDChCgraphInterface.GethCwaveformPointList(this.hCwaveformPtr, out pointValueList, subscribeList, out subscribeSize) == RETURNCODE.SUCCESS)
                {
                    this.PointList = pointValueList;
                }
                else
                {
                    rc = RETURNCODE.FAILURE;
                }

                this.WaveformCurrentType = SDChCgraphInterface.SDChCwaveformGetWaveformType(hCwaveformPtr);

                // This call overwrites subscribeSize after the point list call, so the key point
                // size is what the caller gets back.
                if (SDChCgraphInterface.GethCwaveformKeyPoints(this.hCwaveformPtr, out pointValueList, subscribeList, out subscribeSize) == RETURNCODE.SUCCESS)
                {
                    this.KeyPointList = pointValueList;
                }
                else
                {
                    rc = RETURNCODE.FAILURE;
                }
            }
            return rc;
        }

        /// <summary>
        /// Each action method returns FAILURE for a zero handle and otherwise returns the native
        /// result unchanged.
        /// </summary>
        public RETURNCODE DoRefreshAction()
        {
            RETURNCODE rc = RETURNCODE.FAILURE;

            if (this.hCwaveformPtr != IntPtr.Zero)
            {
                rc = SDChCgraphInterface.SDChCwaveformDoRefreshActions(this.hCwaveformPtr);
            }

            return rc;
        }

        public RETURNCODE DoInitialAction()
        {
            RETURNCODE rc = RETURNCODE.FAILURE;

            if (this.hCwaveformPtr != IntPtr.Zero)
            {
                rc = SDChCgraphInterface.SDChCwaveformDoInitialActions(this.hCwaveformPtr);
            }

            return rc;
        }

        public RETURNCODE DoExitAction()
        {
            RETURNCODE rc = RETURNCODE.FAILURE;

            if (this.hCwaveformPtr != IntPtr.Zero)
            {
                rc = SDChCgraphInterface.SDChCwaveformDoExitActions(this.hCwaveformPtr);
            }

            return rc;
        }

        /// <summary>
        /// A zero handle counts as invalid without asking the DLL.
        /// </summary>
        public bool IsWaveformValid()
        {
            bool valid = false;

            if (this.hCwaveformPtr != IntPtr.Zero)
            {
                valid = SDChCitemBaseInterface.SDChCitemBaseIsValid(this.hCwaveformPtr);
            }

            return valid;
        }

        /// <summary>
        /// A negative symbolID wraps on the uint cast; for example, -1 becomes 4294967295.
        /// </summary>
        public bool IsAPointOfThisWaveform(int symbolID)
        {
            bool isAPoint = false;

            if (this.hCwaveformPtr != IntPtr.Zero)
            {
                isAPoint = SDChCgraphInterface.SDChCwaveformIsThisAPoint(hCwaveformPtr, (uint)symbolID);
            }
            return isAPoint;
        }

        /// <summary>
        /// Returns 0 when there is no handle.
        /// </summary>
        public uint GetSymbolID()
        {
            uint symbolID = 0;

            if (this.hCwaveformPtr != IntPtr.Zero)
            {
                symbolID = SDChCitemBaseInterface.SDChCitemBaseGetID(this.hCwaveformPtr);
            }
            return symbolID;
        }

        /// <summary>
        /// Both existing lists are destructed and zeroed first, so after an early return or a
        /// failure they may both be zero. The handling value is replaced when the native query
        /// succeeds, and a value of 1 returns SUCCESS with no lists built.
        /// </summary>
        public RETURNCODE GetWaveformReferenceList()
        {
            RETURNCODE rc = RETURNCODE.FAILURE;
            IntPtr device = SDCModule.SDCInstance.CurrentSDCDLL.CurrentDevice;
            ulong handling = 8;

            if (this.XReferenceList != IntPtr.Zero)
            {
                SDChCreferenceInterface.SDChCreferenceListDestruct(this.XReferenceList);
                this.XReferenceList = IntPtr.Zero;
            }
            if (this.YReferenceList != IntPtr.Zero)
            {
                SDChCreferenceInterface.SDChCreferenceListDestruct(this.YReferenceList);
                this.YReferenceList = IntPtr.Zero;
            }

            if (this.hCwaveformPtr != IntPtr.Zero && device != IntPtr.Zero)
            {
                rc = RETURNCODE.SUCCESS;
                if (SDChCgraphInterface.SDChCwaveformGetHandling(this.hCwaveformPtr, ref handling) == RETURNCODE.SUCCESS)
                {
                    if (handling == 1)
                    {
                        return rc;
                    }

                    // Depends on WaveformCurrentType, which only InitialOrRefreshWaveform or
                    // Update set. Before either has run, the type is wT_Undefined, and the default
                    // branch returns FAILURE.
                    switch (this.WaveformCurrentType)
                    {
                        // Y-over-time and horizontal waveforms build only the Y list, and rc is
                        // the native result.
                        case WaveformType.wT_Y_Time:
                        case WaveformType.wT_Horiz:
                            this.YReferenceList = SDChCreferenceInterface.SDChCreferenceListConstruct(device);
                            rc = SDChCgraphInterface.SDChCwaveformGetCurrentYReference(this.hCwaveformPtr, this.YReferenceList);
                            break;

                        // An X-Y waveform builds both lists and fails if either reference query
                        // fails. Both lists are kept even then.
                        case WaveformType.wT_Y_X:
                            this.XReferenceList = SDChCreferenceInterface.SDChCreferenceListConstruct(device);
                            this.YReferenceList = SDChCreferenceInterface.SDChCreferenceListConstruct(device);
                            if (SDChCgraphInterface.SDChCwaveformGetCurrentXReference(this.hCwaveformPtr, this.XReferenceList) != RETURNCODE.SUCCESS
                                || SDChCgraphInterface.SDChCwaveformGetCurrentYReference(this.hCwaveformPtr, this.YReferenceList) != RETURNCODE.SUCCESS)
                            {
                                rc = RETURNCODE.FAILURE;
                            }
                            break;

                        // A vertical waveform builds only the X list.
                        case WaveformType.wT_Vert:
                            this.XReferenceList = SDChCreferenceInterface.SDChCreferenceListConstruct(device);
                            rc = SDChCgraphInterface.SDChCwaveformGetCurrentXReference(this.hCwaveformPtr, this.XReferenceList);
                            break;

                        default:
                            rc = RETURNCODE.FAILURE;
                            break;
                    }
                }
                else
                {
                    rc = RETURNCODE.FAILURE;
                }
            }
            
            return rc;
        }

        /// <summary>
        /// Returns iT_ReservedZeta when the list is absent or the index is 0 or less; otherwise it
        /// asks the list for the type at that index.
        /// </summary>
        public itemType GetXReferenceListType(int index)
        {
            itemType xType = itemType.iT_ReservedZeta;

            if (this.XReferenceList != IntPtr.Zero && index > 0)
            {
                xType = SDChCreferenceInterface.SDChCreferenceListGetIType(this.XReferenceList, index);
            }
            return xType;
        }

        public itemType GetYReferenceListType(int index)
        {
            itemType yType = itemType.iT_ReservedZeta;

            if (this.YReferenceList != IntPtr.Zero && index > 0)
            {
                yType = SDChCreferenceInterface.SDChCreferenceListGetIType(this.YReferenceList, index);
            }
            return yType;
        }

        /// <summary>
        /// Resolves the index to a native value pointer and writes the string there. The result is
        /// FAILURE when the list is absent, the index is 0 or less, or the index cannot be
        /// resolved.
        /// </summary>
        public RETURNCODE SetXReferenceListMebmerValue(int index, string valueString)
        {
            RETURNCODE rc = RETURNCODE.FAILURE;
            IntPtr pointValuePtr = IntPtr.Zero;

            if (this.XReferenceList != IntPtr.Zero && index > 0)            
            {
                if (SDChCreferenceInterface.SDChCreferenceListResolveID(this.XReferenceList, index, ref pointValuePtr) == RETURNCODE.SUCCESS)
                {
                    rc = SDChCVarInterface.SDChCVarSetWaveformPointValueString(pointValuePtr, valueString);
                }
            }
            return rc;
        }

        /// <summary>
        /// Same steps as the X setter, applied to the Y reference list.
        /// </summary>
        public RETURNCODE SetYReferenceListMebmerValue(int index, string valueString)
        {
            RETURNCODE rc = RETURNCODE.FAILURE;
            IntPtr pointValuePtr = IntPtr.Zero;      

            if (this.YReferenceList != IntPtr.Zero && index > 0)
            {
                if(SDChCreferenceInterface.SDChCreferenceListResolveID(this.YReferenceList, index, ref pointValuePtr) == RETURNCODE.SUCCESS)
                {
                    rc = SDChCVarInterface.SDChCVarSetWaveformPointValueString(pointValuePtr, valueString);
                }
            }
            return rc;
        }

        /// <summary>
        /// The finalizer is suppressed after cleanup, so the native lists are not destructed a
        /// second time.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            System.GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The native reference lists are destructed on both paths, including from the finalizer,
        /// while YAxis is dropped only on explicit disposal. The pointers are not zeroed here;
        /// isDisposed is what stops a repeat.
        /// </summary>
        protected void Dispose(bool isDisposing)
        {
            if (this.isDisposed)
            {
                return;
            }

            if (isDisposing)
            {
                this.YAxis = null;
            }

            if (this.XReferenceList != IntPtr.Zero)
            {
                SDChCreferenceInterface.SDChCreferenceListDestruct(this.XReferenceList);
            }
            if (this.YReferenceList != IntPtr.Zero)
            {
                SDChCreferenceInterface.SDChCreferenceListDestruct(this.YReferenceList);
            }
            this.isDisposed = true;
        }

        /// <summary>
        /// The finalizer passes false, so only the native lists are released.
        /// </summary>
        ~SDCWaveform()
        {
            this.Dispose(false);
        }
    }
}
